using System;
using Melmeto.Data.Templates.Formatting;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// A structure containing a hyper-linked image et la plus tree parts, one for the URL, one for the text and one for the URL.
    /// </summary>
    public class HyperlinkedImageContent : ICloneable, IDisposable
    {
        public ExpandableField ImageUrl { get; set; }

        public ExpandableField Link { get; set; }

        public ExpandableField AltText { get; set; }

        public object Clone()
        {
            // All three parts must be non-null, or Clone throws a NullReferenceException.
            return new HyperlinkedImageContent { AltText = (ExpandableField)AltText.Clone(), ImageUrl = (ExpandableField)ImageUrl.Clone(), Link = (ExpandableField)Link.Clone() };
        }

        /// <summary>
        /// Each part is disposed only if present and then nulled, so repeated Dispose calls are
        /// harmless and clones stay unaffected.
        /// </summary>
        public void Dispose()
        {
            if (this.AltText != null)
            {
                this.AltText.Dispose();
                this.AltText = null;
            }

            if (this.ImageUrl != null)
            {
                this.ImageUrl.Dispose();
                this.ImageUrl = null;
            }

            if (this.Link != null)
            {
                this.Link.Dispose();
                this.Link = null;
            }
        }
    }
}
