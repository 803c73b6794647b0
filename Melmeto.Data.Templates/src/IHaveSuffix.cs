namespace Melmeto.Data.Templates
{
    public interface IHaveSuffix
    {
        ///<summary>
        /// The text to return after this object.
        ///</summary>
        string Suffix { get; set; }

        /// <summary>
        /// Style used only for the suffix text.
        /// </summary>
        FragmentStyle SuffixStyle { get; set; }
    }
}
