using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates.Renderer;

namespace Melmeto.Data.Templates
{
    /// <summary>The format of a template part, for filtering what may be inserted into it.</summary>
    public enum PartType
    {
        Html,
        Rtf,
        PlainText
    }

    /// <summary>Implemented by fragments that hold other fragments and can look among them.</summary>
    public interface IFindFragmentOfType
    {
        IFragment FindFragmentOfType(Type typeOfFragment);

        List<IFragment> FindFragmentsOfType(Type typeofFragment);
    }

    /// <summary>
    /// Edits one template: gives a new template its default parts and code-behind (each kind of
    /// template has its designer), reports fragment changes to the editors, renders previews and
    /// validates the template before it is saved.
    /// </summary>
    public class TemplateDesigner
    {
        private readonly Template _template;

        /// <summary>Raised when a fragment of one of the template's parts changes.</summary>
        public event EventHandler<FragmentChangedEventArgs> FragmentChanged;

        public TemplateDesigner(Template template)
        {
            _template = template;
            foreach (PartBase part in new PartBase[] { template.HtmlPart, template.RtfPart, template.PlainTextPart })
            {
                if (part != null)
                    part.Designer = this;
            }
        }

        public Template Template
        {
            get { return _template; }
        }

        /// <summary>The template's HTML part; a template without one gets the designer's default.</summary>
        public HtmlPart HtmlPart
        {
            get
            {
                if (_template.HtmlPart == null)
                {
                    _template.HtmlPart = CreateHtmlPart();
                    _template.HtmlPart.Designer = this;
                }
                return _template.HtmlPart;
            }
        }

        public RtfPart RtfPart
        {
            get
            {
                if (_template.RtfPart == null)
                {
                    _template.RtfPart = CreateRtfPart();
                    _template.RtfPart.Designer = this;
                }
                return _template.RtfPart;
            }
        }

        public PlainTextPart PlainTextPart
        {
            get
            {
                if (_template.PlainTextPart == null)
                {
                    _template.PlainTextPart = CreatePlainTextPart();
                    _template.PlainTextPart.Designer = this;
                }
                return _template.PlainTextPart;
            }
        }

        /// <summary>Gives a new template the designer's default parts and code-behind.</summary>
        public void InitializeTemplate()
        {
            if (_template.HtmlPart == null || _template.RtfPart == null || _template.PlainTextPart == null)
            {
                HtmlPart.FirePartChanged();
                RtfPart.FirePartChanged();
                PlainTextPart.FirePartChanged();
            }
            _template.CodeBehind = CreateCodeBehind();
        }

        /// <summary>The company details components take their sample values and fonts from.</summary>
        public CorporateAssets CurrentAssets { get; set; }

        #region Defaults of a new template

        protected virtual HtmlPart CreateHtmlPart()
        {
            return new HtmlPart();
        }

        protected virtual RtfPart CreateRtfPart()
        {
            return new RtfPart();
        }

        protected virtual PlainTextPart CreatePlainTextPart()
        {
            return new PlainTextPart();
        }

        /// <summary>The assemblies and base class the template's class is built against.</summary>
        protected virtual CodeBehind CreateCodeBehind()
        {
            CodeBehind codeBehind = new CodeBehind();
            codeBehind.Bases.Add(typeof(Imprint).FullName);
            return codeBehind;
        }

        #endregion

        #region Changes

        /// <summary>Marks the template changed and tells the editors which fragment changed.</summary>
        public virtual void OnFragmentChanged(IFragment fragment)
        {
            _template.Dirty = true;
            EventHandler<FragmentChangedEventArgs> handler = FragmentChanged;
            if (handler != null)
                handler(this, new FragmentChangedEventArgs(fragment));
        }

        #endregion

        #region Previews

        /// <summary>Lets a designer give the preview imprint its sample message and sender.</summary>
        protected virtual void UpdateImprintForPreview(Imprint imprint, string previewMimeType)
        {
            imprint.PreviewMode = true;
            imprint.PreviewMimeType = previewMimeType;
        }

        /// <summary>The template rendered as HTML for the preview; the caller disposes the writer.</summary>
        public HtmlTextWriter HtmlPreview
        {
            get
            {
                Imprint imprint = _template.CreateImprint();
                UpdateImprintForPreview(imprint, HtmlPart.MimeType);
                HtmlTextWriter writer = new HtmlTextWriter(new StringWriter());
                writer.Write(imprint);
                return writer;
            }
        }

        /// <summary>The writer design-variant previews are rendered into.</summary>
        public virtual DesignVariantWriter CreateDesignVariantWriter()
        {
            return new DesignVariantWriter(false);
        }

        #endregion

        /// <summary>Writes the template into its package in the gallery.</summary>
        public void Serialize()
        {
            Serialize(false);
        }

        /// <summary>Writes the template into its package in the gallery (updateIcon: its gallery picture too).</summary>
        public virtual void Serialize(bool updateIcon)
        {
            _template.Serialize(updateIcon);
        }

        /// <summary>Checks the template before it is saved; true when it may be saved.</summary>
        public virtual bool Validate()
        {
            return true;
        }

        #region Fragments

        /// <summary>
        /// Creates the fragment for an insertable field or component in the given part (added to
        /// it when it is a format part); with showUI the fragment's smart tag opens first, and
        /// cancelling it gives null.
        /// </summary>
        public static IFragment CreateFragment(IInsertableObject insertableObject, PartBase part, bool showUI)
        {
            return RenderedImprintHelpers.CreateFragment(insertableObject, part, showUI);
        }

        public static IFragment CreateFragment(TemplateField templateField, PartBase part, bool showUI)
        {
            return RenderedImprintHelpers.CreateFragment(templateField, part, showUI);
        }

        /// <summary>The fields of all property stores, of the given types and sources (null: any).</summary>
        public static List<IInsertableObject> GetInsertableFields(List<Type> specifiedTypes, List<string> specifiedSources)
        {
            return new PropertyStoreController(null).GetFields(specifiedTypes, specifiedSources);
        }

        /// <summary>
        /// Removes from the list the fragments the part may not hold: with specifiedTypes given, a
        /// fragment stays only when its type, or the type of the field it shows, is one of them.
        /// Fragments that hold fragments are filtered inside too.
        /// </summary>
        public void RemoveUnsupportedFragments<T>(FragmentCollection<T> fragments, PartType partType, List<Type> specifiedTypes) where T : Fragment
        {
            if (fragments == null)
                return;
            for (int i = fragments.Count - 1; i >= 0; i--)
            {
                T fragment = fragments[i];
                if (fragment == null)
                    continue;
                if (specifiedTypes != null && !fragment.IsConstant && !IsSupported(fragment, specifiedTypes))
                {
                    fragments.RemoveAt(i);
                    continue;
                }
                IHaveFragments container = fragment as IHaveFragments;
                if (container != null)
                    container.RemoveUnsupportedFragments(this, partType, specifiedTypes);
            }
        }

        private static bool IsSupported(Fragment fragment, List<Type> specifiedTypes)
        {
            foreach (Type type in specifiedTypes)
            {
                if (type.IsInstanceOfType(fragment))
                    return true;
            }
            IHaveTemplateField withField = fragment as IHaveTemplateField;
            if (withField != null && withField.TemplateField != null && withField.TemplateField.PropInfo != null)
                return specifiedTypes.Contains(withField.TemplateField.PropInfo.PropertyType);
            return false;
        }

        #endregion

        #region Generating parts

        /// <summary>The HTML part made from the plain-text part: text escaped with its line breaks as BR, fields copied.</summary>
        protected void GenerateHtmlFromPlainText()
        {
            HtmlPart html = new HtmlPart();
            html.Designer = this;
            foreach (ReplaceableFragment fragment in PlainTextPart.Fragments)
            {
                if (fragment.IsConstant)
                    html.AddFragment(new ConstantFragment(System.Web.HttpUtility.HtmlEncode(fragment.Text ?? string.Empty).Replace("\r\n", "<BR>").Replace("\n", "<BR>")));
                else
                    html.AddFragment((Fragment)fragment.Clone());
            }
            _template.HtmlPart = html;
        }

        /// <summary>The RTF part made from the plain-text part: one RTF document, text escaped, line breaks as \par.</summary>
        protected void GenerateRtfFromPlainText()
        {
            RtfPart rtf = new RtfPart();
            rtf.Designer = this;
            rtf.AddFragment(new ConstantFragment("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fswiss Arial;}}\\f0\\fs20 "));
            foreach (ReplaceableFragment fragment in PlainTextPart.Fragments)
            {
                if (fragment.IsConstant)
                    rtf.AddFragment(new ConstantFragment(EscapeRtf(fragment.Text ?? string.Empty)));
                else
                    rtf.AddFragment((Fragment)fragment.Clone());
            }
            rtf.AddFragment(new ConstantFragment("}"));
            _template.RtfPart = rtf;
        }

        private static string EscapeRtf(string text)
        {
            StringBuilder rtf = new StringBuilder();
            foreach (char c in text.Replace("\r\n", "\n"))
            {
                if (c == '\\' || c == '{' || c == '}')
                    rtf.Append('\\').Append(c);
                else if (c == '\n')
                    rtf.Append("\\par ");
                else if (c > 127)
                    rtf.Append("\\u").Append((int)(short)c).Append('?');
                else
                    rtf.Append(c);
            }
            return rtf.ToString();
        }

        #endregion
    }
}
