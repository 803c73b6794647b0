using System;

namespace Melmeto.Common.Gallery
{
    /// <summary>Raised by a gallery provider when an item moves (NewMoniker set) or is deleted (NewMoniker null).</summary>
    public class MonikerChangedEventArgs : EventArgs
    {
        public MonikerChangedEventArgs(ItemMoniker oldMoniker, ItemMoniker newMoniker)
        {
            OldMoniker = oldMoniker;
            NewMoniker = newMoniker;
        }

        public ItemMoniker OldMoniker { get; private set; }

        public ItemMoniker NewMoniker { get; private set; }
    }
}
