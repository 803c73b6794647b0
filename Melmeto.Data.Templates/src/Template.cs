using System;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// A message template: its HTML, RTF and plain-text parts and the code-behind its class is
    /// built against. CreateImprint gives an instance of the template's class: the compiled type
    /// the manifest names, or the class the parts compile to.
    /// </summary>
    [Serializable]
    public partial class Template : ICloneable, Melmeto.Common.Gallery.IGalleryEntry
    {
        private CodeBehind _codeBehind;
        private TemplateManifest _templateManifest = new TemplateManifest();
        [NonSerialized]
        private Type _compiledType;

        [NonSerialized]
        private Melmeto.Common.Gallery.Feature.ITemplateMonikerProvider _templateMonikerProvider;

        public Template() { }

        /// <summary>A template stored where the provider says, under the given moniker.</summary>
        public Template(Melmeto.Common.Gallery.Feature.ITemplateMonikerProvider provider, Melmeto.Common.Gallery.ItemMoniker moniker)
            : this(provider)
        {
            Moniker = moniker;
        }

        public Template(Melmeto.Common.Gallery.Feature.ITemplateMonikerProvider provider)
        {
            _templateMonikerProvider = provider;
        }

        /// <summary>Tells the template where it is stored (its holder in the gallery).</summary>
        [System.Xml.Serialization.XmlIgnore]
        public Melmeto.Common.Gallery.Feature.ITemplateMonikerProvider TemplateMonikerProvider
        {
            get { return _templateMonikerProvider; }
            set { _templateMonikerProvider = value; }
        }

        /// <summary>The template's name in its gallery (the provider's when none was given).</summary>
        [System.Xml.Serialization.XmlIgnore]
        public Melmeto.Common.Gallery.ItemMoniker Moniker
        {
            get { return _moniker ?? (_templateMonikerProvider == null ? null : _templateMonikerProvider.Moniker); }
            set { _moniker = value; }
        }
        private Melmeto.Common.Gallery.ItemMoniker _moniker;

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
            _templateMonikerProvider = other._templateMonikerProvider;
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

        /// <summary>The imprint class the template's class derives from (the code-behind's first base); null when it is not found.</summary>
        public Type ImprintType
        {
            get
            {
                try
                {
                    return TemplateCompiler.FindCompiledType(CodeBehind.Bases.Count > 0 ? CodeBehind.Bases[0] : typeof(Imprint).FullName, CodeBehind);
                }
                catch (TypeLoadException)
                {
                    return null;
                }
            }
        }

        /// <summary>True when the template or one of its parts was changed since it was read.</summary>
        internal bool IsEdited
        {
            get
            {
                foreach (PartBase part in new PartBase[] { HtmlPart, RtfPart, PlainTextPart })
                {
                    if (part != null && part.Dirty)
                        return true;
                }
                return Dirty;
            }
        }

        internal void ResetCompiledType()
        {
            _compiledType = null;
        }

        /// <summary>The designer that edits this kind of template.</summary>
        public virtual TemplateDesigner Designer
        {
            get { return new TemplateDesigner(this); }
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
