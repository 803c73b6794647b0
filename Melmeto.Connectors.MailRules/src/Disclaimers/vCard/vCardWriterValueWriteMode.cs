using System;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	/// <summary>
	/// How the writer writes the values of the current property. QuotedPrintable and Base64
	/// exclude each other; Multiple escapes each value as one of several components.
	/// </summary>
	[Flags]
	public enum vCardWriterValueWriteMode
	{
		Normal = 0,
		QuotedPrintable = 1,
		Base64 = 2,
		Multiple = 4
	}
}
