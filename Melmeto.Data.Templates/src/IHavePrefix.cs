namespace Melmeto.Data.Templates
{
    public interface IHavePrefix
    {
        ///<summary>
        /// The text to return before this object.
        ///</summary>
        string Prefix { get; set; }

        FragmentStyle PrefixStyle { get; set; }


        /// <summary>
        /// When set, the prefix is not given the field style.
        /// </summary>
        bool PrefixExcludesFieldStyle { get; set; }
    }
}
