/*
 * The abstract base for every format: each one must render itself as inline CSS and report whether
 * it changes anything, and it inherits change notification.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Melmeto.Data.Templates
{
	[Serializable]
	public abstract class FormatBase : ChangeBase, ICloneable
	{
		[Browsable(false)]
		[XmlIgnore]
		public abstract string HtmlStyle { get; }

		[Browsable(false)]
		[XmlIgnore]
		public abstract bool HasEffect { get; }

        public FormatBase()
        {
        }

        public FormatBase(FormatBase other)
            : base(other)
        {
        }
    }
}
