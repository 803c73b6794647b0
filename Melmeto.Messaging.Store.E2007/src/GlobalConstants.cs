using System;

namespace Melmeto.Messaging.Store.E2007
{
	/// <summary>
	/// This is the ID format to specify.
	/// </summary>
	public enum IdFormat
	{
		EwsLegacyId,
		EwsId,
		EntryId,
		HexEntryId,
		StoreId,
		OwaId
	}

	/// <summary>
	/// Flag values are meant to be combined with a bitwise OR.
	/// </summary>
	[Flags]
	public enum MAPIValues : ulong
	{
		MSGFLAG_READ = 0x1,
		MSGFLAG_UNMODIFIED = 0x00000002
	}
}
