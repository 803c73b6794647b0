using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// A fragment the designer offers in its palette: it describes itself (name, category, icon,
    /// sort keys) and creates the fragment put into a part when the user inserts it.
    /// </summary>
    [Serializable]
    public abstract class InsertableComponent : ReplaceableFragment, IInsertableObject
    {
        private string _displayName;

        protected InsertableComponent() { }

        /// <summary>
        /// XML form of a prefix, suffix or label, whose leading, trailing or only whitespace must
        /// survive the round trip (the XML reader drops whitespace-only text): the form the
        /// components' Prefix/Suffix serialization uses, "=?B?" + Base64 of the UTF-16 bytes + "?=".
        /// An empty or null text is stored as an empty string.
        /// </summary>
        public static string GetFix(string text)
        {
            return !string.IsNullOrEmpty(text)
                ? string.Format("=?B?{0}?=", Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(text)))
                : string.Empty;
        }

        /// <summary>The text back from its XML form; a value without the markers is taken as plain text.</summary>
        public static string SetFix(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return string.Empty;
            if (xml.StartsWith("=?B?", StringComparison.Ordinal) && xml.EndsWith("?=", StringComparison.Ordinal))
                return System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(xml.Substring(4, xml.Length - 6)));
            return xml;
        }

        protected InsertableComponent(PartBase part) : base(part) { }

        /// <summary>A new fragment inserted in the given part from the palette's object.</summary>
        protected InsertableComponent(IInsertableObject insertableObject, PartBase part) : base(part)
        {
            InsertableComponent component = insertableObject as InsertableComponent;
            if (component != null)
                _displayName = component._displayName;
        }

        protected InsertableComponent(InsertableComponent other) : base(other)
        {
            if (other != null)
                _displayName = other._displayName;
        }

        public void CopyFrom(InsertableComponent other)
        {
            base.CopyFrom(other);
            if (other != null)
                DisplayName = other.DisplayName;
        }

        #region IInsertableObject

        /// <summary>The name the fragment shows under in the designer.</summary>
        [Category("Design")]
        [DisplayName("Name")]
        [Description("The name of the field as shown in the editor")]
        public virtual string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                FireChanged();
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual string Category
        {
            get { return string.Empty; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual string CategorySort
        {
            get { return Category; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual string Description
        {
            get { return string.Empty; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual Icon Icon
        {
            get { return null; }
        }

        /// <summary>Components are keyed by their type.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual string Key
        {
            get { return ComponentType.FullName; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual string Sort
        {
            get { return DisplayName; }
        }

        /// <summary>Palette order: category sort, category, sort key, then name.</summary>
        public int CompareTo(IInsertableObject other)
        {
            if (other == null)
                return -1;
            int result = string.Compare(CategorySort, other.CategorySort, StringComparison.CurrentCulture);
            if (result == 0)
                result = string.Compare(Category, other.Category, StringComparison.CurrentCulture);
            if (result == 0)
                result = string.Compare(Sort, other.Sort, StringComparison.CurrentCulture);
            if (result == 0)
                result = string.Compare(DisplayName, other.DisplayName, StringComparison.CurrentCulture);
            return result;
        }

        #endregion

        /// <summary>True when the user lays the component out by hand (no automatic layout).</summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool CustomLayout { get; set; }

        /// <summary>The type of fragment this component inserts.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual Type ComponentType
        {
            get { return GetType(); }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override IInsertableObject InsertableObject
        {
            get { return base.InsertableObject ?? this; }
            set { base.InsertableObject = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override string EditorDisplayName
        {
            get { return string.IsNullOrEmpty(DisplayName) ? GetType().Name : DisplayName; }
        }

        /// <summary>The fragment inserted into a part: a new component of this kind placed in the part.</summary>
        public virtual IFragment CreateFragment(PartBase part)
        {
            InsertableComponent fragment = (InsertableComponent)Clone();
            fragment.Part = part;
            return fragment;
        }

        /// <summary>In the designer a component shows as its name in braces unless it draws itself.</summary>
        public override void Render(Melmeto.Data.Converters.IMelmetoTextWriter writer)
        {
            RenderDisplayNameForEditor(writer);
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
