/*
 * Keeps an ordered list of named colours that belong to one swatch and raises SwatchChanged when
 * any of them changes. Each NamedColor points back to its swatch weakly and calls the swatch's
 * FireChanged from its setters. That way, edits made directly on a colour, through the indexers or
 * through a property grid all reach the same event. Notifications can be suspended with a nesting
 * counter, and an empty colour can be resolved lazily from a getter delegate or a DesignProperty.
 * Static helpers pick a readable colour against a background, and DynamicProperties exposes each
 * colour for editing under its own name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing;
using Melmeto.Common;
using Melmeto.Common.UI.TypeEditors;
using System.Drawing.Design;
using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Provides a simple named colour swatch
    /// </summary>
    [Serializable]
    public class ColorSwatch : ICloneable, ICopy<ColorSwatch>, IProvidePermutedDesignVariants, ICanAdoptDesignVariant, IProvideDynamicProperties
    {
        #region Member variables
        /// <summary>
        /// Nesting depth of SuspendChangeNotifications calls. Events are blocked while it is above
        /// zero.
        /// </summary>
        int _suppressChangeNotifications;
        /// <summary>
        /// Order matters: the int indexer and both ImportColors overloads map positions onto this
        /// list.
        /// </summary>
        List<NamedColor> _colors = new List<NamedColor>(5);
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSwatch"/> class.
        /// </summary>
        public ColorSwatch()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSwatch"/> class.
        /// </summary>
        /// <param name="colorArray">The color array.</param>
        public ColorSwatch(Color[] colorArray)
        {
            // Fixes the swatch at exactly two colours, named Foreground and Background, before
            // their values are imported. ImportColors then needs at least two array entries.
            _colors.Add(new NamedColor() { Name = "Foreground", Swatch = this });
            _colors.Add(new NamedColor() { Name = "Background", Swatch = this });
            ImportColors(colorArray);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSwatch"/> class
        /// as a clone of another
        /// </summary>
        /// <param name="other">The other.</param>
        public ColorSwatch(ColorSwatch other)
        {
            // The list starts empty here, so the append done by CopyFrom yields an exact copy of
            // the other swatch's entries.
            CopyFrom(other);
        }

        /// <summary>
        /// Copies all colors of the other colour swatch
        /// </summary>
        /// <param name="other">The other.</param>
        public void CopyFrom(ColorSwatch other)
        {
            // Entries are appended, not replaced: calling this on a swatch that already has
            // colours keeps them and adds the copies after them. The object initializer runs after
            // the NamedColor copy constructor, so each copy ends up pointing at this swatch
            // instead of the source swatch.
            foreach (NamedColor c in other._colors)
                _colors.Add(new NamedColor(c) { Swatch = this });
        }

        #endregion

        #region Color utility methods

        /// <summary>
        /// Provides a suitable colour for items of color <paramref name="theColor"/>
        /// that are displayed against backgrounds of <paramref name="theBackground" />.
        /// </summary>
        /// <param name="theColor">The color.</param>
        /// <param name="theBackground">The background.</param>
        /// <returns></returns>
        public static Color SuitableContrast(Color theColor, Color theBackground)
        {
            // Perceived brightness on a 0–255 scale, using weights of 299, 587 and 114 per
            // thousand. For example, Navy (0,0,128) gives 128×114/1000 = 14.6 and White gives 255,
            // a gap of 240.4.
            double colorBrightness = ((theColor.R * 299) + (theColor.G * 587) + (theColor.B * 114)) / 1000.0;
            double backgroundBrightness = ((theBackground.R * 299) + (theBackground.G * 587) + (theBackground.B * 114)) / 1000.0;
            // When the two brightnesses differ by less than 70, the method falls back to black or
            // white, chosen from the background rather than from the colour itself. For example,
            // grey 128 on grey 150 differs by 22, so this branch is taken.
            if (Math.Abs(colorBrightness - backgroundBrightness) < 70.0)
                return ColorSwatch.AppropriateBlackOrWhite(theBackground);
            // Sum of the per-channel differences, ranging from 0 to 765. For Navy on White it is
            // 255+255+127 = 637, well above 100, so Navy is returned unchanged.
            int colorDifference = Math.Abs(theColor.R - theBackground.R) + Math.Abs(theColor.G - theBackground.G) + Math.Abs(theColor.B - theBackground.B);
            if (colorDifference < 100)
                return ColorSwatch.AppropriateBlackOrWhite(theColor);
            return theColor;
        }

        /// <summary>
        /// Gets Black or White, depending which is more apppropriate
        /// to the specified color.
        /// </summary>
        /// <param name="otherColor">Color of the other.</param>
        /// <returns></returns>
        public static Color AppropriateBlackOrWhite(Color otherColor)
        {
            // Uses HSL lightness, which is (max+min)/2 scaled to 0–1. White gives 1.0 and returns
            // Black, while Yellow (255,255,0) gives 0.5 and returns White.
            if (otherColor.GetBrightness() > 0.7)
                return Color.Black;
            return Color.White;
        }
        #endregion

        #region Standard color swatches

        /// <summary>
        /// The foreground and background colour swatch
        /// </summary>
        /// <value></value>
        public static ColorSwatch ForegroundAndBackground
        {
            get
            {
                // The empty colours make each entry's Color fall through to its ColorGetter or
                // BasedOn source. Every read of these static properties builds a new swatch, so
                // each caller gets its own instance.
                return new ColorSwatch( new Color[]{ Color.Empty, Color.Empty } );
            }
        }

        /// <summary>
        /// The black and white colour swatch
        /// </summary>
        /// <value></value>
        public static ColorSwatch BlackAndWhite
        {
            get
            {
                return new ColorSwatch( new Color[] { Color.Black, Color.White } );
            }
        }

        /// <summary>
        /// A navy and white colour swatch
        /// </summary>
        /// <value></value>
        public static ColorSwatch Navy
        {
            get
            {
                return new ColorSwatch( new Color[] { Color.Navy, Color.White } );
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Gets or sets the colors.
        /// </summary>
        /// <value>The colors.</value>
        public List<NamedColor> Colors
        {
            get 
            {
                return _colors; 
            }
            set
            {
                // The list is taken over, not copied, and every entry is re-pointed at this
                // swatch. A null list throws in the loop before the event fires.
                _colors = value;
                foreach (NamedColor c in value)
                    c.Swatch = this;
                FireChanged();
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Drawing.Color"/> with the specified key.
        /// </summary>
        /// <value></value>
        [XmlIgnore]
        public Color this[string key]
        {
            // A case-insensitive lookup that returns the first matching name. The key must name an
            // existing colour, because a missing one makes Find return null before .Color is read.
            get { return _colors.Find(delegate(NamedColor n) { return (string.Compare(n.Name, key, true) == 0); }).Color; }
            set { _colors.Find(delegate(NamedColor n) { return (string.Compare(n.Name, key, true) == 0); }).Color = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Drawing.Color"/> with the specified index.
        /// </summary>
        /// <value></value>
        [XmlIgnore]
        public Color this[int index]
        {
            // Reads go through NamedColor.Color, so an empty entry returns its resolved value.
            // Writes also raise SwatchChanged through the colour's setter.
            get { return _colors[index].Color; }
            set { _colors[index].Color = value; }
        }

        /// <summary>
        /// Imports the colors from an array.
        /// </summary>
        /// <param name="colorArray">Color array.</param>
        public void ImportColors(Color[] colorArray)
        {
            // The array may be longer than the swatch but not shorter. With two colours, an array
            // of three imports the first two and ignores the third, while an array of one throws.
            if (colorArray.Length < this.Colors.Count)
                throw new ArgumentOutOfRangeException("colorArray", string.Format( "Insufficient colours. Cannot import {0} colours into swatch of {1}", colorArray.Length, this.Colors.Count));
            // Each assignment raises SwatchChanged through NamedColor.Color unless notifications
            // are suspended, and the FireChanged call below raises it once more.
            for (int i = 0; i < this.Colors.Count; i++)
                this.Colors[i].Color = colorArray[i];
            FireChanged();
        }

        /// <summary>
        /// Imports the colors from another swatch.
        /// </summary>
        /// <param name="other">The other.</param>
        public void ImportColors(ColorSwatch other)
        {
            // Loops over the other swatch's count, so this swatch must have at least as many
            // colours. Only colour values are copied, by position, and names are left as they are.
            for (int i = 0; i < other.Colors.Count; i++)
                this.Colors[i].Color = other.Colors[i].Color;
            FireChanged();
        }

        /// <summary>
        /// Sets the name by index
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="name">The name.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when color swatch index does not specify an actual color</exception>
        public void SetName(int index, string name)
        {
            // Renames the colour without raising SwatchChanged.
            Colors[index].Name = name;
        }

        /// <summary>
        /// Adds a named color to the swatch
        /// </summary>
        /// <param name="newColor">The new color.</param>
        public void AddColor(NamedColor newColor)
        {
            // Swatch is set after the add, replacing any swatch the colour pointed at before. The
            // event fires once.
            this.Colors.Add(newColor);
            newColor.Swatch = this;
            FireChanged();
        }

        #endregion

        #region Public Types
        /// <summary>
        /// Provides a named color
        /// </summary>
        [Serializable]
        public class NamedColor
        {
            #region Events

            /// <summary>
            /// The method signature used to handle colour requests
            /// </summary>
            /// <param name="namedColor">Color whose value is requested.</param>
            /// <returns>The resulting color</returns>
            public delegate Color GetColor(NamedColor namedColor);

            #endregion

            /// <summary>
            /// A weak link to the owning swatch, so a colour does not keep its swatch alive. Swatch
            /// yields null once the swatch has been collected or if it was never set.
            /// </summary>
            WeakReference _theSwatch;
            /// <summary>
            /// Empty means no explicit colour, which lets the Color getter fall back to other
            /// sources.
            /// </summary>
            Color _theColor = Color.Empty;

            #region Construction

            /// <summary>
            /// Default constructor
            /// </summary>
            public NamedColor()
            {

            }

            /// <summary>
            /// Clone a named color
            /// </summary>
            /// <param name="other">The other.</param>
            public NamedColor(NamedColor other)
            {
                Name = other.Name;
                _theColor = other._theColor;
                // The delegate and BasedOn are shared with the source colour, not duplicated.
                ColorGetter = other.ColorGetter;
                BasedOn = other.BasedOn;
                Swatch = other.Swatch;
            }
            #endregion

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the swatch.
            /// </summary>
            /// <value>The swatch.</value>
            [Browsable(false), XmlIgnore]
            public ColorSwatch Swatch
            {
                get
                {
                    if (_theSwatch == null)
                        return null;
                    return _theSwatch.Target as ColorSwatch;
                }
                set
                {
                    // Assigning null stores a weak reference with no target, which reads back as
                    // null.
                    _theSwatch = new WeakReference(value);
                }
            }


            /// <summary>
            /// Gets or sets the color.
            /// No longer part of the serialized form due to too many problems with 
            /// <see cref="System.Drawing.ColorConverter"/> attribute that works in
            /// type definitions rather than in XML.
            /// </summary>
            /// <value>The color.</value>
            [TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter))]
            [Editor(typeof(UITypeEditorColor), typeof(UITypeEditor))]
            [XmlIgnore]
            public Color Color
            {
                get 
                {
                    // An explicit colour wins first, then ColorGetter, then the BasedOn property.
                    // BasedOn is read with a null component because DesignProperty.GetValue always
                    // uses its own bound Component. If none of these applies, Color.Empty is
                    // returned.
                    if (!_theColor.IsEmpty)
                        return _theColor;
                    if (ColorGetter != null)
                        return ColorGetter(this);
                    if (BasedOn != null)
                        return (Color)BasedOn.GetValue(null);
                    return _theColor;
                }
                set
                {
                    // Setting Color.Empty clears the explicit value and re-enables the fallbacks.
                    _theColor = value;
                    if (Swatch != null)
                        Swatch.FireChanged();
                }
            }

            /// <summary>
            /// Gets or sets the serialized color.
            /// </summary>
            /// <value>The serialized color.</value>
            [Browsable(false)]
            public ColorInfo SerializedColor
            {
                get
                {
                    // Only explicit colours are written out, so an empty or derived colour
                    // serializes as null.
                    if (_theColor.IsEmpty) return null;
                    return ColorInfo.FromColor(_theColor);
                }
                set
                {
                    // A null value keeps the current colour, yet the change event is still raised.
                    if (value != null) _theColor = value.ToColor();
                    if (Swatch != null)
                        Swatch.FireChanged();
                }
            }

            /// <summary>
            /// Gets or sets the property that this colour might be based on
            /// </summary>
            /// <value>The based on.</value>
            [XmlIgnore]
            public DesignProperty BasedOn { get; set; }
            /// <summary>
            /// Gets or sets the color getter.
            /// </summary>
            /// <value>The color getter.</value>
            [XmlIgnore]
            public GetColor ColorGetter { get; set; }
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Clones an instance
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone gets new NamedColor entries that point at the clone, while getter
            // delegates and BasedOn stay shared with this swatch.
            return new ColorSwatch(this);
        }
        #endregion

        #region Change event

        /// <summary>
        /// Occurs when [swatch changed].
        /// </summary>
        public event EventHandler SwatchChanged;

        /// <summary>
        /// Fires the changed event to report that the swatch has been altered
        /// </summary>
        public virtual void FireChanged()
        {
            // Skipped while notifications are suspended, and raised with a new EventArgs each
            // time.
            if (!IgnoreChanges && (SwatchChanged != null))
                SwatchChanged(this, new EventArgs());
        }

        #endregion

        #region Ignore Changes

        /// <summary>
        /// Gets a value indicating whether <see cref="SwatchChanged"/> is ignored.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        [Browsable(false)]
        public bool IgnoreChanges
        {
            get { return _suppressChangeNotifications > 0; }
        }
        /// <summary>
        /// Suspends firing of <see cref="SwatchChanged"/>.
        /// </summary>
        public void SuspendChangeNotifications()
        {
            // Calls nest, so two suspends need two resumes before events flow again.
            _suppressChangeNotifications++;
        }
        /// <summary>
        /// Resumes firing of <see cref="SwatchChanged"/>.
        /// </summary>
        public void ResumeChangeNotifications()
        {
            // Extra resumes are ignored, so the counter never goes negative.
            if (_suppressChangeNotifications > 0)
                _suppressChangeNotifications--;
        }

        #endregion

        #region IProvidePermutedDesignVariants Members

        /// <summary>
        /// Gets a collection of design variants.
        /// </summary>
        /// <value>The permuted design variants.</value>
        [XmlIgnore]
        [Browsable(false)]
        public DesignVariantCollection PermutedDesignVariants
        {
            get { throw new NotImplementedException(); }
        }
        #endregion

        #region ICanAdoptDesignVariant Members

        /// <summary>
        /// Adopts the variant specified
        /// </summary>
        /// <param name="variantToAdopt"></param>
        public void AdoptVariant(IDesignVariant variantToAdopt)
        {
            // Variants of any other type are ignored. A swatch variant's colours replace the
            // existing colours through CopyFrom.
            DesignVariant<ColorSwatch> swatchVariant = variantToAdopt as DesignVariant<ColorSwatch>;
            if (swatchVariant != null)
            {
                _colors.Clear();
                this.CopyFrom( swatchVariant.TypedDesignClone );
            }
        }
        #endregion

        #region IProvideDynamicProperties Members

        /// <summary>
        /// Gets a collection of dynamic properties
        /// </summary>
        /// <value>The dynamic properties.</value>
        [XmlIgnore]
        [Browsable(false)]
        public DesignPropertyCollection DynamicProperties
        {
            get
            {
                // A new collection is built on every read. Each colour contributes its Color
                // property under a display name equal to its colour name, and the property's
                // internal name combines the NamedColor's hash code with "Color".
                DesignPropertyCollection pdc = new DesignPropertyCollection();
                foreach (NamedColor n in Colors)
                    pdc.AddProperty(n, "Color", n.Name);
                return pdc;
            }
        }
        #endregion
    }
}
