using System;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	/// <summary>
	/// The ADR type parameters; each set flag is written as its own parameter. Default writes none.
	/// </summary>
	[Flags]
	public enum vCardAddressType
	{
		Default = 0,
		Work = 1,
		Pref = 2
	}
}
