/*
 * Holds an address list and its primary address; Addresses starts as an empty list, so the filters
 * can Add to a new instance directly.
 */
using System.Collections.Generic;

namespace Melmeto.EAM.OutlookSupport.AddressList
{
    public sealed class SmtpAddressList
    {
        public List<string> Addresses;
        public string PrimaryAddress;

        public SmtpAddressList()
        {
            Addresses = new List<string>();
        }
    }
}
