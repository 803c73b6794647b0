/*
 * Declares the managed forms of the Windows Search IFilter enums and structs and the
 * ISearchProtocol COM interface. Each enum keeps its native numeric values, so a value can cross
 * the interop boundary as a plain number. The sequential structs mirror native layouts field by
 * field, with STAT_CHUNK nesting FULLPROPSPEC. ISearchProtocol.CreateAccessor hands out
 * IUrlAccessor objects, and CloseAccessor takes them back.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Win32.Search
{
	/// <summary>
	/// How IFilter.Init is to present the text (IFILTER_INIT in filter.h).
	/// </summary>
	[Flags]
	public enum IFILTER_INIT : uint
	{
		NONE = 0,
		CANON_PARAGRAPHS = 1,
		HARD_LINE_BREAKS = 2,
		CANON_HYPHENS = 4,
		CANON_SPACES = 8,
		APPLY_INDEX_ATTRIBUTES = 16,
		APPLY_OTHER_ATTRIBUTES = 32,
		INDEXING_ONLY = 64,
		SEARCH_LINKS = 128,
		FILTER_OWNED_VALUE_OK = 512,
		FILTER_AGGRESSIVE_BREAK = 1024,
		DISABLE_EMBEDDED = 2048,
		EMIT_FORMATTING = 4096,
	}

	/// <summary>
	/// OLE_PROPERTIES is the flag IFilter.Init sets to say the caller should also read the item's
	/// OLE property sets.
	/// </summary>
	[Flags]
	public enum IFILTER_FLAGS : uint
	{
		NONE = 0,
		OLE_PROPERTIES = 1,
	}

	/// <summary>
	/// The HRESULTs IFilter methods return.
	/// </summary>
	public enum IFilterReturnCodes : uint
	{
		/// <summary>
		/// Codes with bit 31 set are failures and the rest are successes, so FILTER_S_LAST_TEXT
		/// (0x00041709) still reports success. The uint base is needed because values such as
		/// 0x80070005 exceed int.MaxValue.
		/// </summary>
		S_OK = 0,
		E_ACCESSDENIED = 0x80070005,
		E_HANDLE = 0x80070006,
		E_INVALIDARG = 0x80070057,
		E_OUTOFMEMORY = 0x8007000E,
		E_NOTIMPL = 0x80004001,
		E_FAIL = 0x80000008,
		FILTER_E_PASSWORD = 0x8004170B,
		FILTER_E_UNKNOWNFORMAT = 0x8004170C,
		FILTER_E_NO_TEXT = 0x80041705,
		FILTER_E_NO_VALUES = 0x80041706,
		FILTER_E_END_OF_CHUNKS = 0x80041700,
		FILTER_E_NO_MORE_TEXT = 0x80041701,
		FILTER_E_NO_MORE_VALUES = 0x80041702,
		FILTER_E_ACCESS = 0x80041703,
		FILTER_W_MONIKER_CLIPPED = 0x00041704,
		FILTER_E_EMBEDDING_UNAVAILABLE = 0x80041707,
		FILTER_E_LINK_UNAVAILABLE = 0x80041708,
		FILTER_S_LAST_TEXT = 0x00041709,
		FILTER_S_LAST_VALUES = 0x0004170A,
	}

	public enum CHUNKSTATE
	{
		CHUNK_TEXT = 0x1,
		CHUNK_VALUE = 0x2,
		CHUNK_FILTER_OWNED_VALUE = 0x4,
	}

	public enum CHUNK_BREAKTYPE
	{
		CHUNK_NO_BREAK = 0,
		CHUNK_EOW = 1,
		CHUNK_EOS = 2,
		CHUNK_EOP = 3,
		CHUNK_EOC = 4,
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct FULLPROPSPEC
	{
		public Guid guidPropSet;
		public PROPSPEC psProperty;
	}

	/// <summary>
	/// Describes the chunk IFilter.GetChunk moved to.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct STAT_CHUNK
	{
		/// <summary>
		/// Sequential layout reproduces the native field order, so reordering these fields would
		/// corrupt every marshalled chunk.
		/// </summary>
		public uint idChunk;
		public CHUNK_BREAKTYPE breakType;
		public CHUNKSTATE flags;
		public uint locale;
		public FULLPROPSPEC attribute;
		public uint idChunkSource;
		public uint cwcStartSource;
		public uint cwcLenSource;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct FILTERREGION
	{
		public uint idChunk;
		public uint cwcStart;
		public uint cwcExtent;
	}

	public enum AUTH_TYPE
	{
		eAUTH_TYPE_ANONYMOUS = 0,
		eAUTH_TYPE_NTLM = 1,
		eAUTH_TYPE_BASIC = 2,
	}

	/// <summary>
	/// CharSet.Unicode makes the two string fields marshal as UTF-16 string pointers.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct AUTHENTICATION_INFO
	{
		public uint dwSize;
		public AUTH_TYPE atAuthenticationType;
		public string pcwszUser;
		public string pcwszPassword;
	}

	/// <summary>
	/// A Windows Search protocol handler: gives URL accessors for the items of its scheme.
	/// </summary>
	[ComImport]
	[Guid("c73106ba-ac80-11d1-8df3-00c04fb6ef4f")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ISearchProtocol
	{
		void Init(ref TIMEOUT_INFO pTimeoutInfo, IProtocolHandlerSite pProtocolHandlerSite, ref PROXY_INFO pProxyInfo);

		/// <summary>
		/// PreserveSig hands back the HRESULT as an int instead of throwing, so the caller must
		/// check it. The other methods throw on a failing HRESULT. Declaration order fixes the
		/// vtable slots and must not change.
		/// </summary>
		[PreserveSig]
		int CreateAccessor([MarshalAs(UnmanagedType.LPWStr)] string pcwszURL, IntPtr pAuthenticationInfo,
		                   IntPtr pIncrementalAccessInfo, IntPtr pItemInfo, out IUrlAccessor ppAccessor);

		void CloseAccessor(IUrlAccessor pAccessor);

		void ShutDown();
	}
}
