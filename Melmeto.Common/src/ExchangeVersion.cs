namespace Melmeto.Common
{
    /// <summary>
    /// Enumeration of Exchange versions
    /// </summary>
    public enum ExchangeVersion
    {
        /// <summary>
        /// Unknown
        /// </summary>
        [LocalizedEnumDescription(typeof(ExchangeVersion), "ExchangeVersion_Unknown_EnumDescription")]
        Unknown = 0,

        /// <summary>
        /// Exchange 2007
        /// </summary>
        [LocalizedEnumDescription(typeof(ExchangeVersion), "ExchangeVersion_Exchange2007_EnumDescription")]
        Exchange2007 = 1,

        /// <summary>
        /// Exchange 2010
        /// </summary>
        [LocalizedEnumDescription(typeof(ExchangeVersion), "ExchangeVersion_Exchange2010_EnumDescription")]
        Exchange2010 = 2,

        /// <summary>
        /// Exchange 2010 SP1
        /// </summary>
        [LocalizedEnumDescription(typeof(ExchangeVersion), "ExchangeVersion_Exchange2010SP1_EnumDescription")]
        Exchange2010SP1 = 3,

        /// <summary>
        /// Exchange 2013
        /// </summary>
        [LocalizedEnumDescription(typeof(ExchangeVersion), "ExchangeVersion_Exchange2013_EnumDescription")]
        Exchange2013 = 4
    }
}
