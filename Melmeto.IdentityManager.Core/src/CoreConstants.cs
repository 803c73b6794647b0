/*
 * Collects the string constants the core shares: a custom send-as header name, markers for
 * locating To and Cc transport headers, SMTP address regular expressions and the subject trigger
 * token.
 */
using Melmeto.IdentityManager.Core.Properties;


namespace Melmeto.IdentityManager.Core
{
    public static class CoreConstants
    {
        public const string SendAsHeaderName = "X-MELMETO-EMAILALIASMANAGER-SENDAS";

        private const string ToHeaderName = "to";
        private const string CcHeaderName = "CC";

        /// <summary>
        /// Each start marker begins with CRLF, so a plain string search finds the header name only
        /// where it opens a new line.
        /// </summary>
        public const string ToHeaderStartMarker = "\r\n" + ToHeaderName + ":";
        public const string CcHeaderStartMarker = "\r\n" + CcHeaderName + ":";
        public const string ToHeaderTag = ToHeaderName + ":";
        public const string CcHeaderTag = CcHeaderName + ":";
        public const string TransportHeaderEndMarker = "\r\n";

        public const string ValidSMTPAddressMatch =
            @"(?<Username>[a-zA-Z0-9._!#$%&'*+/=?^`{|}~\-]+)@(?<Domainname>[a-zA-Z0-9.-]+.[a-zA-Z]{2,10})";

        /// <summary>
        /// This is the same expression as ValidSMTPAddressMatch but anchored with \A and \z, so the
        /// whole input must be a single address; the unanchored form can find an address inside
        /// longer text.
        /// </summary>
        public const string ValidSMTPAddressPattern =
            @"\A(?<Username>[a-zA-Z0-9._!#$%&'*+/=?^`{|}~\-]+)@(?<Domainname>[a-zA-Z0-9.-]+.[a-zA-Z]{2,10})\z";

        /// <summary>
        /// Its value comes from the resources at type initialisation, so it has to be static
        /// readonly rather than const.
        /// </summary>
        public static readonly string TriggerToken = Resources.TriggerText;
    }
}
