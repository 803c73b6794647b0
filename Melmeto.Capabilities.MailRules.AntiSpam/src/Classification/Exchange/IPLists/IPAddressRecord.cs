/*
 * Accepts only a single address or a CIDR block as an IP list entry and rejects every other form.
 */
using System;
using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Console.Elements;
using AddressRange = Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRange;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists
{
	public class IPAddressRecord : IPRecord
	{
		#region Methods

		protected override ValidationResult ValidateAddress(PPEProperty property)
		{
			if (IPRange != null)
			{
				string message = string.Empty;

				try
				{
					/* validate the range using the IPRange class here */
					IPRange range = AddressRange.Parse(IPRange);

					// A range that parses but has any other format falls through and is rejected
					// without a message.
					if (range.RangeFormat == AddressRange.Format.SingleAddress ||
					    range.RangeFormat == AddressRange.Format.CIDR)
						return property.CreateValidationResult(Validity.Valid);
				}
				catch (FormatException ex)
				{
					message = ex.Message;
				}
				catch (ArgumentOutOfRangeException ex)
				{
					message = ex.Message;
				}

				// A parse error carries its exception text into the result; a null IPRange, or an
				// error with empty text, ends as Invalid with no message.
				if (!string.IsNullOrEmpty(message))
					return property.CreateValidationResult(Validity.Invalid, message);
			}
			return property.CreateValidationResult(Validity.Invalid);
		}

		#endregion
	}
}
