using System;

namespace Melmeto.Compression.Zip
{
	/// <summary>The encryption methods of zipped files.</summary>
	public enum EncryptionMethod
	{
		Compatible = 0,
		WinZipAes = 1,
		Strong = 2
	}

	/// <summary>The text encoding of the names and comments of zipped items.</summary>
	public enum TextEncoding
	{
		Standard = 0,
		Unicode = 1
	}

	/// <summary>When Unicode text goes into the headers.</summary>
	public enum UnicodeUsagePolicy
	{
		Always = 0,
		NonASCIIOnly = 1
	}

	/// <summary>The optional extra headers of zipped items.</summary>
	[Flags]
	public enum ExtraHeaders
	{
		None = 0,
		Unicode = 1,
		FileTimes = 2,
		ExtendedTimeStamp = 4,
		UTF8Filename = 8,
		UTF8Comment = 16
	}

	/// <summary>The naming formats of the volumes of a split archive.</summary>
	public enum SplitNameFormat
	{
		None = 0,
		PkZip = 1,
		WinZip = 2,
		XceedZipActiveX = 3
	}

	/// <summary>Why a disk (volume) of an archive is required.</summary>
	public enum DiskRequiredReason
	{
		Reading = 0,
		Updating = 1,
		Deleting = 2
	}

	/// <summary>What to do once a required disk was asked for.</summary>
	public enum DiskRequiredAction
	{
		Fail = 0,
		Continue = 1,
		Abort = 2
	}

	/// <summary>The compression method numbers of the zip headers.</summary>
	internal enum ZipCompressionMethod : ushort
	{
		Stored = 0,
		Deflated = 8,
		Deflated64 = 9,
		BZip2 = 12,
		LZMA = 14,
		BWT = 21,
		PPMd = 98,
		AES = 99,
		// The method field of an AES entry: the real method is in its AES extra header.
		Unknown = 99
	}

	/// <summary>The general purpose bit flags of the zip headers.</summary>
	[Flags]
	internal enum ZipGeneralBitFlags : ushort
	{
		None = 0,
		Encrypted = 0x0001,
		NormalCompLevel = 0x0000,
		MaxCompLevel = 0x0002,
		LowCompLevel = 0x0004,
		LowestCompLevel = 0x0006,
		DescriptorHeader = 0x0008,
		LanguageEncoding = 0x0800
	}

	/// <summary>The "version made by" and "version needed to extract" values.</summary>
	internal enum ZipVersionField : ushort
	{
		VerRecent = 20,
		VerDeflate64 = 21,
		VerZip64 = 45,
		VerBZip2 = 46,
		VerLanguageEncoding = 63
	}

	/// <summary>The internal file attributes of the central header.</summary>
	[Flags]
	internal enum ZipInternalFlags : ushort
	{
		None = 0,
		TextData = 0x0001
	}

	/// <summary>The MS-DOS external file attributes of the central header.</summary>
	[Flags]
	internal enum ZipDOSAttributes : uint
	{
		Normal = 0x00,
		ReadOnly = 0x01,
		Hidden = 0x02,
		System = 0x04,
		Directory = 0x10,
		Archive = 0x20,
		Compressed = 0x800
	}
}
