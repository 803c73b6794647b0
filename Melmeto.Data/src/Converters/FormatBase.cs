/*
 * Adds the two members that every format must supply to the change-notifying base: HasEffect,
 * which says whether the format changes output, and HtmlStyle, which holds its CSS text.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Melmeto.Data.Converters
{
    [Serializable]
    public abstract class FormatBase : ChangeBase
    {
        public FormatBase()
        {
        }

        public FormatBase(FormatBase other)
            : base(other)
        {
        }

        [XmlIgnore]
        [Browsable(false)]
        public abstract bool HasEffect { get; }

        [XmlIgnore]
        [Browsable(false)]
        public abstract string HtmlStyle { get; }
    }
}
