/*
 * Holds either one shared format of type T for all four sides or separate left, top, right and
 * bottom formats, and renders them as CSS properties named from AttributeRoot. The two modes
 * exclude each other: setting All clears the sides, setting any side clears All, and Same reports
 * which mode is in force. Every held format is subscribed through OnChanged, so its changes bubble
 * up as this object's FormatChanged. In side mode, a side that is null when read is created on
 * demand, so side reads never return null there.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Text;

namespace Melmeto.Data.Templates
{
	public abstract class AllOrSpecific<T> : FormatBase, ICloneable where T : FormatBase, new()
	{
		T _all;

        public abstract override object Clone();

        public AllOrSpecific()
        {
            All = new T();
        }

        /// <summary>
        /// Only the mode the source is in gets copied. In side mode, reading the source's sides
        /// creates any missing one on the source first.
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
        /// One part sets All. Four parts set the sides, and empty parts are left to the on-demand
        /// default. T needs a public constructor taking one string, which Activator.CreateInstance
        /// calls. For example, "1px,,2px," sets Left to 1px and Right to 2px.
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
                    Left = (T)Activator.CreateInstance(typeof(T), parts[0]);
                if (!string.IsNullOrEmpty(parts[1]))
                    Top = (T)Activator.CreateInstance(typeof(T), parts[1]);
                if (!string.IsNullOrEmpty(parts[2]))
                    Right = (T)Activator.CreateInstance(typeof(T), parts[2]);
                if (!string.IsNullOrEmpty(parts[3]))
                    Bottom = (T)Activator.CreateInstance(typeof(T), parts[3]);
            }
            else
                throw new ArgumentException("Must supply one string or 4 strings, separated by ','");
        }

        [RefreshProperties(RefreshProperties.All)]
        public bool Same
        {
            get { return _all != null; }
            set
            {
                if (value)
                {
                    // Joining keeps the left side as the shared format, creating it if missing,
                    // and drops the others. Notifications are suspended so that the several setter
                    // steps raise a single FormatChanged at the end.
                    if (!Same)
                    {
                        SuspendChangeNotifications();
                        // For a moment the same object is subscribed twice, once as Left and once
                        // as All. Clearing Left on the next line removes one of those
                        // subscriptions, leaving All with exactly one.
                        All = Left;
                        Left = Top = Right = Bottom = null;
                        ResumeChangeNotifications();
                        FireChanged();
                    }
                }
                else
                {
                    if (Same)
                    {
                        SuspendChangeNotifications();
                        // Splitting gives each side its own clone of the shared format. Setting
                        // Left already clears All through its setter.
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
        }

        public T All
        {
            get { return _all; }
            set
            {
                // The old instance is unsubscribed before it is replaced, so a discarded format no
                // longer raises this object's event.
                if (_all != null)
                    _all.FormatChanged -= new EventHandler(OnChanged);
                _all = value;
                if (_all != null)
                {
                    _all.FormatChanged += new EventHandler(OnChanged);
                    Left = Right = Top = Bottom = null;
                }
            }
        }

        T _left;
        public T Left
        {
            get
            {
                // A default is created only outside shared mode, so the sides stay null while All
                // is in use.
                if (_left == null && !Same)
                    Left = new T();
                return _left;
            }
            set
            {
                if (_left != null)
                    _left.FormatChanged -= new EventHandler(OnChanged);
                _left = value;
                if (_left != null)
                {
                    _left.FormatChanged += new EventHandler(OnChanged);
                    // A non-null side ends shared mode. Setting null leaves All untouched, which
                    // lets the All setter clear the sides without recursion.
                    All = null;
                }
            }
        }

        T _top;
        public T Top
        {
            get
            {
                if (_top == null && !Same)
                    Top = new T();
                return _top;
            }
            set
            {
                if (_top != null)
                    _top.FormatChanged -= new EventHandler(OnChanged);
                _top = value;
                if (_top != null)
                {
                    _top.FormatChanged += new EventHandler(OnChanged);
                    All = null;
                }
            }
        }

        T _right;
        public T Right
        {
            get
            {
                if (_right == null && !Same)
                    Right = new T();
                return _right;
            }
            set
            {
                if (_right != null)
                    _right.FormatChanged -= new EventHandler(OnChanged);
                _right = value;
                if (_right != null)
                {
                    _right.FormatChanged += new EventHandler(OnChanged);
                    All = null;
                }
            }
        }

        T _bottom;
        public T Bottom
        {
            get
            {
                if (_bottom == null && !Same)
                    Bottom = new T();
                return _bottom;
            }
            set
            {
                if (_bottom != null)
                    _bottom.FormatChanged -= new EventHandler(OnChanged);
                _bottom = value;
                if (_bottom != null)
                {
                    _bottom.FormatChanged += new EventHandler(OnChanged);
                    All = null;
                }
            }
        }

        /// <summary>
        /// The owner sets this to the CSS property name, such as "padding", and HtmlStyle prefixes
        /// every entry with it.
        /// </summary>
        [Browsable(false)]
        public string AttributeRoot { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public override string HtmlStyle
        {
            get
            {
                StringBuilder style = new StringBuilder();
                // With root "padding" and All at 5px the result is "padding: 5px; ". In side mode
                // with only Left at 5px it is "padding-left: 5px; ". Sides without effect are
                // skipped.
                if (Same)
                {
                    if (All.HasEffect)
                        style.AppendFormat("{0}: {1}; ", AttributeRoot, All.HtmlStyle);
                }
                else
                {
                    if (Left.HasEffect)
                        style.AppendFormat("{0}-left: {1}; ", AttributeRoot, Left.HtmlStyle);
                    if (Top.HasEffect)
                        style.AppendFormat("{0}-top: {1}; ", AttributeRoot, Top.HtmlStyle);
                    if (Right.HasEffect)
                        style.AppendFormat("{0}-right: {1}; ", AttributeRoot, Right.HtmlStyle);
                    if (Bottom.HasEffect)
                        style.AppendFormat("{0}-bottom: {1}; ", AttributeRoot, Bottom.HtmlStyle);
                }
                return style.ToString();
            }
        }

        [XmlIgnore]
        [Browsable(false)]
		public override bool HasEffect
        {
            get
            {
                if (Same)
                    return All.HasEffect;

                return Left.HasEffect || Top.HasEffect || Right.HasEffect || Bottom.HasEffect;
            }
        }

        public override string ToString()
        {
            if (Same)
                return All.ToString();
            else
                return string.Format("{0}, {1}, {2}, {3}",
                    Left != null ? Left.ToString() : string.Empty,
                    Top != null ? Top.ToString() : string.Empty,
                    Right != null ? Right.ToString() : string.Empty,
                    Bottom != null ? Bottom.ToString() : string.Empty
                    );
        }
	}
}
