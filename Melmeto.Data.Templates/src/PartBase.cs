using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates
{
    /// <summary>One format of a template (HTML, RTF or plain text); compiles into the Render methods.</summary>
    [Serializable]
    public abstract partial class PartBase : ICloneable, IComparable, IDisposable
    {
        [NonSerialized]
        private TemplateDesigner _designer;

        public event EventHandler PartChanged;

        protected PartBase() { }

        protected PartBase(PartBase other)
        {
            if (other != null)
                _designer = other._designer;
        }

        public abstract string Markup { get; set; }

        public abstract string MimeType { get; }

        /// <summary>The designer editing the template this part belongs to (null outside the designer).</summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual TemplateDesigner Designer
        {
            get { return _designer; }
            set { _designer = value; }
        }

        /// <summary>Set when a fragment of the part changed since the part was last saved.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool Dirty { get; set; }

        internal abstract void Compile(TemplateCompiler compiler);

        public void FirePartChanged()
        {
            PartChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A fragment of this part changed: the part is dirty and its designer reports the fragment.</summary>
        public virtual void OnFragmentChanged(IFragment fragment)
        {
            Dirty = true;
            if (Designer != null)
                Designer.OnFragmentChanged(fragment);
            FirePartChanged();
        }

        /// <summary>The first fragment of the given type in the part, looking inside containers.</summary>
        public virtual IFragment FindFragmentOfType(Type typeOfFragment)
        {
            return null;
        }

        /// <summary>The first fragment of the given type in the list or inside one of its fragments.</summary>
        protected static IFragment FindFragmentOfType<T>(IEnumerable<T> fragments, Type typeOfFragment) where T : Fragment
        {
            foreach (T fragment in fragments)
            {
                if (typeOfFragment.IsInstanceOfType(fragment))
                    return fragment;
                IFindFragmentOfType container = fragment as IFindFragmentOfType;
                if (container != null)
                {
                    IFragment found = container.FindFragmentOfType(typeOfFragment);
                    if (found != null)
                        return found;
                }
                IProvideContainedFragments contained = fragment as IProvideContainedFragments;
                if (contained != null && container == null && contained.ContainedFragments != null)
                {
                    IFragment found = FindFragmentOfType(contained.ContainedFragments, typeOfFragment);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        public abstract object Clone();

        public virtual int CompareTo(object obj)
        {
            PartBase other = obj as PartBase;
            if (other == null)
                return -1;
            return string.CompareOrdinal(Markup, other.Markup);
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>A part made of a list of fragments, compiled into one Render method for its writer type.</summary>
    [Serializable]
    public abstract partial class FormatPartBase : PartBase
    {
        private FragmentCollection<ReplaceableFragment> _fragments = new FragmentCollection<ReplaceableFragment>();

        protected FormatPartBase() { }

        protected FormatPartBase(FormatPartBase other) : base(other)
        {
            foreach (ReplaceableFragment fragment in other.Fragments)
                AddFragment((Fragment)fragment.Clone());
        }

        public FragmentCollection<ReplaceableFragment> Fragments
        {
            get { return _fragments; }
            set { _fragments = value; }
        }

        /// <summary>The writer type of the Render method this part compiles to.</summary>
        protected abstract Type WriterType { get; }

        public void AddFragment(Fragment fragment)
        {
            fragment.Part = this;
            _fragments.Add((ReplaceableFragment)fragment);
            FirePartChanged();
        }

        public override IFragment FindFragmentOfType(Type typeOfFragment)
        {
            return FindFragmentOfType(_fragments, typeOfFragment);
        }

        /// <summary>A writer of this part's format (WriterType) over the given text writer.</summary>
        protected IMelmetoTextWriter CreateWriter(TextWriter writer)
        {
            return (IMelmetoTextWriter)Activator.CreateInstance(WriterType, writer);
        }

        /// <summary>The part as the designer shows it: each fragment drawn in turn (fields as their names).</summary>
        public override string ToString()
        {
            StringWriter text = new StringWriter();
            IMelmetoTextWriter writer = CreateWriter(text);
            foreach (ReplaceableFragment fragment in _fragments)
                fragment.Render(writer);
            return text.ToString();
        }

        /// <summary>
        /// The text of the constant fragments, each field of the imprint in between as {Property}, each component
        /// as {its name in the editors}. Set, the text replaces the fragments: each {Property} that names a property
        /// of the imprint of the designer's template becomes that field again, the rest constant text; the part is
        /// then dirty.
        /// </summary>
        public override string Markup
        {
            get
            {
                System.Text.StringBuilder markup = new System.Text.StringBuilder();
                foreach (ReplaceableFragment fragment in _fragments)
                {
                    ConstantFragment constant = fragment as ConstantFragment;
                    string name = MarkupName(fragment);
                    if (constant != null)
                        markup.Append(constant.Text);
                    else if (name != null)
                        markup.Append("{").Append(name).Append("}");
                }
                return markup.ToString();
            }
            set
            {
                SetMarkup(value, Designer == null ? null : Designer.Template.ImprintType);
                Dirty = true;
            }
        }

        /// <summary>The name a fragment stands under in the markup: a field's property, a component's name in the editors; null for none.</summary>
        private static string MarkupName(ReplaceableFragment fragment)
        {
            TemplateFieldFragment field = fragment as TemplateFieldFragment;
            if (field != null)
                return field.Field == null || field.Field.IsEmpty ? null : field.Field.Name;
            return fragment is ConstantFragment ? null : fragment.EditorDisplayName;
        }

        /// <summary>
        /// Replaces the fragments by the text: each {name} of one of the part's fields or components is the part's
        /// next fragment of that name as it was (its format, prefix, style), each other {Property} naming a property of
        /// the imprint type a new field.
        /// </summary>
        internal void SetMarkup(string markup, Type imprintType)
        {
            Dictionary<string, Queue<ReplaceableFragment>> fields = new Dictionary<string, Queue<ReplaceableFragment>>();
            foreach (ReplaceableFragment fragment in _fragments)
            {
                string name = MarkupName(fragment);
                if (name == null)
                    continue;
                if (!fields.ContainsKey(name))
                    fields[name] = new Queue<ReplaceableFragment>();
                fields[name].Enqueue(fragment);
            }
            _fragments.Clear();
            int start = 0;
            foreach (System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(markup ?? string.Empty, @"\{([^{}]+)\}"))
            {
                Queue<ReplaceableFragment> same;
                bool kept = fields.TryGetValue(match.Groups[1].Value, out same) && same.Count > 0;
                System.Reflection.PropertyInfo property = imprintType == null ? null : imprintType.GetProperty(match.Groups[1].Value);
                if (!kept && property == null)
                    continue;
                if (match.Index > start)
                    AddFragment(new ConstantFragment(markup.Substring(start, match.Index - start)));
                AddFragment(kept ? (Fragment)same.Dequeue() : new FormatableStringFragment(new TemplateField(null, property.Name), this));
                start = match.Index + match.Length;
            }
            if (start < (markup ?? string.Empty).Length || _fragments.Count == 0)
                AddFragment(new ConstantFragment((markup ?? string.Empty).Substring(start)));
        }

        internal override void Compile(TemplateCompiler compiler)
        {
            compiler.OutputNameStack.Push(new TemplateCompiler.VariableName(WriterType, "output"));
            try
            {
                CodeMemberMethod render = new CodeMemberMethod();
                render.Name = "Render";
                render.Attributes = MemberAttributes.Override | MemberAttributes.Public;
                render.Parameters.Add(new CodeParameterDeclarationExpression(new CodeTypeReference(WriterType), compiler.OutputName));
                compiler.StatementsStack.Push(render.Statements);
                try
                {
                    foreach (ReplaceableFragment fragment in _fragments)
                        fragment.Compile(compiler);
                    // Mark document as complete so nothing more is appended to it
                    compiler.Statements.Add(
                        new CodeAssignStatement(
                            new CodePropertyReferenceExpression(new CodeVariableReferenceExpression(compiler.OutputName), "DocumentComplete"),
                            new CodePrimitiveExpression(true)));
                }
                finally
                {
                    compiler.StatementsStack.Pop();
                }
                compiler.CodeType.Members.Add(render);
            }
            finally
            {
                compiler.OutputNameStack.Pop();
            }
        }
    }

    [Serializable]
    public class HtmlPart : FormatPartBase
    {
        public HtmlPart() { }

        public HtmlPart(HtmlPart other) : base(other) { }

        public override string MimeType
        {
            get { return "text/html"; }
        }

        protected override Type WriterType
        {
            get { return typeof(HtmlTextWriter); }
        }

        public override object Clone()
        {
            return new HtmlPart(this);
        }
    }

    [Serializable]
    public class RtfPart : FormatPartBase
    {
        public RtfPart() { }

        public RtfPart(RtfPart other) : base(other) { }

        public override string MimeType
        {
            get { return "text/rtf"; }
        }

        protected override Type WriterType
        {
            get { return typeof(RtfTextWriter); }
        }

        public override object Clone()
        {
            return new RtfPart(this);
        }
    }

    [Serializable]
    public class PlainTextPart : FormatPartBase
    {
        public PlainTextPart() { }

        public PlainTextPart(PlainTextPart other) : base(other) { }

        public override string MimeType
        {
            get { return "text/plain"; }
        }

        protected override Type WriterType
        {
            get { return typeof(PlainTextWriter); }
        }

        public override object Clone()
        {
            return new PlainTextPart(this);
        }
    }
}
