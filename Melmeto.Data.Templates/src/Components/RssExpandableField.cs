using System;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>A content field of an RSS item component (its fields come from the "RSS" source).</summary>
    [Serializable]
    public class RssExpandableField : ContentField
    {
        public RssExpandableField() { }

        public RssExpandableField(PartBase part) : base(part) { }

        public RssExpandableField(RssExpandableField other) : base(other) { }

        public override object Clone()
        {
            return new RssExpandableField(this);
        }
    }
}
