/*
 * Turns a configured pattern string into a WildcardPattern: text after a case-insensitive "regex:"
 * prefix is passed with the flag set, and anything else is passed without it.
 */
using System;


namespace Melmeto.EAM.OutlookSupport.AddressList
{
    public static class WildcardHelper
    {
        private const string RegexPrefix = "regex:";

        public static WildcardPattern WildcardFromSpec(string specPattern)
        {
            WildcardPattern newWildcard;

            // The length must exceed 6, so "regex:" on its own falls through to the wildcard
            // branch and becomes "*@regex:".
            if (specPattern.Length > 6 && string.Compare(RegexPrefix, specPattern.Substring(0, 6), StringComparison.OrdinalIgnoreCase) == 0)
            {
                newWildcard = new WildcardPattern(specPattern.Substring(6), true);
            }
            else
            {
                // A spec without "@" is treated as a domain, so "example.com" becomes
                // "*@example.com".
                newWildcard = specPattern.Contains("@")
                              ? new WildcardPattern(specPattern, false)
                              : new WildcardPattern("*@" + specPattern, false);
            }

            return newWildcard;
        }
    }
}
