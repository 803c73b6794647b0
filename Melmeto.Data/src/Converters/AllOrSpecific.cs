/*
 * Holds one format of type T either as a single value shared by all four sides or as separate
 * left, top, right and bottom values, and writes it as CSS declarations named after AttributeRoot.
 * The object is in shared mode exactly when the All field is non-null. Setting All to a value
 * clears the four sides, setting any side to a value clears All, and the Same property switches
 * between the two modes by moving or cloning values. The FormatChanged event of each held value is
 * routed to OnChanged, so edits inside a held value reach this object's listeners through
 * FireChanged. The string constructor, ToString and HtmlStyle all use the same left, top, right,
 * bottom order.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using Melmeto.Common;

namespace Melmeto.Data.Converters
{
    /// <summary>
    /// T needs a public parameterless constructor, which the side getters use to create missing
    /// sides. The string constructor also needs T to have a public constructor taking one string,
    /// which Activator looks up at run time.
    /// </summary>
    [Serializable]
    public abstract class AllOrSpecific<T> : FormatBase, ICloneable, IProvideDynamicProperties, IEquatable<AllOrSpecific<T>> where T : FormatBase, IEquatable<T>, new()
    {
        /// <summary>
        /// Non-null only in shared mode; Same reports its presence.
        /// </summary>
        private T _all;

        /// <summary>
        /// The side fields are null in shared mode. In per-side mode the getters create them on
        /// first read.
        /// </summary>
        private T _bottom;

        private T _left;

        private T _right;

        private T _top;

        /// <summary>
        /// A new instance starts in shared mode with a default T.
        /// </summary>
        public AllOrSpecific()
        {
            All = new T();
        }

        /// <summary>
        /// Copies values by cloning and keeps the source's mode. In per-side mode, reading the
        /// source's sides may create default sides on the source. The setters hook the clones to
        /// this object's OnChanged.
        /// </summary>
        public AllOrSpecific(AllOrSpecific<T> other)
            : base(other)
        {
            AttributeRoot = other.AttributeRoot;

            if (other.Same)
            {
                All = other.All.Clone() as T;
            }
            else
            {
                Left = other.Left.Clone() as T;
                Top = other.Top.Clone() as T;
                Right = other.Right.Clone() as T;
                Bottom = other.Bottom.Clone() as T;
            }
        }

        /// <summary>
        /// Takes either one value for all sides or four comma-separated values in left, top, right,
        /// bottom order. For example, "1px" gives shared mode, and "1px,,2px," sets only Left and
        /// Right. Parts go to T's string constructor exactly as split, without trimming. An empty
        /// part leaves that side unset, so it later reads back as a default T. Two, three or more
        /// than four parts throw ArgumentException. An empty input string gives one empty part and
        /// takes the single-value branch.
        /// </summary>
        public AllOrSpecific(string oneOrAll)
        {
            string[] parts = oneOrAll.Split(',');

            if (parts.Length == 1)
            {
                All = (T)Activator.CreateInstance(typeof(T), parts[0]);
            }
            else if (parts.Length == 4)
            {
                if (!string.IsNullOrEmpty(parts[0]))
                {
                    Left = (T)Activator.CreateInstance(typeof(T), parts[0]);
                }

                if (!string.IsNullOrEmpty(parts[1]))
                {
                    Top = (T)Activator.CreateInstance(typeof(T), parts[1]);
                }

                if (!string.IsNullOrEmpty(parts[2]))
                {
                    Right = (T)Activator.CreateInstance(typeof(T), parts[2]);
                }

                if (!string.IsNullOrEmpty(parts[3]))
                {
                    Bottom = (T)Activator.CreateInstance(typeof(T), parts[3]);
                }
            }
            else
            {
                throw new ArgumentException("Must supply one string or 4 strings, separated by ','");
            }
        }

        /// <summary>
        /// Each subclass returns a copy of its own type, as Borders and Paddings do through their
        /// copy constructors.
        /// </summary>
        public abstract override object Clone();

        [XmlIgnore]
        [Browsable(false)]
        public override bool HasEffect
        {
            // In per-side mode, reading the sides creates any that are missing. The result is then
            // true if at least one side has an effect.
            get
            {
                if (Same)
                {
                    return All.HasEffect;
                }

                return (Left.HasEffect || Top.HasEffect || Right.HasEffect || Bottom.HasEffect);
            }
        }

        #region Designer Only Properties

        [XmlIgnore]
        [Browsable(false)]
        public override string HtmlStyle
        {
            get
            {
                // Emits one declaration per value that has an effect, each ending in "; ". For
                // example, with AttributeRoot "padding" and only Left and Top in effect, the
                // output is "padding-left: <Left.HtmlStyle>; padding-top: <Top.HtmlStyle>; ". The
                // result is empty when no value has an effect.
                StringBuilder htmlStyle = new StringBuilder();

                if (Same)
                {
                    if (All.HasEffect)
                    {
                        htmlStyle.AppendFormat("{0}: {1}; ", AttributeRoot, All.HtmlStyle);
                    }
                }
                else
                {
                    if (Left.HasEffect)
                    {
                        htmlStyle.AppendFormat("{0}-left: {1}; ", AttributeRoot, Left.HtmlStyle);
                    }

                    if (Top.HasEffect)
                    {
                        htmlStyle.AppendFormat("{0}-top: {1}; ", AttributeRoot, Top.HtmlStyle);
                    }

                    if (Right.HasEffect)
                    {
                        htmlStyle.AppendFormat("{0}-right: {1}; ", AttributeRoot, Right.HtmlStyle);
                    }

                    if (Bottom.HasEffect)
                    {
                        htmlStyle.AppendFormat("{0}-bottom: {1}; ", AttributeRoot, Bottom.HtmlStyle);
                    }
                }

                return htmlStyle.ToString();
            }
        }

        /// <summary>
        /// RefreshProperties.All makes a property grid re-read every property. Assigning All
        /// changes the mode, and with it the list that DynamicProperties returns.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedDisplayName(typeof(AllOrSpecific<>), "AllOrSpecific_All_Name")]
        [LocalizedDescription(typeof(AllOrSpecific<>), "AllOrSpecific_All_Description")]
        public T All
        {
            get
            {
                return _all;
            }
            set
            {
                // Unhooks the old value so that a replaced value no longer raises changes on this
                // object.
                if (_all != null)
                {
                    _all.FormatChanged -= OnChanged;
                }

                _all = value;

                // Only a non-null value enters shared mode. Each side is nulled, and each of those
                // assignments fires, and then one more change fires. Assigning null fires nothing
                // here, so a side setter that clears All raises only its own change.
                if (_all != null)
                {
                    _all.FormatChanged += OnChanged;
                    // When the Same setter has just moved Left into All, both fields point at one
                    // object that carries two OnChanged subscriptions. Nulling Left removes one of
                    // them and leaves the other.
                    Left = null;
                    Right = null;
                    Top = null;
                    Bottom = null;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// The CSS property name that HtmlStyle prefixes. Only the copy constructor sets it, so it
        /// stays null until an owner assigns it, as BlockFormat does with "padding" for its
        /// padding.
        /// </summary>
        [Browsable(false)]
        public string AttributeRoot { get; set; }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedDisplayName(typeof(AllOrSpecific<>), "AllOrSpecific_Bottom_Name")]
        [LocalizedDescription(typeof(AllOrSpecific<>), "AllOrSpecific_Bottom_Description")]
        public T Bottom
        {
            get
            {
                // Creates and hooks a default side on first read in per-side mode, and returns
                // null in shared mode. Left, Right and Top behave the same way.
                if (_bottom == null && !Same)
                {
                    _bottom = new T();
                    _bottom.FormatChanged += OnChanged;
                }

                return _bottom;
            }
            set
            {
                if (_bottom != null)
                {
                    _bottom.FormatChanged -= OnChanged;
                }

                _bottom = value;

                // A non-null side leaves shared mode by clearing All. FireChanged runs on every
                // assignment, including null.
                if (_bottom != null)
                {
                    _bottom.FormatChanged += OnChanged;
                    All = null;
                }

                FireChanged();
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedDisplayName(typeof(AllOrSpecific<>), "AllOrSpecific_Left_Name")]
        [LocalizedDescription(typeof(AllOrSpecific<>), "AllOrSpecific_Left_Description")]
        public T Left
        {
            get
            {
                if (_left == null && !Same)
                {
                    _left = new T();
                    _left.FormatChanged += OnChanged;
                }

                return _left;
            }
            set
            {
                if (_left != null)
                {
                    _left.FormatChanged -= OnChanged;
                }

                _left = value;

                if (_left != null)
                {
                    _left.FormatChanged += OnChanged;
                    All = null;
                }

                FireChanged();
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedDisplayName(typeof(AllOrSpecific<>), "AllOrSpecific_Right_Name")]
        [LocalizedDescription(typeof(AllOrSpecific<>), "AllOrSpecific_Right_Description")]
        public T Right
        {
            get
            {
                if (_right == null && !Same)
                {
                    _right = new T();
                    _right.FormatChanged += OnChanged;
                }

                return _right;
            }
            set
            {
                if (_right != null)
                {
                    _right.FormatChanged -= OnChanged;
                }

                _right = value;

                if (_right != null)
                {
                    _right.FormatChanged += OnChanged;
                    All = null;
                }

                FireChanged();
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedDisplayName(typeof(AllOrSpecific<>), "AllOrSpecific_Same_DisplayName")]
        [LocalizedDescription(typeof(AllOrSpecific<>), "AllOrSpecific_Same_Description")]
        [TypeConverter("Melmeto.Data.Templates.BoolTypeConverter, Melmeto.Data.Templates, Culture=neutral, PublicKeyToken=1123eb20e0421193")]
        public bool Same
        {
            get
            {
                // Derived from _all, so there is no separate mode flag to keep in step.
                return _all != null;
            }
            set
            {
                // Switching to shared mode keeps the Left value as All and discards the other
                // three sides. If Left was never read, its getter creates a default first.
                // Suspending notifications silences the intermediate clears, and a single change
                // fires afterwards.
                if (value)
                {
                    if (_all == null)
                    {
                        SuspendChangeNotifications();
                        All = Left;
                        Bottom = null;
                        Top = null;
                        Right = null;
                        Left = null;
                        // Resume only decrements a counter. If the caller had already suspended
                        // notifications, the FireChanged that follows is still suppressed.
                        ResumeChangeNotifications();
                        FireChanged();
                    }
                }
                else if (_all != null)
                {
                    // Switching to per-side mode clones All into Left, and the Left setter clears
                    // All. Left is then cloned into each other side, so all four start equal but
                    // independent; for example, an All of 1px becomes four separate 1px sides.
                    SuspendChangeNotifications();
                    Left = All.Clone() as T;
                    Right = Left.Clone() as T;
                    Top = Left.Clone() as T;
                    Bottom = Left.Clone() as T;
                    All = null;
                    ResumeChangeNotifications();
                    FireChanged();
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedDisplayName(typeof(AllOrSpecific<>), "AllOrSpecific_Top_Name")]
        [LocalizedDescription(typeof(AllOrSpecific<>), "AllOrSpecific_Top_Description")]
        public T Top
        {
            get
            {
                if (_top == null && !Same)
                {
                    _top = new T();
                    _top.FormatChanged += OnChanged;
                }

                return _top;
            }
            set
            {
                if (_top != null)
                {
                    _top.FormatChanged -= OnChanged;
                }

                _top = value;

                if (_top != null)
                {
                    _top.FormatChanged += OnChanged;
                    All = null;
                }

                FireChanged();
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
            // Anything that is not an AllOrSpecific<T> becomes null, and the typed overload
            // returns false for null.
            return Equals(obj as AllOrSpecific<T>);
        }

      //
      // Summary:
      //     Serves as a hash function for a particular type.
      //
      // Returns:
      //     A hash code for the current System.Object.
      public override int GetHashCode()
        {
            // Equals compares by value, so the hash is taken only from state that equal instances
            // always share: objects in different modes are never equal.
            return Same.GetHashCode();
        }

      //
      // Summary:
      //     Returns a System.String that represents the current System.Object.
      //
      // Returns:
      //     A System.String that represents the current System.Object.
      public override string ToString()
        {
            // Shared mode prints the single value alone, which the string constructor reads back
            // as one part.
            if (Same)
            {
                return All.ToString();
            }

            // Per-side mode prints four parts separated by ", " in left, top, right, bottom order.
            string allString = string.Format(
                "{0}, {1}, {2}, {3}",
                Left == null ? string.Empty : Left.ToString(),
                Top == null ? string.Empty : Top.ToString(),
                Right == null ? string.Empty : Right.ToString(),
                Bottom == null ? string.Empty : Bottom.ToString());

            // When every side prints as empty, the bare separators collapse to an empty string.
            if (allString.Equals(", , , "))
            {
                return string.Empty;
            }

            return allString;
        }

        #region IEquatable<AllOrSpecific<T>> Members

        public bool Equals(AllOrSpecific<T> other)
        {
            if (other == null)
            {
                return false;
            }

            // Values in different modes are never equal, even when all four sides match the shared
            // value.
            if (Same != other.Same)
            {
                return false;
            }

            if (Same)
            {
                if (!All.Equals(other.All))
                {
                    return false;
                }
            }
            else
            {
                // Reading the sides of either object can create default sides on it.
                if (!Left.Equals(other.Left))
                {
                    return false;
                }

                if (!Right.Equals(other.Right))
                {
                    return false;
                }

                if (!Top.Equals(other.Top))
                {
                    return false;
                }

                if (!Bottom.Equals(other.Bottom))
                {
                    return false;
                }
            }

            // base.Equals resolves to ChangeBase.Equals(object), which returns true, so the result
            // rests on the comparisons above.
            return base.Equals(other);
        }

        #endregion

        #region IProvideDynamicProperties Members

        [Browsable(false)]
        public DesignPropertyCollection DynamicProperties
        {
            get
            {
                // Builds the designer's property list. Same is always first; shared mode then adds
                // All through AddObject, and per-side mode adds the four side properties in left,
                // top, right, bottom order.
                DesignPropertyCollection result = new DesignPropertyCollection();
                result.AddProperty(this, "Same");

                if (Same)
                {
                    result.AddObject(All, true);
                }
                else
                {
                    result.AddProperty(this, "Left");
                    result.AddProperty(this, "Top");
                    result.AddProperty(this, "Right");
                    result.AddProperty(this, "Bottom");
                }

                return result;
            }
        }

        #endregion
    }
}
