using System;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.Converters.Resources;

namespace Melmeto.Data.Converters
{
    /// <summary>
    /// A SharedFormat with padding. Padding always has AttributeRoot "padding" so its CSS names
    /// come out right.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BlockFormat : SharedFormat, ICloneable, IEquatable<BlockFormat>, IProvideDynamicProperties
    {
        private Paddings _padding;

        public BlockFormat()
        {
            Padding = new Paddings();
        }

        public BlockFormat(BlockFormat other)
            : base(other)
        {
            // The padding is cloned so that editing the copy does not affect the original.
            Padding = other.Padding.Clone() as Paddings;
        }

        public override object Clone()
        {
            return new BlockFormat(this);
        }

        #region Designer Only Properties

        [Browsable(false)]
        [LocalizedCategory(typeof(BlockFormat), "BlockFormat_Padding_Category")]
        public Paddings Padding
        {
            get
            {
                return _padding;
            }
            set
            {
                if (_padding != null)
                {
                    _padding.FormatChanged -= OnChanged;
                }

                _padding = value;

                if (_padding != null)
                {
                    // AttributeRoot is set in the setter, not by callers, so any assigned or
                    // deserialized Paddings gets the prefix.
                    _padding.AttributeRoot = "padding";
                    _padding.FormatChanged += OnChanged;
                }

                FireChanged();
                // Tells the property grid to rebuild, because a new Paddings object can change
                // which properties are shown.
                TypeDescriptor.Refresh(this);
            }
        }

      // Summary:
        //     Gets the cascaded style sheets attributes that describe this object.
        //
        // Returns:
        //     The System.String that describes the cascading stylesheets attributes of this
        //     object; or System.String.Empty if no such information is available.
        [XmlIgnore]
        [Browsable(false)]
        public override string HtmlStyle
        {
            get
            {
                // Padding CSS is appended after the inherited style. It is empty when no side has
                // an effect.
                StringBuilder result = new StringBuilder(base.HtmlStyle);

                if (Padding.HasEffect)
                {
                    result.Append(Padding.HtmlStyle);
                }

                return result.ToString();
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override bool HasEffect
        {
            get
            {
                if (Padding.HasEffect)
                {
                    return true;
                }

                return base.HasEffect;
            }
        }
        #endregion
      //
      // Summary:
      //     Determines whether the specified object is equal to the current object.
      //
      // Parameters:
      //   obj:
      //     Object to compare with the current object.
      //
      // Returns:
      //     true if the specified object is equal to the current object; otherwise, false.
      public override bool Equals(object obj)
        {
            return Equals(obj as BlockFormat);
        }

      //
      // Summary:
      //     Serves as a hash function for a particular type.
      //
      // Returns:
      //     A hash code for the current System.Object.
      public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region IEquatable<BlockFormat> Members

        public bool Equals(BlockFormat other)
        {
            if (other == null)
            {
                return false;
            }

            // The cast picks the AllOrSpecific<SizedFormat> overload of Equals, which compares by
            // value.
            if (!Padding.Equals((AllOrSpecific<SizedFormat>)other.Padding))
            {
                return false;
            }

            return base.Equals(other);
        }

        #endregion

        #region IProvideDynamicProperties Members

        public override DesignPropertyCollection DynamicProperties
        {
            get
            {
                DesignPropertyCollection result = base.DynamicProperties;
                // Padding is shown as one nested group in the Layout category, rather than as
                // loose properties.
                DesignPropertyCollection inner = new DesignPropertyCollection(Localize.BlockFormat_DynamicProperties_Padding);
                inner.AddRange(Padding.DynamicProperties);
                result.Add(
                    new DesignProperty(this, inner)
                    {
                        SetCategory = Localize.BlockFormat_DynamicProperties_Layout,
                        SetTypeConverter = new IndirectPropertyTypeConverter(this, DesignPropertyCollection.NamedProperty(this, "Padding")),
                        SetDescription = Localize.BlockFormat_DynamicProperties_Space_between_the_border_and_the_content
                    });
                return result;
            }
        }

        #endregion
    }
}
