/*
 * Holds a list of fragments (fields, constants, components) in an ExpandableFieldPart and writes
 * them out inside its own character style. The Content setter sets the part's Owner and hooks its
 * PartChanged event, so the part can find its designer and MIME type through this field's Part,
 * and its changes reach this field. The Add* methods build the content. They can reuse fragments
 * from an earlier collection, and each reused fragment is removed from that collection so it is
 * matched only once. A layout pass clears the separator registrations, registers fragments and
 * then calls ConfigureSmartSeparators. Compile, Render and ShowSmartTag each call EnsureLayout
 * before they use the content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.Data.Converters;
using Melmeto.Data.DOM.Rtf;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// A component made of other fragments (fields, constants, components) held in its Content.
    /// Subclasses lay the content out in OnLayout: a property change sets NeedsLayout and the
    /// layout runs before the field is next compiled, drawn or edited. With CustomLayout the
    /// user edits the content instead and no layout runs.
    /// </summary>
    [Serializable]
    public partial class ExpandableField : InsertableComponent, IFragmentEditor, IHaveFragments, IProvideContainedFragments, IHasPayload
    {
        /// <summary>
        /// Backing field of Content. The Content setter keeps the event subscription and Owner in
        /// step with it, while the copy constructor and Dispose read it directly.
        /// </summary>
        private ExpandableFieldPart _content;

        public ExpandableField()
        {
            // Every constructor gives the field a non-null content, because most members here read
            // Content without checking it for null.
            Content = new ExpandableFieldPart();
        }

        public ExpandableField(PartBase part) : base(part)
        {
            Content = new ExpandableFieldPart();
        }

        public ExpandableField(IInsertableObject insertableObject, PartBase part) : base(insertableObject, part)
        {
            Content = new ExpandableFieldPart();
        }

        public ExpandableField(ExpandableField other) : base(other)
        {
            // Cloning goes through ExpandableFieldPart's copy constructor, which clones each
            // fragment and re-parents it to the new part. Assigning through Content then
            // subscribes this field to the new part instead of sharing the other field's part.
            Content = other._content == null ? new ExpandableFieldPart() : (ExpandableFieldPart)other._content.Clone();
            TreatConstantsAsMarkup = other.TreatConstantsAsMarkup;
            // A pending layout is carried over, so a clone taken before a layout still runs that
            // layout before it is next used.
            NeedsLayout = other.NeedsLayout;
        }

        /// <summary>
        /// Copies the settings but not the content. NeedsLayout is forced to true so that the
        /// layout runs again on the copied settings.
        /// </summary>
        public void CopyFrom(ExpandableField other)
        {
            base.CopyFrom(other);
            if (other != null)
            {
                TreatConstantsAsMarkup = other.TreatConstantsAsMarkup;
                // Goes through the CustomLayout property, which only marks layout and fires a
                // change when the value actually differs.
                CustomLayout = other.CustomLayout;
                NeedsLayout = true;
            }
        }

        /// <summary>The fragments the field writes.</summary>
        [Browsable(false)]
        public virtual ExpandableFieldPart Content
        {
            get { return _content; }
            set
            {
                // Unhooks the old part first, so changes in a part that has been replaced no
                // longer reach OnFragmentChanged. A null value is accepted and still fires a
                // change.
                if (_content != null)
                    _content.PartChanged -= OnFragmentChanged;
                _content = value;
                if (_content != null)
                {
                    // Owner lets the part resolve Designer and MimeType through this field's Part
                    // when it has none of its own.
                    _content.Owner = this;
                    _content.PartChanged += OnFragmentChanged;
                }
                FireChanged();
            }
        }

        /// <summary>The style of the constant text in the content; pushed on the compiler's constant style while compiling.</summary>
        [Browsable(false)]
        public virtual FragmentStyle ConstantStyle { get; set; }

        /// <summary>The style of the fields in the content.</summary>
        [Browsable(false)]
        public virtual FragmentStyle FieldStyle { get; set; }

        /// <summary>True when the content holds no fragment.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool IsEmpty
        {
            // The only member here that tolerates a null Content; the others dereference it
            // directly.
            get { return Content == null || Content.Fragments.Count == 0; }
        }

        /// <summary>The content's fragments as they are stored.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public FragmentCollection<Fragment> SerializableFragments
        {
            get { return Content.Fragments; }
        }

        /// <summary>True when the user lays out the content; no automatic layout then runs.</summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public override bool CustomLayout
        {
            // The flag lives on the part, so it is copied along with the content when the part is
            // cloned.
            get { return Content.CustomLayout; }
            set
            {
                // Returns early when the value is unchanged, so no layout is scheduled and no
                // change event is fired.
                if (Content.CustomLayout == value)
                    return;
                Content.CustomLayout = value;
                NeedsLayout = true;
                FireChanged();
            }
        }

        protected override void OnSetContainer()
        {
            base.OnSetContainer();
            // A move into another container marks the layout as needed, so it runs again there
            // before the next compile, draw or edit.
            NeedsLayout = true;
        }

        #region Building the content

        /// <summary>A field found among the earlier fragments is kept (with its settings), else a new one is made.</summary>
        private IFragment FindOrCreateField(FragmentCollection<Fragment> previousFragments, TemplateField field)
        {
            // Matches on both Source and Name of the template field. For example, with earlier
            // fragments [A(src, "x"), B(src, "y")], AddField(prev, "src", "y") returns B, keeps
            // B's settings, and leaves [A] in prev.
            if (previousFragments != null)
            {
                foreach (Fragment fragment in previousFragments)
                {
                    IHaveTemplateField withField = fragment as IHaveTemplateField;
                    if (withField != null && withField.TemplateField != null
                        && withField.TemplateField.Source == field.Source && withField.TemplateField.Name == field.Name)
                    {
                        // The method returns right after Remove, so the enumeration never
                        // continues over the collection it has changed.
                        previousFragments.Remove(fragment);
                        return fragment;
                    }
                }
            }
            // Reached when previousFragments is null or holds no match. The new fragment is made
            // with Content as its part.
            return TemplateDesigner.CreateFragment(field, Content, false);
        }

        private IFragment AddToContent(IFragment fragment)
        {
            // Only Fragment instances are placed in the content. Any other IFragment is returned
            // to the caller but not added.
            Fragment added = fragment as Fragment;
            if (added != null)
                Content.AddFragment(added);
            return fragment;
        }

        /// <summary>Adds a field of the given source.</summary>
        public IFragment AddField(string source, string name)
        {
            return AddField(null, source, name);
        }

        public IFragment AddField(FragmentCollection<Fragment> previousFragments, string source, string name)
        {
            return AddToContent(FindOrCreateField(previousFragments, new TemplateField(source, name)));
        }

        /// <summary>Adds a field that is a property of the given imprint type.</summary>
        public IFragment AddField(Type imprintType, string propertyName)
        {
            return AddField(null, imprintType, propertyName);
        }

        public IFragment AddField(FragmentCollection<Fragment> previousFragments, Type imprintType, string propertyName)
        {
            // Looks the name up among the imprint type's public properties and throws
            // ArgumentException when none has that name.
            PropertyInfo property = imprintType.GetProperty(propertyName);
            if (property == null)
                throw new ArgumentException(string.Format("{0} has no property {1}", imprintType, propertyName));
            return AddToContent(FindOrCreateField(previousFragments, new TemplateField(property)));
        }

        /// <summary>Adds a component of the given type; one found among the earlier fragments is kept.</summary>
        public IFragment AddComponent(Type componentType)
        {
            return AddComponent(null, componentType);
        }

        public IFragment AddComponent(FragmentCollection<Fragment> previousFragments, Type componentType)
        {
            if (previousFragments != null)
            {
                foreach (Fragment fragment in previousFragments)
                {
                    // Requires an exact type match, so an instance of a subclass of componentType
                    // is not reused.
                    if (fragment.GetType() == componentType)
                    {
                        previousFragments.Remove(fragment);
                        return AddToContent(fragment);
                    }
                }
            }
            // The type needs a public parameterless constructor and must derive from
            // InsertableComponent, or this line throws. The component then makes its own fragment
            // with Content as its part.
            InsertableComponent component = (InsertableComponent)Activator.CreateInstance(componentType);
            return AddToContent(component.CreateFragment(Content));
        }

        /// <summary>Adds fixed text (text, or markup when TreatConstantsAsMarkup).</summary>
        public IFragment AddConstant(string text)
        {
            // A constant is never reused from earlier fragments; a new one is made on every call.
            return AddToContent(new ConstantFragment(text));
        }

        #endregion

        #region Smart separators

        /// <summary>
        /// Pairs each registered fragment with its separator text and that separator's style. The
        /// list is NonSerialized, so it only lives through layout passes, and it is created lazily
        /// on the first registration.
        /// </summary>
        [NonSerialized]
        private List<KeyValuePair<ICanHasSmartSeparator, KeyValuePair<string, FragmentStyle>>> _seperableFragments;

        /// <summary>Forgets the fragments registered for separators (a new layout pass starts).</summary>
        protected void ClearSeperableFragments()
        {
            _seperableFragments = new List<KeyValuePair<ICanHasSmartSeparator, KeyValuePair<string, FragmentStyle>>>();
        }

        /// <summary>Registers a fragment to be followed by the separator when a later one is present.</summary>
        protected void AddSeperableFragment(ICanHasSmartSeparator fragment, string separator, FragmentStyle style)
        {
            // Ignores null, so callers can pass the result of an "as" cast without checking it
            // first.
            if (fragment == null)
                return;
            if (_seperableFragments == null)
                ClearSeperableFragments();
            _seperableFragments.Add(new KeyValuePair<ICanHasSmartSeparator, KeyValuePair<string, FragmentStyle>>(
                fragment, new KeyValuePair<string, FragmentStyle>(separator, style)));
        }

        /// <summary>Takes back the last registration: that fragment gets no separator from this pass.</summary>
        protected void UndoLastSeperableFragment()
        {
            // Does nothing when nothing is registered.
            if (_seperableFragments != null && _seperableFragments.Count > 0)
                _seperableFragments.RemoveAt(_seperableFragments.Count - 1);
        }

        /// <summary>Gives each registered fragment but the last its separator; the last gets none.</summary>
        protected void ConfigureSmartSeparators()
        {
            if (_seperableFragments == null)
                return;
            // Example: A, B and C are registered with ", ", ", " and " and ". A and B each get ",
            // ", and C gets a null separator and style. The separator registered with the last
            // fragment is therefore never used.
            for (int i = 0; i < _seperableFragments.Count; i++)
            {
                ICanHasSmartSeparator fragment = _seperableFragments[i].Key;
                bool last = i == _seperableFragments.Count - 1;
                fragment.SmartSeparator = last ? null : _seperableFragments[i].Value.Key;
                fragment.SmartSeparatorStyle = last ? null : _seperableFragments[i].Value.Value;
            }
        }

        #endregion

        #region IProvideContainedFragments

        [XmlIgnore]
        [Browsable(false)]
        public List<Fragment> ContainedFragments
        {
            // Returns a copy, so a caller changing the list does not change the content.
            get { return new List<Fragment>(Content.Fragments); }
        }

        public virtual void AddFragment(Fragment fragmentToAdd)
        {
            // Content.AddFragment sets the fragment's Part and fires a part change.
            Content.AddFragment(fragmentToAdd);
        }

        public virtual void DeleteFragment(Fragment fragmentToDelete)
        {
            // Fires the part change explicitly after removing the fragment, so listeners hear
            // about the deletion.
            Content.Fragments.Remove(fragmentToDelete);
            Content.FirePartChanged();
        }

        #endregion

        #region IHasPayload

        /// <summary>Exports the files the content's fragments carry; true when any was exported.</summary>
        public bool ExportPayload(Melmeto.PolicyProcessingEngine.Export.IPayloadHandler payloadHandler)
        {
            // Asks every fragment and does not stop at the first export. The result is true when
            // at least one fragment exported something.
            bool exported = false;
            foreach (Fragment fragment in Content.Fragments)
            {
                IHasPayload withPayload = fragment as IHasPayload;
                if (withPayload != null && withPayload.ExportPayload(payloadHandler))
                    exported = true;
            }
            return exported;
        }

        public void ImportPayload(Melmeto.PolicyProcessingEngine.Export.IPayloadHandler payloadHandler)
        {
            foreach (Fragment fragment in Content.Fragments)
            {
                IHasPayload withPayload = fragment as IHasPayload;
                if (withPayload != null)
                    withPayload.ImportPayload(payloadHandler);
            }
        }

        #endregion

        /// <summary>Drops the content fragments the given part type does not support.</summary>
        public virtual void RemoveUnsupportedFragments(TemplateDesigner designer, PartType partType, List<Type> specifiedTypes)
        {
            designer.RemoveUnsupportedFragments(Content.Fragments, partType, specifiedTypes);
        }

        #region Compiling and drawing

        /// <summary>The content in the field's style: fields as they compile, constants as text in the constant style.</summary>
        public override void Compile(TemplateCompiler compiler)
        {
            // The layout must run first, so the compiled content reflects the current settings.
            // The pushes below are undone in reverse order in finally: ConstantStyle is popped
            // only when it was pushed, and CharacterStyle is popped last.
            EnsureLayout();
            compiler.CurrentStyle.PushStyle(CharacterStyle);
            if (ConstantStyle != null)
                compiler.ConstantStyle.PushStyle(ConstantStyle);
            try
            {
                foreach (Fragment fragment in Content.Fragments)
                {
                    ConstantFragment constant = fragment as ConstantFragment;
                    if (constant != null)
                    {
                        // For the constant alone, the compiler's constant style is pushed onto the
                        // current style and popped in finally. The push and pop still happen when
                        // the text is empty and nothing is written.
                        compiler.CurrentStyle.PushStyle(compiler.ConstantStyle);
                        try
                        {
                            if (!string.IsNullOrEmpty(constant.Text))
                                compiler.CompileStyledOutput(new System.CodeDom.CodePrimitiveExpression(constant.Text), constant.CharacterStyle, TreatConstantsAsMarkup);
                        }
                        finally
                        {
                            compiler.CurrentStyle.PopStyle();
                        }
                    }
                    else
                    {
                        // Non-constant fragments compile themselves inside the field's character
                        // style.
                        fragment.Compile(compiler);
                    }
                }
            }
            finally
            {
                // Undoes the pushes in reverse order, and also when compiling throws.
                if (ConstantStyle != null)
                    compiler.ConstantStyle.PopStyle();
                compiler.CurrentStyle.PopStyle();
            }
        }

        public override void Render(IMelmetoTextWriter writer)
        {
            // Constants are written as plain text unless TreatConstantsAsMarkup is set, in which
            // case they render themselves. All output is bracketed by the character style's Render
            // and Unrender.
            EnsureLayout();
            CharacterStyle.Render(writer);
            foreach (Fragment fragment in Content.Fragments)
            {
                ConstantFragment constant = fragment as ConstantFragment;
                if (constant != null && !TreatConstantsAsMarkup)
                    writer.Write(constant.Text);
                else
                    fragment.Render(writer);
            }
            CharacterStyle.Unrender(writer);
        }

        public override void UpdateDom(RtfDocument doc)
        {
            // Updates the base, then the character style, then each fragment in content order.
            base.UpdateDom(doc);
            CharacterStyle.UpdateDom(doc);
            foreach (Fragment fragment in Content.Fragments)
                fragment.UpdateDom(doc);
        }

        public override void PostXmlSerialize()
        {
            base.PostXmlSerialize();
            // Owner is not serialized, so after XML deserialization it is restored here. Each
            // fragment is re-parented to Content before its own PostXmlSerialize runs.
            Content.Owner = this;
            foreach (Fragment fragment in Content.Fragments)
            {
                fragment.Part = Content;
                fragment.PostXmlSerialize();
            }
        }

        #endregion

        #region IFragmentEditor

        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool HasSmartTag
        {
            get { return false; }
        }

        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool ShowSmartTagOnNew
        {
            get { return false; }
        }

        /// <summary>Opens the editor of the content.</summary>
        public virtual DialogResult ShowSmartTag()
        {
            EnsureLayout();
            // Edits the Content property through EditProperty and maps true to OK and false to
            // Cancel. The property is looked up by the string "Content", so renaming it breaks
            // this line.
            return EditProperty(this, typeof(ExpandableField).GetProperty("Content")) ? DialogResult.OK : DialogResult.Cancel;
        }

        public virtual DialogResult ShowSmartTag(int top, int left)
        {
            // The position is ignored; it opens the same editor as the overload without arguments.
            return ShowSmartTag();
        }

        #endregion

        public override object Clone()
        {
            // Cloning uses the copy constructor, so the content fragments are cloned deeply.
            return new ExpandableField(this);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes each content fragment only on an explicit dispose. The part itself is not
            // disposed here.
            if (disposing && _content != null)
            {
                foreach (Fragment fragment in _content.Fragments)
                    fragment.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The content of an expandable field: a list of fragments that stands as a part of its own,
    /// so the fragments in it report their changes (and find their designer) through the field.
    /// </summary>
    [Serializable]
    public partial class ExpandableFieldPart : PartBase
    {
        /// <summary>
        /// Never null: it is initialised here, and the Fragments setter turns null into an empty
        /// collection.
        /// </summary>
        private FragmentCollection<Fragment> _fragments = new FragmentCollection<Fragment>();
        /// <summary>
        /// Neither serialized nor written to XML, so the Content setter and PostXmlSerialize must
        /// set it again after loading.
        /// </summary>
        [NonSerialized]
        private ExpandableField _owner;

        public ExpandableFieldPart() { }

        public ExpandableFieldPart(ExpandableFieldPart other) : base(other)
        {
            // Each clone is added through AddFragment, which re-parents it to this part and fires
            // one change per fragment.
            CustomLayout = other.CustomLayout;
            foreach (Fragment fragment in other._fragments)
                AddFragment((Fragment)fragment.Clone());
        }

        /// <summary>The field this content belongs to.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public ExpandableField Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public FragmentCollection<Fragment> Fragments
        {
            get { return _fragments; }
            set
            {
                // A null value becomes an empty collection. Every fragment is re-parented, but no
                // change event is fired.
                _fragments = value ?? new FragmentCollection<Fragment>();
                foreach (Fragment fragment in _fragments)
                    fragment.Part = this;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public FragmentCollection<Fragment> SerializableFragments
        {
            get { return Fragments; }
        }

        public bool CustomLayout { get; set; }

        /// <summary>The designer of the part the owning field is in.</summary>
        [XmlIgnore]
        [Browsable(false)]
        public override TemplateDesigner Designer
        {
            get
            {
                // Uses the part's own designer first, then the designer of the owning field's
                // part. Returns null when there is no owner or the owner has no part.
                if (base.Designer != null)
                    return base.Designer;
                return _owner != null && _owner.Part != null ? _owner.Part.Designer : null;
            }
            set { base.Designer = value; }
        }

        public void AddFragment(Fragment fragment)
        {
            // The fragment is re-parented before it is added, so it reports its changes to this
            // part.
            fragment.Part = this;
            _fragments.Add(fragment);
            FirePartChanged();
        }

        /// <summary>Empties the content.</summary>
        public void Clear()
        {
            // Fires a single change after removing everything.
            _fragments.Clear();
            FirePartChanged();
        }

        /// <summary>The constant text of the content.</summary>
        [XmlIgnore]
        public override string Markup
        {
            get
            {
                // Only constant fragments contribute. For example, [constant "Dear ", field Name,
                // constant ","] gives "Dear ,".
                StringBuilder markup = new StringBuilder();
                foreach (Fragment fragment in _fragments)
                {
                    if (fragment.IsConstant)
                        markup.Append(fragment.Text);
                }
                return markup.ToString();
            }
            set
            {
                _fragments.Clear();
                // Clear on the collection fires nothing; AddFragment then fires once. Setting "x"
                // leaves exactly one constant "x", and any fields in the content are dropped.
                AddFragment(new ConstantFragment(value));
            }
        }

        /// <summary>The MIME type of the part the owning field is in.</summary>
        public override string MimeType
        {
            // Falls back to "text/plain" when there is no owner or the owner has no part.
            get { return _owner != null && _owner.Part != null ? _owner.Part.MimeType : "text/plain"; }
        }

        internal override void Compile(TemplateCompiler compiler)
        {
            // Compiles each fragment with no style push, unlike ExpandableField.Compile.
            foreach (Fragment fragment in _fragments)
                fragment.Compile(compiler);
        }

        public override IFragment FindFragmentOfType(Type typeOfFragment)
        {
            return FindFragmentOfType(_fragments, typeOfFragment);
        }

        /// <summary>
        /// Any fragment change is re-raised as a change of this part, which the owning field hears
        /// through PartChanged.
        /// </summary>
        public override void OnFragmentChanged(IFragment fragment)
        {
            FirePartChanged();
        }

        public override object Clone()
        {
            return new ExpandableFieldPart(this);
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            // Joins the Text of every fragment, including non-constants, whereas Markup takes only
            // the constants.
            foreach (Fragment fragment in _fragments)
                text.Append(fragment.Text);
            return text.ToString();
        }
    }
}
