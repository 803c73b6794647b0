/*
 * Checks that a record is an IP address that parses and reads back exactly as it was written.
 */
using System;
using System.Net;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders
{
    public class IPAddressMatch : DataRecord
    {
        public override string PropertyName
        {
            get { return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPAddressMatch.Address"; }
        }

        protected override bool CheckValid()
        {
            IPAddress address = IPAddress.None;

            if (!string.IsNullOrEmpty(Record))
            {
                if (IPAddress.TryParse(Record, out address) && address != IPAddress.None)
                {
                    // Requires the text to match the parsed address's canonical form, so spellings
                    // that parse but differ from that form are rejected.
                    if (address.ToString().Equals(Record))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

    }
}
