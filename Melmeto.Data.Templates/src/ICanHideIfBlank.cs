namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Implemented by fragments that can be left out when they render nothing.
    /// </summary>
    public interface ICanHideIfBlank
    {
        ///<summary>
        /// Hide if no content exists.
        ///</summary>
        bool HideIfBlank { get; set; }
    }
}
