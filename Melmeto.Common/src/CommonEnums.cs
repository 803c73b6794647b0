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
	public enum SupportedProductFlags : long
	{
		/// <summary>
		/// Each product takes its own power of two so licences for several products combine into
		/// one value.
		/// </summary>
		None = 0,
		SMEE = 1,
		SMOE = 2,
		AutoResponder = 4,
        ImageAnalyser = 8,
		// Products, hosts and editions the template components name.
		SignatureManager = 1L << 4,
		OutlookAddin = 1L << 5,
		MailRules = 1L << 6,
		ExchangeTransport = 1L << 7,
		ExchangeOnPremise = 1L << 8,
		ExchangeFrontEnd = 1L << 9,
		MelmetoMFInNotES = 1L << 10,
		MelmetoMFInEX = 1L << 11,
		IntegrationForEX = 1L << 12,
		OnPremise = 1L << 13,
		Online = 1L << 14,
		HostedExchange = 1L << 15,
		CloudServiceProvider = 1L << 16,
		TransportRules = 1L << 17,
		Melmeto = 1L << 18,
		Signature = 1L << 19,
		Banner = 1L << 20,
		Footer = 1L << 21,
		CSE = 1L << 22,
		SFE = 1L << 23,
		Desktop = 1L << 24,
		Server = 1L << 25,
		Legacy = 1L << 26,
		NewWebConsole = 1L << 27,
		OldWebConsole = 1L << 28,
		OtherEditor = 1L << 29,
		MessagingInterface = 1L << 30,
		OutlookEnterprise = 1L << 31,
		AllProducts = (1L << 32) - 1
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
