namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Implemented by fragments that put text between their children when more than one is present.
    /// </summary>
    public interface ICanHasSmartSeparator
    {
        ///<summary>
        /// The text to return between fragments if more than one exists.
        ///</summary>
        string SmartSeparator { get; set; }

        FragmentStyle SmartSeparatorStyle { get; set; }

        ///<summary>
        /// When editing a main part of a signature we want to prevent high level fragments from inheriting styles.
        ///</summary>
        bool NoReset { get; set; }
    }
}
