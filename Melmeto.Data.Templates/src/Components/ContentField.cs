using System;
using System.ComponentModel;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// A plain expandable field: the fragments it holds, laid out by whoever fills it. The three
    /// pieces of a Hyperlink (link, link text, title) and each cell of a Tabulator are such fields.
    /// </summary>
    [Serializable]
    public class ContentField : ExpandableField
    {
        public ContentField() { }

        public ContentField(PartBase part) : base(part) { }

        public ContentField(IInsertableObject insertableObject, PartBase part) : base(insertableObject, part) { }

        public ContentField(ContentField other) : base(other) { }

        /// <summary>Empties the content.</summary>
        public void Clear()
        {
            Content.Clear();
        }

        /// <summary>The content is only what is put in; there is no layout of its own.</summary>
        [Browsable(false)]
        public override bool ShowSmartTagOnNew
        {
            get { return false; }
        }

        public override object Clone()
        {
            return new ContentField(this);
        }
    }
}
