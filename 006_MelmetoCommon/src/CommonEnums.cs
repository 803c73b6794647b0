namespace Melmeto.Common
{
	#region enum PropertyOptions
	using System;
	/// <summary>
	/// Each option is a distinct bit, so options combine with bitwise OR and are tested with a
	/// mask; None (zero) means no bits set.
	/// </summary>
	[Flags]
	public enum PropertyOptions
	{
		None = 0x00,
		Get = 0x01,
		Set = 0x02,
		IncludeIndexer = 0x04,
		Public = 0x08,
		NonPublic = 0x10,
		Static = 0x20,
		Instance = 0x40,
		DeclaredOnly = 0x80
	}
	#endregion

	#region enum SupportedProductFlags
	/// <summary>
	/// Defines flag values that correspond to the products supported by the Melmeto licensing technology,
	/// enabling the selective deployment of our multi-technology agents on projects.
	/// </summary>
	[Flags]
	public enum SupportedProductFlags
	{
		/// <summary>
		/// Each product takes its own power of two so licences for several products combine into
		/// one value.
		/// </summary>
		None = 0,
		SMEE = 1,
		SMOE = 2,
		AutoResponder = 4,
        ImageAnalyser = 8
	}
	#endregion

	#region enum UserNameFormat
	/// <summary>
	/// Specifies format of account to be returned by methods that return user account names.
	/// </summary>
	public enum UserNameFormat
	{
		None,
		UserPrincipalName,
		PreWindows2000
	}
	#endregion
}
