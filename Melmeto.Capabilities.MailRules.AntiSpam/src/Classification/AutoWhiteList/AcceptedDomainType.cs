namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList
{
    /// <summary>
    /// Defines the different types of an Accepted Domain.
    /// </summary>
    public static class AcceptedDomainType
    {
        /// <summary>
        /// A type of accepted domain.
        /// </summary>
        public static readonly string Authoritative = "Authoritative";

        /// <summary>
        /// A type of accepted domain.
        /// </summary>
        public static readonly string InternalRelay = "InternalRelay";

        /// <summary>
        /// A type of accepted domain.
        /// </summary>
        public static readonly string ExternalRelay = "ExternalRelay";
    }
}
