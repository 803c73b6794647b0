/*
 * Gathers the settings common to table formats: width, height, borders, padding, alignment,
 * background colour and free CSS text, and joins them into one inline style. Each nested format is
 * subscribed, so its changes re-raise this object's FormatChanged. Replacing a part moves the
 * subscription to the new instance. The constructor fills every part so HtmlStyle and HasEffect
 * can read them without null checks, and a copy clones each part.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.UI.TypeEditors;
using System.Text;

namespace Melmeto.Data.Templates
{
    [Serializable]
    public abstract class SharedFormat : FormatBase
    {
        public SharedFormat()
        {
            Width = new SizedFormat();
            Height = new SizedFormat();
            Border = new Borders();
            Padding = new Paddings();
            Alignment = new Align();
            BackgroundColorInfo = new ColorInfo();
        }

        public SharedFormat(SharedFormat other)
            : base(other)
        {
            // The nested formats are new instances built by their Clone, so the copy subscribes
            // only to its own parts. Custom is a string and is simply assigned.
            Width = other.Width.Clone() as SizedFormat;
            Height = other.Height.Clone() as SizedFormat;
            Border = other.Border.Clone() as Borders;
            Padding = other.Padding.Clone() as Paddings;
            Alignment = other.Alignment.Clone() as Align;
            BackgroundColorInfo = other.BackgroundColorInfo.Clone() as ColorInfo;
            Custom = other.Custom;
        }

        SizedFormat _width;
        public SizedFormat Width
        {
            get { return _width; }
            // Fires on every assignment, even when the same instance is set again, because no
            // comparison is made.
            set
            {
                if (_width != null)
                    _width.FormatChanged -= new EventHandler(OnChanged);
                _width = value;
                if (_width != null)
                    _width.FormatChanged += new EventHandler(OnChanged);
                FireChanged();
            }
        }

        SizedFormat _height;
        public SizedFormat Height
        {
            get { return _height; }
            set
            {
                if (_height != null)
                    _height.FormatChanged -= new EventHandler(OnChanged);
                _height = value;
                if (_height != null)
                    _height.FormatChanged += new EventHandler(OnChanged);
                FireChanged();
            }
        }

        Borders _border;
        public Borders Border
        {
            get { return _border; }
            set
            {
                if (_border != null)
                    _border.FormatChanged -= new EventHandler(OnChanged);
                _border = value;
                if (_border != null)
                {
                    // Borders takes its CSS property names from AttributeRoot, so this assignment
                    // is what makes its output read "border: ..." or "border-left: ...".
                    _border.AttributeRoot = "border";
                    _border.FormatChanged += new EventHandler(OnChanged);
                }
                FireChanged();
            }
        }

        Paddings _padding;
        public Paddings Padding
        {
            get { return _padding; }
            set
            {
                if (_padding != null)
                    _padding.FormatChanged -= new EventHandler(OnChanged);
                _padding = value;
                if (_padding != null)
                {
                    // Plays the same role for padding, giving "padding: ..." or "padding-left:
                    // ...".
                    _padding.AttributeRoot = "padding";
                    _padding.FormatChanged += new EventHandler(OnChanged);
                }
                FireChanged();
            }
        }

        Align _alignment;
        public Align Alignment
        {
            get { return _alignment; }
            set
            {
                if (_alignment != null)
                    _alignment.FormatChanged -= new EventHandler(OnChanged);
                _alignment = value;
                if (_alignment != null)
                    _alignment.FormatChanged += new EventHandler(OnChanged);
                FireChanged();
            }
        }

        ColorInfo _backgroundColor;
        [Browsable(false)]
        public ColorInfo BackgroundColorInfo
        {
            get { return _backgroundColor; }
            set
            {
                // Unlike the nested formats, the ColorInfo is not subscribed to. Only replacing
                // the whole object raises FormatChanged.
                if (_backgroundColor != value)
                {
                    _backgroundColor = value;
                    FireChanged();
                }
            }
        }

        [DefaultValue(null)]
        [Category("Appearance")]
        [TypeConverter(typeof(WebColorConverter))]
        [Editor(typeof(UITypeEditorColor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DisplayName("Background Color")]
        [XmlIgnore]
        public System.Drawing.Color BackgroundColor
        {
            get { return BackgroundColorInfo.ToColor(); }
            // A designer-facing view of BackgroundColorInfo that is not written to XML. Setting it
            // stores a new ColorInfo.
            set { BackgroundColorInfo = ColorInfo.FromColor(value); }
        }

        string _custom;
        [Description("Any extra user supplied HTML inline CSS style")]
        public string Custom
        {
            // Appended to the style as written, with no separator added, so any semicolons must be
            // part of the text.
            get { return _custom; }
            set
            {
                if (_custom != value)
                {
                    _custom = value;
                    FireChanged();
                }
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override string HtmlStyle
        {
            get
            {
                // The order is width, height, border, padding, background, alignment, custom. For
                // example, width at 100 percent and padding at 5px give "width: 100%; padding:
                // 5px; ". An empty background ColorInfo adds nothing.
                StringBuilder style = new StringBuilder();
                if (Width.HasEffect)
                    style.AppendFormat("width: {0}; ", Width.HtmlStyle);
                if (Height.HasEffect)
                    style.AppendFormat("height: {0}; ", Height.HtmlStyle);
                style.Append(Border.HtmlStyle);
                style.Append(Padding.HtmlStyle);
                if (!BackgroundColorInfo.IsEmpty)
                    style.AppendFormat("background-color: {0}; ", BackgroundColorInfo.Color);
                if (Alignment.HasEffect)
                    style.Append(Alignment.HtmlStyle);
                if (!string.IsNullOrEmpty(Custom))
                    style.Append(Custom);
                return style.ToString();
            }
        }

        public override bool HasEffect
        {
            // True when a width, height, border, padding or alignment is set, the background is not
            // empty, or custom text is present.
            get { return Width.HasEffect || Height.HasEffect || Border.HasEffect || Padding.HasEffect || Alignment.HasEffect || !BackgroundColorInfo.IsEmpty || !string.IsNullOrEmpty(Custom); }
        }

        public virtual DesignPropertyCollection DynamicProperties
        {
            get
            {
                // Builds a new collection on each read, holding this object's Width and Height
                // properties. The property is virtual, so subclasses can return a different set.
                DesignPropertyCollection dynamicProperties = new DesignPropertyCollection();

                dynamicProperties.AddProperty(this, "Width");
                dynamicProperties.AddProperty(this, "Height");

                return dynamicProperties;
            }
        }
    }
}
