using System;
using System.IO;
using beldatec;

namespace GALMEDEX.V23_0.CommunicationMessages
{
	#region MSG_Version
	/// <summary>
	/// This Message contains server version information.
	/// </summary>
	public class MSG_VERSION : Message
	{
		/// <summary>
		/// This Structure contains version information about the operating system.
		/// </summary>
		public struct OsVersion
		{
			/// <summary>
			/// Operating System major version (4 / 5 / 6 for... win95/98/me... win nt / 2000 ... win vista)
			/// </summary>
			public UInt32 dwMajorVersion;
			/// <summary>
			/// Operating System minor version (4 / 5  /0  ... for ...win95/98orme / 2000orxp / nt )
			/// </summary>
			public UInt32 dwMinorVersion;
			/// <summary>
			/// operating System build number
			/// </summary>
			public UInt32 dwBuildNumber;
			/// <summary>
			/// Operating System platform id
			/// </summary>
			public UInt32 dwPlatformId;
			/// <summary>
			/// Operating System service pack (e.g 1 for nt sp1
			/// </summary>
			public UInt16 wServicePackMajor;
			/// <summary>
			/// Operating System service pack minor version (service packs with letters e.g. 0 for nt sp1 or 2 for nt sp2a
			/// </summary>
			public UInt16 wServicePackMinor;
			/// <summary>
			/// operating system suite mask
			/// </summary>
			public UInt16 wSuiteMask;
			/// <summary>
			/// operating system product type
			/// </summary>
			public Byte wProductType;

		}
		/// <summary>
		/// Contains the version of the agent
		/// </summary>
		protected SVersionTag m_vtAgentProductVersion;
		/// <summary>
		/// Contains Agent Product Version Major
		/// </summary>
		/// <returns>Major</returns>
		public uint GetAgentProductVersionMajor()
		{
			return Vertag.GET_VERSION_MAJOR(m_vtAgentProductVersion.dwTagH);
		}
		/// <summary>
		/// Contains Agent Product Version Minor
		/// </summary>
		/// <returns>Minor</returns>
		public uint GetAgentProductVersionMinor()
		{
			return Vertag.GET_VERSION_MINOR(m_vtAgentProductVersion.dwTagH);
		}
		/// <summary>
		/// Contains Agent Product Version Build
		/// </summary>
		/// <returns>Build</returns>
		public uint GetAgentProductVersionBuild()
		{
			return Vertag.GET_VERSION_BUILD(m_vtAgentProductVersion.dwTagH);
		}
		/// <summary>
		/// Contains Agent Product Version Subuild
		/// </summary>
		/// <returns>Subuild</returns>
		public uint GetAgentProductVersionSubBuild()
		{
			return Vertag.GET_VERSION_SUBBUILD(m_vtAgentProductVersion.dwTagL);
		}
		/// <summary>
		/// Contains the compatible Version of the Agent
		/// </summary>
		protected SVersionTag m_vtAgentCompatibleProductVersion;
		/// <summary>
		/// Agent Compatible Product Version Major
		/// </summary>
		/// <returns>Big Major</returns>
		public uint GetAgentCompatibleProductVersionMajor()
		{
			return Vertag.GET_VERSION_MAJOR(m_vtAgentCompatibleProductVersion.dwTagH);
		}

		/// <summary>
		/// Agent Compatible Product Version Minor
		/// </summary>
		/// <returns>Big Minor</returns>
		public uint GetAgentCompatibleProductVersionMinor()
		{
			return Vertag.GET_VERSION_MINOR(m_vtAgentCompatibleProductVersion.dwTagH);
		}
		/// <summary>
		/// Agent Compatible Product Version Build
		/// </summary>
		/// <returns>Gets the Build Version Information</returns>
		public uint GetAgentCompatibleProductVersionBuild()
		{
			return Vertag.GET_VERSION_BUILD(m_vtAgentCompatibleProductVersion.dwTagH);
		}
		/// <summary>
		/// Agent Compatible Product Version Subbuild
		/// </summary>
		/// <returns>Subbuild</returns>
		public uint GetAgentCompatibleProductVersionSubBuild()
		{
			return Vertag.GET_VERSION_SUBBUILD(m_vtAgentCompatibleProductVersion.dwTagL);
		}


		/// <summary>
		/// Host Operating System version
		/// </summary>
		public OsVersion m_OsVersion;

		/// <summary>
		/// Serialize this MSG_Version Object and store the bytes into the given stream
		/// </summary>
		/// <param name="outputStream">The Stream for Writing</param>
		public override void Serialize(Stream outputStream)
		{
			// The version travels as four separate UInt32 values rather than as the packed tag
			// words. Deserialize packs them back with Vertag.
			BinaryWriter writer = new BinaryWriter(outputStream, System.Text.Encoding.Unicode);
			writer.Write(GetAgentProductVersionMajor());
			writer.Write(GetAgentProductVersionMinor());
			writer.Write(GetAgentProductVersionBuild());
			writer.Write(GetAgentProductVersionSubBuild());
			writer.Write(GetAgentCompatibleProductVersionMajor());
			writer.Write(GetAgentCompatibleProductVersionMinor());
			writer.Write(GetAgentCompatibleProductVersionBuild());
			writer.Write(GetAgentCompatibleProductVersionSubBuild());
			writer.Write(m_OsVersion.dwMajorVersion);
			writer.Write(m_OsVersion.dwMinorVersion);
			writer.Write(m_OsVersion.dwBuildNumber);
			writer.Write(m_OsVersion.dwPlatformId);
			// The three service-pack and suite fields are two bytes each and the product type is
			// one byte, so the OS block is 4 * 4 + 3 * 2 + 1 = 23 bytes.
			writer.Write(m_OsVersion.wServicePackMajor);
			writer.Write(m_OsVersion.wServicePackMinor);
			writer.Write(m_OsVersion.wSuiteMask);
			writer.Write(m_OsVersion.wProductType);
		}
		/// <summary>
		/// Deserialize this MSG_Version Object
		/// </summary>
		/// <param name="inputStream">The Stream for Reading</param>
		public override void Deserialize(Stream inputStream)
		{
			BinaryReader reader = new BinaryReader(inputStream, System.Text.Encoding.Unicode);

			UInt32 dwMajor = reader.ReadUInt32();
			UInt32 dwMinor = reader.ReadUInt32();
			UInt32 dwBuild = reader.ReadUInt32();
			UInt32 dwSubBuild = reader.ReadUInt32();
			// The major, minor and build numbers are packed into dwTagH and the sub-build into
			// dwTagL, which matches how the getters unpack them.
			m_vtAgentProductVersion.dwTagH = Vertag.MAKE_VERSION_TAG_H(dwMajor, dwMinor, dwBuild);
			m_vtAgentProductVersion.dwTagL = Vertag.MAKE_VERSION_TAG_L(dwSubBuild);

			UInt32 dwCMajor = reader.ReadUInt32();
			UInt32 dwCMinor = reader.ReadUInt32();
			UInt32 dwCBuild = reader.ReadUInt32();
			UInt32 dwCSubBuild = reader.ReadUInt32();
			m_vtAgentCompatibleProductVersion.dwTagH = Vertag.MAKE_VERSION_TAG_H(dwCMajor, dwCMinor, dwCBuild);
			m_vtAgentCompatibleProductVersion.dwTagL = Vertag.MAKE_VERSION_TAG_L(dwCSubBuild);

			m_OsVersion.dwMajorVersion = reader.ReadUInt32();
			m_OsVersion.dwMinorVersion = reader.ReadUInt32();
			m_OsVersion.dwBuildNumber = reader.ReadUInt32();
			m_OsVersion.dwPlatformId = reader.ReadUInt32();
			m_OsVersion.wServicePackMajor = reader.ReadUInt16();
			m_OsVersion.wServicePackMinor = reader.ReadUInt16();
			m_OsVersion.wSuiteMask = reader.ReadUInt16();
			m_OsVersion.wProductType = reader.ReadByte();
		}
	}
	#endregion MSG_Version
}
