using System;
using Melmeto.Data.Templates.Formatting;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// A structure containing a hyperlink et la plus two parts, one for the text and one for the URL.
    /// </summary>
    public class HyperlinkedContent : ICloneable, IDisposable
    {
        public object Clone()
        {
            // Clone deep-copies both parts and throws if either is null, unlike Dispose, which
            // tolerates null.
            return new HyperlinkedContent { Link = (ExpandableField)Link.Clone(), Text = (ExpandableField)Text.Clone() };
        }

        public void Dispose()
        {
            // Each part is nulled after disposal, so a second Dispose call is harmless.
            if (this.Text != null)
            {
                this.Text.Dispose();
                this.Text = null;
            }

            if (this.Link != null)
            {
                this.Link.Dispose();
                this.Link = null;
            }
        }

        public ExpandableField Link { get; set; }

        public ExpandableField Text { get; set; }
    }

}
