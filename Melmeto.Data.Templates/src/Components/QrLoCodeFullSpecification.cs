/*
 * Describes a combined QR code and logo image. It carries four expandable fields for encoded text,
 * link, alt text and logo URL, plus padding, cell appearance, code and logo placement and sizes,
 * the combined aspect and total width, and a time zone name. Both nested specification objects are
 * created on first read, so their getters never return null. Clone builds a separate copy, Matches
 * compares two specifications setting by setting, and SetTargetCombinedTotalWidth rescales code
 * and logo geometry to a new total width.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Data.Templates.Resources;
using Melmeto.QRCode.Windows.Arty.Cells;
using Melmeto.QRCode.Windows.Arty.QrLoCoding;

namespace Melmeto.Data.Templates.Components
{
    [Serializable]
    [XmlInclude(typeof(ExpandableField))]
    [XmlInclude(typeof(QrLoCodeSpecification))]
    public sealed class QrLoCodeFullSpecification
    {
        public ExpandableField AltText { get; set; }

        public int PaddingBottom;

        public int PaddingLeft;

        public int PaddingRight;

        public int PaddingTop;

        private CellAppearanceSpecification _cellAppearanceSpecification;

        private double _combinedAspect;

        private int _combinedTotalWidth;

        private QrLoCodeSpecification _qrLoCodeSpecification;

        /// <summary>
        /// Created on first read, so Clone and Matches can read its members without a null check.
        /// </summary>
        public CellAppearanceSpecification CellAppearanceSpecification
        {
            get
            {
                return _cellAppearanceSpecification ?? (_cellAppearanceSpecification = new CellAppearanceSpecification());
            }
            set
            {
                _cellAppearanceSpecification = value;
            }
        }

        public double CombinedAspect
        {
            get
            {
                return _combinedAspect;
            }
            set
            {
                _combinedAspect = value;
            }
        }

        public int CombinedTotalWidth
        {
            get
            {
                return _combinedTotalWidth;
            }
            set
            {
                _combinedTotalWidth = value;
            }
        }

        public ExpandableField Hyperlink { get; set; }

        public ExpandableField LogoUrl { get; set; }

        public QrLoCodeSpecification QrLoCodeSpecification
        {
            get
            {
                return _qrLoCodeSpecification ?? (_qrLoCodeSpecification = new QrLoCodeSpecification());
                
            }
            set
            {
                _qrLoCodeSpecification = value;
            }
        }

        public ExpandableField TextToEncode { get; set; }

        public string TimeZoneName { get; set; }

        /// <summary>
        /// The four expandable fields are cloned and both nested specifications are rebuilt member
        /// by member, so the copy shares neither specification object. Each expandable field must
        /// be non-null here, since each is cloned directly.
        /// </summary>
        public QrLoCodeFullSpecification Clone()
        {
            return new QrLoCodeFullSpecification()
                       {
                           AltText = (ExpandableField)this.AltText.Clone(),
                           Hyperlink = (ExpandableField)this.Hyperlink.Clone(),
                           TextToEncode = (ExpandableField)this.TextToEncode.Clone(),
                           LogoUrl = (ExpandableField)this.LogoUrl.Clone(),
                           CombinedAspect = this.CombinedAspect,
                           CombinedTotalWidth = this.CombinedTotalWidth,
                           TimeZoneName = this.TimeZoneName,
                           PaddingLeft = this.PaddingLeft,
                           PaddingTop = this.PaddingTop,
                           PaddingRight = this.PaddingRight,
                           PaddingBottom = this.PaddingBottom,

                           CellAppearanceSpecification = new CellAppearanceSpecification()
                                                             {
                                                                 Coverage = this.CellAppearanceSpecification.Coverage,
                                                                 Softness = this.CellAppearanceSpecification.Softness,
                                                                 LightShape = this.CellAppearanceSpecification.LightShape,
                                                                 LightColor = this.CellAppearanceSpecification.LightColor,
                                                                 DarkShape = this.CellAppearanceSpecification.DarkShape,
                                                                 DarkColor = this.CellAppearanceSpecification.DarkColor
                                                             },

                           QrLoCodeSpecification = new QrLoCodeSpecification()
                                                       {
                                                           CodeLocation = this.QrLoCodeSpecification.CodeLocation,
                                                           SizeCodeWidthTo = this.QrLoCodeSpecification.SizeCodeWidthTo,
                                                           LogoLocation = this.QrLoCodeSpecification.LogoLocation,
                                                           SizeLogoWidthTo = this.QrLoCodeSpecification.SizeLogoWidthTo,
                                                           CombiningMode = this.QrLoCodeSpecification.CombiningMode
                                                       }
                       };
        }

        /// <summary>
        /// Expandable fields compare by their ToString text, and nested specifications compare
        /// member by member; CombinedAspect and CombinedTotalWidth are not part of the comparison.
        /// The expandable fields of both specifications must be non-null.
        /// </summary>
        public bool Matches(QrLoCodeFullSpecification other)
        {
            if (
                other.CellAppearanceSpecification.Coverage == this.CellAppearanceSpecification.Coverage &&
                other.CellAppearanceSpecification.Softness == this.CellAppearanceSpecification.Softness &&
                other.CellAppearanceSpecification.LightColor == this.CellAppearanceSpecification.LightColor &&
                other.CellAppearanceSpecification.LightShape == this.CellAppearanceSpecification.LightShape &&
                other.CellAppearanceSpecification.DarkColor == this.CellAppearanceSpecification.DarkColor &&
                other.CellAppearanceSpecification.DarkShape == this.CellAppearanceSpecification.DarkShape &&

                other.QrLoCodeSpecification.CodeLocation == this.QrLoCodeSpecification.CodeLocation &&
                other.QrLoCodeSpecification.CombiningMode == this.QrLoCodeSpecification.CombiningMode &&

                other.PaddingLeft == this.PaddingLeft &&
                other.PaddingTop == this.PaddingTop &&
                other.PaddingRight == this.PaddingRight &&
                other.PaddingBottom == this.PaddingBottom &&

                other.QrLoCodeSpecification.LogoLocation == this.QrLoCodeSpecification.LogoLocation &&
                other.QrLoCodeSpecification.SizeCodeWidthTo == this.QrLoCodeSpecification.SizeCodeWidthTo &&
                other.QrLoCodeSpecification.SizeLogoWidthTo == this.QrLoCodeSpecification.SizeLogoWidthTo &&

                other.Hyperlink.ToString() == this.Hyperlink.ToString() &&
                other.AltText.ToString() == this.AltText.ToString() &&
                other.LogoUrl.ToString() == this.LogoUrl.ToString() &&
                other.TextToEncode.ToString() == this.TextToEncode.ToString() &&
                other.TimeZoneName == this.TimeZoneName)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Scales code and logo geometry by the ratio of the new width to the current one, rounding
        /// non-negative values half up by adding 0.5 before truncation. Example: going from 200 to
        /// 300 gives factor 1.5, so a code width of 101 becomes (int)(0.5 + 151.5) = 152, and a
        /// logo at (10, 21) moves to (15, 32).
        /// </summary>
        public void SetTargetCombinedTotalWidth(int value)
        {
            var factor = (double)value / this._combinedTotalWidth;
            // The factor has already been taken from the old width, so storing the new width must
            // come after that line and not before.
            this._combinedTotalWidth = value;

            this.QrLoCodeSpecification.SizeCodeWidthTo = (int)(0.5 + factor * QrLoCodeSpecification.SizeCodeWidthTo);

            var logoX = (int)(0.5 + factor * QrLoCodeSpecification.LogoLocation.X);
            var logoY = (int)(0.5 + factor * QrLoCodeSpecification.LogoLocation.Y);
            this.QrLoCodeSpecification.LogoLocation = new Point(logoX, logoY);
            this.QrLoCodeSpecification.SizeLogoWidthTo = (int)(0.5 + factor * QrLoCodeSpecification.SizeLogoWidthTo);

            var codeX = (int)(0.5 + factor * QrLoCodeSpecification.CodeLocation.X);
            var codeY = (int)(0.5 + factor * QrLoCodeSpecification.CodeLocation.Y);
            this.QrLoCodeSpecification.CodeLocation = new Point(codeX, codeY);
        }

        public override string ToString()
        {
            // Returns a fixed localized text that does not depend on any of the settings.
            return Localize.QrLoCodeFullSpecification_ToString;
        }
    }
}
