using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Globalization;

namespace DriveLedTray.Properties
{
    [CompilerGenerated]
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (DriveLedTray.Properties.Resources.resourceMan == null)
                    DriveLedTray.Properties.Resources.resourceMan = new ResourceManager("DriveLedTray.Properties.Resources", typeof(DriveLedTray.Properties.Resources).Assembly);
                return DriveLedTray.Properties.Resources.resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get => DriveLedTray.Properties.Resources.resourceCulture;
            set => DriveLedTray.Properties.Resources.resourceCulture = value;
        }

        internal static string Exit => DriveLedTray.Properties.Resources.ResourceManager.GetString(nameof(Exit), DriveLedTray.Properties.Resources.resourceCulture);

        internal static string Explore => DriveLedTray.Properties.Resources.ResourceManager.GetString(nameof(Explore), DriveLedTray.Properties.Resources.resourceCulture);
    }
}
