/*
 * Telephone kinds, one bit each; vCardTelephoneProperty writes each set flag's name, upper-cased,
 * as a parameter.
 */
using System;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	[Flags]
	public enum vCardTelephoneType
	{
		None = 0,
		Voice = 1,
		Fax = 2,
		Message = 4,
		Cellular = 8,
		Video = 16,
		Pager = 32,
		BulletinBoardSystem = 64,
		Modem = 128,
		Car = 256,
		Internet = 512,
		Pcs = 1024
	}
}
