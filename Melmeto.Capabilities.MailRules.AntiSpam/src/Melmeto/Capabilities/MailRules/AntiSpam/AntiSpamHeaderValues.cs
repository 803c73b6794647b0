namespace Melmeto.Capabilities.MailRules.AntiSpam
{
    /// <summary>Defines values of the headers to be used with the AntiSpam capability.</summary>
    public static class AntiSpamHeaderValues
    {
        /// <summary>Defines the value to be used for the X-MS-Exchange-Organization-SCL header when marking Messages detected in the ContentFilter.</summary>
        public static readonly string ContentFiltering = "ContentFiltering";

        /// <summary>Defines the value to be used for the X-MS-Exchange-Organization-SCL header when marking Messages detected in the SenderBlockList.</summary>
        public static readonly string SenderBlockList = "SenderBlockList";

        /// <summary>Defines the prefix to be used when flagging a message as definite SPAM.</summary>
        public static readonly string SpamPrefix = "<SPAM>: ";

        /// <summary>Defines the prefix to be used when flagging a message as possible spam.</summary>
        public static readonly string MaybeSpamPrefix = "<MAYBE SPAM>: ";

        /// <summary>Defines the prefix to be used when flagging a message as bulk.</summary>
        public static readonly string BulkPrefix = "<BULK>: ";

        /// <summary>Header value of the Exchange SenderId result indicating an invalid sender</summary>
        public static readonly string InvalidSender = "InvalidSender";
        
        /// <summary>SPAM</summary>
        public static readonly string SPAM = "SPAM";

        /// <summary>BULK</summary>
        public static readonly string BULK = "BULK";

        /// <summary>BULK(VALID)</summary>
        public static readonly string BULK_VALID = "BULK(VALID)";

        /// <summary>BULK(SPF_PASS)</summary>
        public static readonly string BULK_SPF_PASS = "BULK(SPF_PASS)";

        /// <summary>SPF_FAIL</summary>
        public static readonly string SPF_FAIL = "SPF_FAIL";

        /// <summary>SPF_SOFTFAIL</summary>
        public static readonly string SPF_SOFTFAIL = "SPF_SOFTFAIL";

        /// <summary>SPF_NEUTRAL</summary>
        public static readonly string SPF_NEUTRAL = "SPF_NEUTRAL";
    }
}
