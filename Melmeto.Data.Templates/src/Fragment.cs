using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using Melmeto.Data.Converters;
using Melmeto.Data.DOM.Rtf;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// A piece of a template part: compiles itself into the template's Render methods and draws
    /// itself in the designer. Each fragment has an id that stays the same through serialization
    /// (the RTF editor keys its fields by it) and reports its changes to its part.
    /// </summary>
    [Serializable]
    public abstract partial class Fragment : IFragment, ICloneable, IDisposable, IComparable, IHandlePostXmlSerialize
    {
        private string _id = Guid.NewGuid().ToString();
        [NonSerialized]
        private PartBase _part;
        [NonSerialized]
        private IInsertableObject _insertableObject;
        [NonSerialized]
        private object _cloneOf;
        [NonSerialized]
        private object _owner;
        [NonSerialized]
        private object _container;
        private int _suspendCount;
        private bool _changedWhileSuspended;

        /// <summary>Raised whenever a property of the fragment changes.</summary>
        public event EventHandler FragmentChanged;

        protected Fragment() { }

        protected Fragment(PartBase part)
        {
            _part = part;
        }

        /// <summary>The copy is placed in the same part and gets an id of its own.</summary>
        protected Fragment(Fragment other)
        {
            if (other != null)
            {
                _part = other._part;
                _insertableObject = other._insertableObject;
                _cloneOf = other;
            }
        }

        [Browsable(false)]
        [XmlAttribute("Id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>The part this fragment belongs to.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual PartBase Part
        {
            get { return _part; }
            set
            {
                _part = value;
                OnSetContainer();
            }
        }

        /// <summary>Called once the fragment has been put into a part.</summary>
        protected virtual void OnSetContainer()
        {
        }

        [XmlIgnore]
        [Browsable(false)]
        public virtual bool IsConstant
        {
            get { return false; }
        }

        /// <summary>The fragment's text (a constant's markup); fragments without text of their own ignore a new one.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual string Text
        {
            get { return ToString(); }
            set { }
        }

        /// <summary>The object whose style this fragment inherits (a layout, a cell, a wrapper).</summary>
        [XmlIgnore]
        [Browsable(false)]
        public object Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>The fragment or block that holds this one.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public object Container
        {
            get { return _container; }
            set { _container = value; }
        }

        /// <summary>The nearest container (going outwards through the containers' containers) of type T, or null.</summary>
        public T FindContainerOfType<T>() where T : class
        {
            object container = _container;
            while (container != null)
            {
                T found = container as T;
                if (found != null)
                    return found;
                Fragment fragment = container as Fragment;
                container = fragment == null ? null : fragment.Container;
            }
            return null;
        }

        /// <summary>The fragment this one was copied from (the designer matches copies to their original).</summary>
        [XmlIgnore]
        [Browsable(false)]
        public object CloneOf
        {
            get { return _cloneOf; }
            set { _cloneOf = value; }
        }

        /// <summary>The field or component this fragment was inserted as (a component is its own).</summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual IInsertableObject InsertableObject
        {
            get { return _insertableObject ?? this as IInsertableObject; }
            set { _insertableObject = value; }
        }

        /// <summary>Adds the statements that write this fragment to the generated Render method.</summary>
        public virtual void Compile(TemplateCompiler compiler)
        {
            // A fragment that only renders itself (RenderFinal) is written by that at run time.
            if (GetType().GetMethod("RenderFinal", new Type[] { typeof(IMelmetoTextWriter), typeof(RenderedImprint) }).DeclaringType != typeof(Fragment))
            {
                compiler.CompileRenderedFragment(this);
                return;
            }
            compiler.Comment(string.Format("{0} writes nothing when compiled", GetType().Name));
        }

        /// <summary>Writes the fragment as the designer shows it.</summary>
        public virtual void Render(IMelmetoTextWriter writer)
        {
        }

        /// <summary>Lets a fragment put its fonts and colours into the document's tables.</summary>
        public virtual void UpdateDom(RtfDocument doc)
        {
        }

        /// <summary>Lets a fragment mend itself after it was read back from XML.</summary>
        public virtual void PostXmlSerialize()
        {
        }

        #region Changes

        /// <summary>Reports a change to the listeners and to the part (and so to its designer).</summary>
        public virtual void FireChanged()
        {
            if (_suspendCount > 0)
            {
                _changedWhileSuspended = true;
                return;
            }
            EventHandler handler = FragmentChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
            if (_part != null)
                _part.OnFragmentChanged(this);
        }

        /// <summary>Suspensions nest; changes made meanwhile are reported once at the last resume.</summary>
        public void SuspendChangeNotifications()
        {
            _suspendCount++;
        }

        public void ResumeChangeNotifications()
        {
            if (_suspendCount > 0)
                _suspendCount--;
            if (_suspendCount == 0 && _changedWhileSuspended)
            {
                _changedWhileSuspended = false;
                FireChanged();
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public bool IgnoreChanges
        {
            get { return _suspendCount > 0; }
        }

        /// <summary>Handler for the change events of contained fragments and formats.</summary>
        protected void OnFragmentChanged(object sender, EventArgs e)
        {
            FireChanged();
        }

        /// <summary>Handler for the change events of the styles a fragment holds.</summary>
        protected void OnStyleChanged(object sender, EventArgs e)
        {
            FireChanged();
        }

        #endregion

        #region Copying

        /// <summary>Copies the settings of another fragment of the same kind into this one.</summary>
        protected virtual void InternalCopyFrom(object other)
        {
        }

        public void CopyFrom(object other)
        {
            InternalCopyFrom(other);
        }

        /// <summary>What every fragment shares: nothing but the part (the id stays this fragment's own).</summary>
        public void CopyFrom(Fragment other)
        {
            if (other != null && _part == null)
                _part = other._part;
        }

        public abstract object Clone();

        #endregion

        public virtual int CompareTo(object obj)
        {
            Fragment other = obj as Fragment;
            if (other == null)
                return -1;
            return string.CompareOrdinal(Id, other.Id);
        }

        #region Editing

        /// <summary>
        /// Opens the property's UITypeEditor on the fragment (as the property grid would) and
        /// sets the edited value. True when the value was changed.
        /// </summary>
        public static bool EditProperty(object component, PropertyInfo property)
        {
            if (component == null || property == null)
                return false;
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(component)[property.Name];
            if (descriptor == null)
                return false;
            UITypeEditor editor = descriptor.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
            if (editor == null)
                return false;
            EditorService service = new EditorService(component, descriptor);
            object oldValue = descriptor.GetValue(component);
            object newValue = editor.EditValue(service, service, oldValue);
            if (service.Cancelled)
                return false;
            if (!descriptor.IsReadOnly && !ReferenceEquals(oldValue, newValue))
                descriptor.SetValue(component, newValue);
            return true;
        }

        /// <summary>The services a UITypeEditor asks for when opened outside a property grid.</summary>
        private sealed class EditorService : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            private readonly object _component;
            private readonly PropertyDescriptor _descriptor;

            public EditorService(object component, PropertyDescriptor descriptor)
            {
                _component = component;
                _descriptor = descriptor;
            }

            public bool Cancelled { get; private set; }

            public IContainer Container
            {
                get { return null; }
            }

            public object Instance
            {
                get { return _component; }
            }

            public PropertyDescriptor PropertyDescriptor
            {
                get { return _descriptor; }
            }

            public bool OnComponentChanging()
            {
                return true;
            }

            public void OnComponentChanged()
            {
            }

            public object GetService(Type serviceType)
            {
                if (serviceType == typeof(IWindowsFormsEditorService) || serviceType == typeof(ITypeDescriptorContext))
                    return this;
                return null;
            }

            public void CloseDropDown()
            {
            }

            /// <summary>A drop-down editor is shown in a small borderless window until it closes it.</summary>
            public void DropDownControl(Control control)
            {
                using (Form form = new Form())
                {
                    form.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                    form.StartPosition = FormStartPosition.CenterScreen;
                    form.ClientSize = control.Size;
                    control.Dock = DockStyle.Fill;
                    form.Controls.Add(control);
                    form.ShowDialog();
                    form.Controls.Remove(control);
                }
            }

            public DialogResult ShowDialog(Form dialog)
            {
                DialogResult result = dialog.ShowDialog();
                Cancelled = result == DialogResult.Cancel;
                return result;
            }
        }

        #endregion

        /// <summary>
        /// The fragment of type T in the container's contained fragments whose template field has
        /// the given source and name.
        /// </summary>
        public static T FindFragmentWithTemplateField<T>(IProvideContainedFragments container, string source, string name) where T : class
        {
            if (container == null || container.ContainedFragments == null)
                return null;
            foreach (Fragment fragment in container.ContainedFragments)
            {
                IHaveTemplateField withField = fragment as IHaveTemplateField;
                if (withField == null || withField.TemplateField == null)
                    continue;
                if (withField.TemplateField.Source == source && withField.TemplateField.Name == name && fragment is T)
                    return fragment as T;
            }
            return null;
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }

    /// <summary>
    /// A fragment that can stand in a part's fragment list: it carries a character style and can
    /// show itself as a token in the editors.
    /// </summary>
    [Serializable]
    public abstract class ReplaceableFragment : Fragment, ICanHasSmartSeparator
    {
        private FragmentStyle _characterStyle;
        private bool _needsLayout = true;

        protected ReplaceableFragment() { }

        protected ReplaceableFragment(PartBase part) : base(part) { }

        protected ReplaceableFragment(ReplaceableFragment other) : base(other)
        {
            if (other != null && other._characterStyle != null)
                CharacterStyle = (FragmentStyle)other._characterStyle.Clone();
        }

        /// <summary>The font and colours of the fragment's text.</summary>
        [Category("Appearance")]
        [DisplayName("Font")]
        [Description("Control the font and appearance of the field")]
        public virtual FragmentStyle CharacterStyle
        {
            get
            {
                if (_characterStyle == null)
                {
                    _characterStyle = new FragmentStyle();
                    _characterStyle.StyleChanged += OnStyleChanged;
                }
                return _characterStyle;
            }
            set
            {
                if (_characterStyle != null)
                    _characterStyle.StyleChanged -= OnStyleChanged;
                _characterStyle = value;
                if (_characterStyle != null)
                    _characterStyle.StyleChanged += OnStyleChanged;
                FireChanged();
            }
        }

        /// <summary>Text written after the fragment when it has content (set by the field laying it out).</summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public string SmartSeparator { get; set; }

        [Browsable(false)]
        public FragmentStyle SmartSeparatorStyle { get; set; }

        [Browsable(false)]
        [DefaultValue(false)]
        public bool NoReset { get; set; }

        /// <summary>Set when a property the fragment's layout depends on changed.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool NeedsLayout
        {
            get { return _needsLayout; }
            set { _needsLayout = value; }
        }

        /// <summary>Builds the fragment's content from its settings (fragments made of others).</summary>
        protected virtual void OnLayout()
        {
        }

        /// <summary>Runs the layout when it is due.</summary>
        public void EnsureLayout()
        {
            if (!_needsLayout)
                return;
            _needsLayout = false;
            OnLayout();
        }

        /// <summary>False for fragments whose text takes no character style.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual bool IsStyleable
        {
            get { return true; }
        }

        /// <summary>True when the fragment's constant text is markup and written as it is.</summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool TreatConstantsAsMarkup { get; set; }

        /// <summary>The properties the designer shows for this fragment.</summary>
        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual DesignPropertyCollection DynamicProperties
        {
            get { return DesignPropertyCollection.AllProperties(this, true); }
        }

        /// <summary>The name the fragment shows under in the editors.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public virtual string EditorDisplayName
        {
            get
            {
                IInsertableObject insertable = InsertableObject;
                return insertable != null && !string.IsNullOrEmpty(insertable.DisplayName) ? insertable.DisplayName : GetType().Name;
            }
        }

        /// <summary>Writes the token the text editors show for this fragment: its name in braces.</summary>
        public virtual void RenderDisplayNameForEditor(IMelmetoTextWriter writer)
        {
            writer.Write("{" + EditorDisplayName + "}");
        }

        public void CopyFrom(ReplaceableFragment other)
        {
            base.CopyFrom(other);
            if (other != null)
            {
                if (other._characterStyle != null)
                    CharacterStyle = (FragmentStyle)other._characterStyle.Clone();
                TreatConstantsAsMarkup = other.TreatConstantsAsMarkup;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _characterStyle != null)
                _characterStyle.StyleChanged -= OnStyleChanged;
            base.Dispose(disposing);
        }
    }

    /// <summary>Fixed text (markup of the part's format) written as it is.</summary>
    [Serializable]
    public partial class ConstantFragment : ReplaceableFragment
    {
        private string _text;

        public ConstantFragment() { }

        public ConstantFragment(string text)
        {
            _text = text;
        }

        public ConstantFragment(string text, PartBase part) : base(part)
        {
            _text = text;
        }

        public ConstantFragment(ConstantFragment other) : base(other)
        {
            _text = other._text;
        }

        [XmlText]
        public override string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                FireChanged();
            }
        }

        /// <summary>Text in the given style, escaped by the writer.</summary>
        public static void RenderTextWithStyle(IMelmetoTextWriter writer, FragmentStyle style, string text)
        {
            RenderTextWithConstantStyle(writer, style, text, false);
        }

        /// <summary>Constant text in the given style: escaped by the writer, or written as it is when it is markup.</summary>
        public static void RenderTextWithConstantStyle(IMelmetoTextWriter writer, FragmentStyle style, string text, bool treatAsMarkup)
        {
            if (string.IsNullOrEmpty(text))
                return;
            if (style != null)
                style.Render(writer);
            if (treatAsMarkup)
                writer.BaseWriter.Write(text);
            else
                writer.Write(text);
            if (style != null)
                style.Unrender(writer);
        }

        public override bool IsConstant
        {
            get { return true; }
        }

        public override void Compile(TemplateCompiler compiler)
        {
            compiler.CompileBaseWriterConstant(_text);
        }

        public override void Render(IMelmetoTextWriter writer)
        {
            if (!string.IsNullOrEmpty(_text))
                writer.BaseWriter.Write(_text);
        }

        public override object Clone()
        {
            return new ConstantFragment(this);
        }

        public override string ToString()
        {
            return _text;
        }
    }

    /// <summary>
    /// A list of fragments, found by index or by fragment id.
    /// </summary>
    [Serializable]
    public class FragmentCollection<T> : List<T>, ICloneable where T : Fragment
    {
        /// <summary>Raised when fragments are added or removed through the collection's own methods.</summary>
        [field: NonSerialized]
        public event EventHandler CollectionChanged;

        public FragmentCollection() { }

        public FragmentCollection(IEnumerable<T> fragments) : base(fragments) { }

        /// <summary>An empty list for the fragments of the given part.</summary>
        public FragmentCollection(PartBase part)
        {
            _part = part;
        }

        [NonSerialized]
        private PartBase _part;

        /// <summary>The part the fragments belong to; setting it moves every fragment into it.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public PartBase Part
        {
            get { return _part; }
            set
            {
                _part = value;
                foreach (T fragment in this)
                {
                    if (fragment != null)
                        fragment.Part = value;
                }
            }
        }

        private void OnCollectionChanged()
        {
            EventHandler handler = CollectionChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public new void Add(T fragment)
        {
            base.Add(fragment);
            OnCollectionChanged();
        }

        public new void AddRange(IEnumerable<T> fragments)
        {
            base.AddRange(fragments);
            OnCollectionChanged();
        }

        public new void Insert(int index, T fragment)
        {
            base.Insert(index, fragment);
            OnCollectionChanged();
        }

        public new bool Remove(T fragment)
        {
            bool removed = base.Remove(fragment);
            if (removed)
                OnCollectionChanged();
            return removed;
        }

        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            OnCollectionChanged();
        }

        public new void Clear()
        {
            base.Clear();
            OnCollectionChanged();
        }

        /// <summary>The fragment with the given id, or null.</summary>
        public T this[string id]
        {
            get
            {
                foreach (T fragment in this)
                {
                    if (fragment != null && fragment.Id == id)
                        return fragment;
                }
                return null;
            }
        }

        /// <summary>A new list holding the same fragments.</summary>
        public FragmentCollection<T> Duplicate()
        {
            return new FragmentCollection<T>(this);
        }

        /// <summary>A new list holding a clone of each fragment.</summary>
        public object Clone()
        {
            FragmentCollection<T> clone = new FragmentCollection<T>();
            foreach (T fragment in this)
                clone.Add(fragment == null ? null : (T)fragment.Clone());
            return clone;
        }
    }

    /// <summary>The fragment a designer reports as changed.</summary>
    public class FragmentChangedEventArgs : EventArgs
    {
        public FragmentChangedEventArgs(IFragment fragment)
        {
            Fragment = fragment;
        }

        public IFragment Fragment { get; private set; }
    }
}
