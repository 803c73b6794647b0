using System;

namespace Melmeto.Data.Templates
{
    public interface IHavePart
    {
        /// <summary>
        /// Raised when the fragment changes so its part can react.
        /// </summary>
        event EventHandler FragmentChanged;

        ///<summary>
        /// What part of our signature is this part of.
        ///</summary>
        PartBase Part { get; set; }
    }
}
