using System;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// A message template: its HTML, RTF and plain-text parts and the code-behind its class is
    /// built against. CreateImprint gives an instance of the template's class: the compiled type
    /// the manifest names, or the class the parts compile to.
    /// </summary>
    [Serializable]
    public class Template : ICloneable
    {
        private CodeBehind _codeBehind;
        private TemplateManifest _templateManifest = new TemplateManifest();
        [NonSerialized]
        private Type _compiledType;

        public Template() { }

        public Template(Template other)
        {
            Name = other.Name;
            if (other.HtmlPart != null)
                HtmlPart = (HtmlPart)other.HtmlPart.Clone();
            if (other.RtfPart != null)
                RtfPart = (RtfPart)other.RtfPart.Clone();
            if (other.PlainTextPart != null)
                PlainTextPart = (PlainTextPart)other.PlainTextPart.Clone();
            if (other._codeBehind != null)
                _codeBehind = (CodeBehind)other._codeBehind.Clone();
            _templateManifest = (TemplateManifest)other.TemplateManifest.Clone();
        }

        public string Name { get; set; }

        public bool Dirty { get; set; }

        public HtmlPart HtmlPart { get; set; }

        public RtfPart RtfPart { get; set; }

        public PlainTextPart PlainTextPart { get; set; }

        public TemplateManifest TemplateManifest
        {
            get { return _templateManifest; }
            set { _templateManifest = value; }
        }

        public CodeBehind CodeBehind
        {
            get
            {
                if (_codeBehind == null)
                {
                    _codeBehind = new CodeBehind();
                    PostCodeBehindDeserialize();
                }
                return _codeBehind;
            }
            set
            {
                _codeBehind = value;
                PostCodeBehindDeserialize();
            }
        }

        /// <summary>Lets a template add the assemblies and bases its class always needs.</summary>
        public virtual void PostCodeBehindDeserialize()
        {
            if (_codeBehind.Bases.Count == 0)
                _codeBehind.Bases.Add(typeof(Imprint).FullName);
        }

        /// <summary>The class of this template's imprints; compiled from the parts on first use.</summary>
        public Type CompiledType
        {
            get
            {
                if (_compiledType == null)
                {
                    if (!string.IsNullOrEmpty(TemplateManifest.CompiledTypeName))
                        _compiledType = TemplateCompiler.FindCompiledType(TemplateManifest.CompiledTypeName, CodeBehind);
                    else
                        _compiledType = new TemplateCompiler(this).Compile();
                }
                return _compiledType;
            }
        }

        public Imprint CreateImprint()
        {
            Imprint imprint = (Imprint)Activator.CreateInstance(CompiledType);
            imprint.Template = this;
            return imprint;
        }

        public virtual object Clone()
        {
            return new Template(this);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
