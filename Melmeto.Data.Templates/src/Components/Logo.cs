using System;
using System.ComponentModel;
using System.Drawing;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// The organisation's logo in a layout zone (signature, letterhead, business card): a
    /// hyperlinked image that carries the colours of the logo. The zones take their accent colours
    /// from ColorSwatch[0] and recolour when the logo fires FragmentChanged.
    /// </summary>
    [Serializable]
    public class Logo : HyperlinkedImage, ICopy<Logo>
    {
        private ColorSwatch _colorSwatch = ColorSwatch.Navy;

        public Logo()
        {
        }

        public Logo(IInsertableObject insertableObject, PartBase part)
            : base(part)
        {
        }

        public Logo(Logo other)
            : base(other)
        {
            _colorSwatch = new ColorSwatch(other._colorSwatch);
        }

        public void CopyFrom(Logo other)
        {
            base.CopyFrom(other);
            _colorSwatch = new ColorSwatch(other._colorSwatch);
        }

        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as Logo);
        }

        /// <summary>
        /// The logo's colours, most significant first. Setting it tells the zone holding the logo
        /// (FragmentChanged), which recolours itself when AutoColor is on.
        /// </summary>
        [Category("Appearance")]
        [Description("The colours of the logo, most significant first")]
        public ColorSwatch ColorSwatch
        {
            get { return _colorSwatch; }
            set
            {
                _colorSwatch = value;
                FireChanged();
            }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            Logo fragment = new Logo(this);
            fragment.Part = part;
            return fragment;
        }

        public override object Clone()
        {
            return new Logo(this);
        }
    }
}
