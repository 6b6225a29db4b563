/*
 * Stand-in for Windows' uxtheme.dll, built as libuxtheme.so: the three immersive-colour calls
 * DriveLedTray imports by ordinal (#95, #96, #98), answering as a light taskbar theme would.
 */
#include <stdint.h>

static const char *colorTypeNames[] = {
    "ImmersiveSystemBackground",
    "ImmersiveSystemBackgroundDarkTheme",
    "ImmersiveSystemBackgroundLightTheme"
};

/* Colours (0xAABBGGRR) of the types above; the light theme is in use, so the plain system
 * background is the light one. */
static const uint32_t colorTypeColors[] = { 0xFFF3F3F3, 0xFF202020, 0xFFF3F3F3 };

/* The type's index in colorTypeNames, or -1 for an unknown name (UTF-16). */
__attribute__((used)) static uint32_t GetImmersiveColorTypeFromName(const uint16_t *pName)
{
    for (uint32_t type = 0; type < sizeof colorTypeNames / sizeof *colorTypeNames; type++)
    {
        const char *name = colorTypeNames[type];
        int i = 0;
        while (name[i] != '\0' && pName[i] == (uint16_t)name[i])
            i++;
        if (name[i] == '\0' && pName[i] == 0)
            return type;
    }
    return (uint32_t)-1;
}

__attribute__((used)) static uint32_t GetImmersiveColorFromColorSetEx(uint32_t dwImmersiveColorSet, uint32_t dwImmersiveColorType, int bIgnoreHighContrast, uint32_t dwHighContrastCacheMode)
{
    if (dwImmersiveColorType >= sizeof colorTypeColors / sizeof *colorTypeColors)
        return 0;
    return colorTypeColors[dwImmersiveColorType];
}

/* There is one colour set: the user's. */
__attribute__((used)) static uint32_t GetImmersiveUserColorSetPreference(int bForceCheckRegistry, int bSkipCheckOnFail)
{
    return 0;
}

/* Windows exports these by ordinal only; Mono looks an ordinal up as the symbol "#n". */
__asm__(".globl \"#95\"\n.set \"#95\", GetImmersiveColorFromColorSetEx\n"
        ".globl \"#96\"\n.set \"#96\", GetImmersiveColorTypeFromName\n"
        ".globl \"#98\"\n.set \"#98\", GetImmersiveUserColorSetPreference\n");
