using System;
using System.CodeDom;
using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates
{
    /// <summary>One format of a template (HTML, RTF or plain text); compiles into the Render methods.</summary>
    [Serializable]
    public abstract class PartBase : ICloneable, IComparable, IDisposable
    {
        public event EventHandler PartChanged;

        protected PartBase() { }

        protected PartBase(PartBase other) { }

        public abstract string Markup { get; set; }

        public abstract string MimeType { get; }

        internal abstract void Compile(TemplateCompiler compiler);

        public void FirePartChanged()
        {
            PartChanged?.Invoke(this, EventArgs.Empty);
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
    public abstract class FormatPartBase : PartBase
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

        /// <summary>The text of the constant fragments.</summary>
        public override string Markup
        {
            get
            {
                System.Text.StringBuilder markup = new System.Text.StringBuilder();
                foreach (ReplaceableFragment fragment in _fragments)
                {
                    ConstantFragment constant = fragment as ConstantFragment;
                    if (constant != null)
                        markup.Append(constant.Text);
                }
                return markup.ToString();
            }
            set
            {
                _fragments.Clear();
                AddFragment(new ConstantFragment(value));
            }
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
