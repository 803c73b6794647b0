namespace Melmeto.Capabilities.MailRules.AntiSpam
{
    /// <summary>Defines names of the headers to be used with the AntiSpam capability.</summary>
    public static class AntiSpamHeaders
    {
        /// <summary>
        /// Defines the name of the header specifying the phishing confidence level (PCL).
        /// </summary>
        public static readonly string PhishingConfidenceLevel = "X-MS-Exchange-Organization-PCL";

        /// <summary>
        /// Defines the name of the header specifying the spam confidence level (SCL).
        /// </summary>
        public static readonly string SpamConfidenceLevel = "X-MS-Exchange-Organization-SCL";

        /// <summary>
        /// Defines the name of the header specifying the sender ID result.
        /// </summary>
        public static readonly string SenderIdResult = "X-MS-Exchange-Organization-SenderIdResult";

        /// <summary>
        /// Defines the name of the header specifying if a message is definitely spam (SPAM, BULK, etc).
        /// </summary>
        public static readonly string MelmetoSpam = "X-Melmeto-Spam";

        /// <summary>
        /// Defines the name of the header specifying if a message is potentially spam based on its SenderId record, for messages resulting in SPF_SOFTFAIL or SPF_NEUTRAL, for instance.
        /// </summary>
        public static readonly string MelmetoMayBeSpam = "X-Melmeto-MayBeSpam";
    }
}
