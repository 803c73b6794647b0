namespace Melmeto.Licensing
{
    /// <summary>
    /// How a limitation's LimitationArgument is read.
    /// </summary>
    public enum LimitationType
    {
        None,
        /// <summary>
        /// The argument is the number of days of mail flow processing, counted from the licence start.
        /// </summary>
        MailFlowProcessingCount
    }
}
