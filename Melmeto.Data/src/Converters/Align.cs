/*
 * Holds a horizontal and a vertical alignment that are set independently and are NotSet by
 * default. It turns them into CSS text, ASP.NET WebControls alignment values or a readable
 * description. The setters call FireChanged only when the value actually changes. Merge fills axes
 * that are still NotSet from a parent. PushStyle saves a copy on a private stack before merging so
 * PopStyle can restore it, which means pushes and pops must be paired. The string constructor
 * accepts space-separated names for either axis in any order.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Melmeto.Common;

namespace Melmeto.Data.Converters
{
    [Serializable]
    [TypeConverter(typeof(GenericTypeConverter<Align>))]
    public class Align : FormatBase, ICloneable, IEquatable<Align>
    {
        /// <summary>
        /// HtmlStyle writes these lower-case member names straight into CSS, so renaming a member
        /// changes the emitted style text; justify is hidden from browsing but still maps in
        /// HtmlHorizontal.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<HorizontalAlignment>))]
        public enum HorizontalAlignment
        {
            [LocalizedDescription(typeof(HorizontalAlignment), "HorizontalAlignment_NotSet_Description")]
            NotSet = 0,
            [LocalizedDescription(typeof(HorizontalAlignment), "HorizontalAlignment_left_Description")]
            left,
            [LocalizedDescription(typeof(HorizontalAlignment), "HorizontalAlignment_center_Description")]
            center,
            [LocalizedDescription(typeof(HorizontalAlignment), "HorizontalAlignment_right_Description")]
            right,
            [Browsable(false)]
            [LocalizedDescription(typeof(HorizontalAlignment), "HorizontalAlignment_justify_Description")]
            justify
        }

        /// <summary>
        /// Member names are likewise emitted as vertical-align values; NotSet being 0 makes a
        /// default-initialised field read as unset.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<VerticalAlignment>))]
        public enum VerticalAlignment
        {
            [LocalizedDescription(typeof(VerticalAlignment), "VerticalAlignment_NotSet_Description")]
            NotSet = 0,
            [LocalizedDescription(typeof(VerticalAlignment), "VerticalAlignment_top_Description")]
            top, 
            [LocalizedDescription(typeof(VerticalAlignment), "VerticalAlignment_middle_Description")]
            middle,
            [LocalizedDescription(typeof(VerticalAlignment), "VerticalAlignment_bottom_Description")]
            bottom
        }

        HorizontalAlignment _horizontal;
        VerticalAlignment _vertical;
        /// <summary>
        /// Created on first push; each entry is a snapshot of both axes taken before a PushStyle
        /// merge.
        /// </summary>
        private Stack<Align> _theStack;

        public Align()
        {
            _horizontal = HorizontalAlignment.NotSet;
            _vertical = VerticalAlignment.NotSet;
        }

        /// <summary>
        /// Copies both axes and hands other to the base; the style stack is not copied, so a copy
        /// starts with no saved states.
        /// </summary>
        public Align(Align other)
            : base(other)
        {
            _horizontal = other._horizontal;
            _vertical = other._vertical;
        }

        /// <summary>
        /// Each word is tried first as a horizontal name, then as a vertical one, and unrecognised
        /// words are ignored; for "top center", "top" fails the horizontal parse and sets Vertical,
        /// and "center" sets Horizontal. A later word for the same axis overwrites an earlier one,
        /// and values go through the setters, so FireChanged runs.
        /// </summary>
        public Align(string align)
        {
            var parts = align.Split(' ');
            for (int i = 0; i < parts.Length; i++)
            {
                HorizontalAlignment hAlign;
                if (EnumConverter<HorizontalAlignment>.TryParse(parts[i], out hAlign))
                {
                    Horizontal = hAlign;
                    continue;
                }
                VerticalAlignment vAlign;
                if (EnumConverter<VerticalAlignment>.TryParse(parts[i], out vAlign))
                {
                    Vertical = vAlign;
                    continue;
                }
            }
        }

        private void InitStack()
        {
            if (_theStack == null)
            {
                _theStack = new Stack<Align>();
            }
        }

        /// <summary>
        /// Saves a copy of the current state, fills unset axes from theStyle and returns this for
        /// chaining; the copy is pushed even when theStyle has no effect, so every PushStyle still
        /// has a state for its PopStyle.
        /// </summary>
        public Align PushStyle(Align theStyle)
        {
            if (_theStack == null)
            {
                _theStack = new Stack<Align>();
            }
            _theStack.Push(new Align(this));
            Merge(theStyle);
            return this;
        }

        /// <summary>
        /// Restores the last saved state by setting both axes back from the copy, so a change is
        /// reported. It does nothing when the stack is empty.
        /// </summary>
        public void PopStyle()
        {
            if (_theStack != null && _theStack.Count > 0)
            {
                Align oldStyle = _theStack.Pop();
                Horizontal = oldStyle.Horizontal;
                Vertical = oldStyle.Vertical;
            }
        }

        /// <summary>
        /// Writes the fields directly, so unlike the property setters it raises no change
        /// notification.
        /// </summary>
        public void Reset()
        {
            _horizontal = HorizontalAlignment.NotSet;
            _vertical = VerticalAlignment.NotSet;
        }

        /// <summary>
        /// Only axes still NotSet take the parent's value, so values already set here win; e.g.
        /// this (NotSet, top) merged with parent (right, bottom) becomes (right, top). Both
        /// assignments run while change notifications are suspended.
        /// </summary>
        public void Merge(Align parent)
        {
            // A parent with both axes NotSet would change nothing, so the suspend and resume pair
            // is skipped entirely.
            if (!parent.HasEffect)
                return;
            SuspendChangeNotifications();
            if (Horizontal == HorizontalAlignment.NotSet)
            {
                Horizontal = parent.Horizontal;
            }
            if (Vertical == VerticalAlignment.NotSet)
            {
                Vertical = parent.Vertical;
            }
            ResumeChangeNotifications();
        }
        

        [LocalizedDisplayName(typeof(Align), "Align_Horizontal_DisplayName")]
        [DefaultValue(HorizontalAlignment.NotSet)]
        public HorizontalAlignment Horizontal
        {
            get { return _horizontal; }
            set
            {
                // Assigning the value already held raises no change event.
                if (_horizontal != value)
                {
                    _horizontal = value;
                    FireChanged();
                }
            }
        }

        [LocalizedDisplayName(typeof(Align), "Align_Vertical_DisplayName")]
        [DefaultValue(VerticalAlignment.NotSet)]
        public VerticalAlignment Vertical
        {
            get { return _vertical; }
            set
            {
                if (_vertical != value)
                {
                    _vertical = value;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Derived from Horizontal, so XmlIgnore and Browsable(false) keep it out of XML
        /// serialization and the property grid.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public HorizontalAlign HtmlHorizontal
        {
            get
            {
                switch (Horizontal)
                {
                    case HorizontalAlignment.NotSet: return HorizontalAlign.NotSet;
                    case HorizontalAlignment.left: return HorizontalAlign.Left;
                    case HorizontalAlignment.center: return HorizontalAlign.Center;
                    case HorizontalAlignment.right: return HorizontalAlign.Right;
                    case HorizontalAlignment.justify: return HorizontalAlign.Justify;
                    // Reached only for a value outside the declared members, such as an integer
                    // cast to the enum.
                    default:
                        throw new NotImplementedException(String.Format("Unhandled horizontal alignment {0}", Horizontal.ToString()));
                }
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public VerticalAlign HtmlVertical
        {
            get
            {
                switch (Vertical)
                {
                    case VerticalAlignment.NotSet: return VerticalAlign.NotSet;
                    case VerticalAlignment.top: return VerticalAlign.Top;
                    case VerticalAlignment.middle: return VerticalAlign.Middle;
                    case VerticalAlignment.bottom: return VerticalAlign.Bottom;
                    default:
                        throw new NotImplementedException(String.Format("Unhandled vertical alignment {0}", Vertical.ToString()));

                }
            }
        }

        #region ICloneable Members

        public override object Clone()
        {
            return new Align(this);
        }

        #endregion

        /// <summary>
        /// Builds CSS declarations with a trailing space, e.g. "text-align: center; vertical-align:
        /// top; ", or an empty string when neither axis is set.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override string HtmlStyle
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (Horizontal != HorizontalAlignment.NotSet)
                {
                    sb.AppendFormat("text-align: {0}; ", Horizontal);
                }
                if (Vertical != VerticalAlignment.NotSet)
                {
                    sb.AppendFormat("vertical-align: {0}; ", Vertical);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// True when either axis is set; Merge relies on this to skip parents that carry nothing.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override bool HasEffect
        {
            get
            {
                return (Vertical != VerticalAlignment.NotSet) ||
                    (Horizontal != HorizontalAlignment.NotSet);
            }
        }

        /// <summary>
        /// Puts the localized description of the vertical value first, then the horizontal one,
        /// separated by a single space only when both are present.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (Vertical != VerticalAlignment.NotSet)
            {
                sb.Append(EnumConverter<VerticalAlignment>.Description(Vertical));
            }
            if (Horizontal != HorizontalAlignment.NotSet)
            {
                if (sb.Length > 0)
                    sb.Append(" ");
                sb.Append(EnumConverter<HorizontalAlignment>.Description(Horizontal));
            }
            return sb.ToString();
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as Align);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region IEquatable

        /// <summary>
        /// Compares both axes and then defers to the base comparison; a null argument, including a
        /// non-Align object passed through Equals(object), gives false.
        /// </summary>
        public bool Equals(Align other)
        {
            if (other == null)
                return false;
            if (Vertical != other.Vertical)
                return false;
            if (Horizontal != other.Horizontal)
                return false;
            return base.Equals(other);
        }

        #endregion

    }
}
