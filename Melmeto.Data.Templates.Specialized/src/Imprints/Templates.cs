using System;
using System.Text;

namespace Melmeto.Data.Templates.Specialized
{
    /// <summary>A signature template: its class derives from Signature.</summary>
    [Serializable]
    public class SignatureTemplate : Template
    {
        public SignatureTemplate() { }

        public SignatureTemplate(SignatureTemplate other) : base(other) { }

        public SignatureTemplate(Melmeto.Common.Gallery.Feature.ITemplateMonikerProvider provider) : base(provider) { }

        /// <summary>A stored template, read from its package when the package exists (as MailRulesTemplate does).</summary>
        public SignatureTemplate(Melmeto.Common.Gallery.Feature.ITemplateMonikerProvider provider, Melmeto.Common.Gallery.ItemMoniker moniker) : base(provider, moniker)
        {
            if (moniker != null && System.IO.File.Exists(moniker.Location))
                Load(moniker.Location);
        }

        protected virtual Type ImprintBase
        {
            get { return typeof(Signature); }
        }

        public override void PostCodeBehindDeserialize()
        {
            if (!CodeBehind.Bases.Contains(ImprintBase.FullName))
                CodeBehind.Bases.Insert(0, ImprintBase.FullName);
            if (!CodeBehind.ReferencedAssemblies.Contains("Melmeto.Data.Templates.Specialized.dll"))
                CodeBehind.ReferencedAssemblies.Add("Melmeto.Data.Templates.Specialized.dll");
            base.PostCodeBehindDeserialize();
        }

        public override object Clone()
        {
            return new SignatureTemplate(this);
        }
    }

    /// <summary>A disclaimer template: its class derives from Disclaimer.</summary>
    [Serializable]
    public class DisclaimerTemplate : SignatureTemplate
    {
        public DisclaimerTemplate() { }

        public DisclaimerTemplate(DisclaimerTemplate other) : base(other) { }

        public DisclaimerTemplate(Melmeto.Common.Gallery.Feature.ITemplateMonikerProvider provider) : base(provider) { }

        public DisclaimerTemplate(Melmeto.Common.Gallery.Feature.ITemplateMonikerProvider provider, Melmeto.Common.Gallery.ItemMoniker moniker) : base(provider, moniker) { }

        protected override Type ImprintBase
        {
            get { return typeof(Disclaimer); }
        }

        public override object Clone()
        {
            return new DisclaimerTemplate(this);
        }
    }

    /// <summary>A campaign template: its class derives from Campaign.</summary>
    [Serializable]
    public class CampaignTemplate : SignatureTemplate
    {
        public CampaignTemplate() { }

        public CampaignTemplate(CampaignTemplate other) : base(other) { }

        public CampaignTemplate(Melmeto.Common.Gallery.Feature.ITemplateMonikerProvider provider) : base(provider) { }

        public CampaignTemplate(Melmeto.Common.Gallery.Feature.ITemplateMonikerProvider provider, Melmeto.Common.Gallery.ItemMoniker moniker) : base(provider, moniker) { }

        protected override Type ImprintBase
        {
            get { return typeof(Campaign); }
        }

        public override object Clone()
        {
            return new CampaignTemplate(this);
        }
    }

    /// <summary>Builds templates of one kind.</summary>
    public static class TemplateHelper<T> where T : Template, new()
    {
        /// <summary>Whether the text holds a curly field, a name in braces such as {Company}.</summary>
        public static bool HasCurlyFields(string text)
        {
            return !string.IsNullOrEmpty(text) && System.Text.RegularExpressions.Regex.IsMatch(text, @"\{[^{}]+\}");
        }

        /// <summary>The names of the curly fields of the text, in order.</summary>
        public static System.Collections.Generic.IEnumerable<string> GetCurlyFields(string text)
        {
            if (string.IsNullOrEmpty(text))
                yield break;
            foreach (System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(text, @"\{([^{}]+)\}"))
                yield return match.Groups[1].Value;
        }

        /// <summary>The text with each curly field replaced by the value of the imprint property of that name.</summary>
        public static string ReplaceCurlies(string text, Action<Imprint> initializeImprint)
        {
            return ReplaceCurlies(text, PartType.PlainText, initializeImprint);
        }

        /// <summary>
        /// The text, as the given part of a template of this kind, with each curly field replaced by the value of the
        /// imprint property of that name (the imprint made by the template and set up by the caller). Fields the
        /// imprint has no property for stay as written.
        /// </summary>
        public static string ReplaceCurlies(string text, PartType partType, Action<Imprint> initializeImprint)
        {
            if (!HasCurlyFields(text))
                return text;

            Imprint imprint = new T().CreateImprint();
            if (initializeImprint != null)
                initializeImprint(imprint);

            System.ComponentModel.PropertyDescriptorCollection properties = System.ComponentModel.TypeDescriptor.GetProperties(imprint);
            return System.Text.RegularExpressions.Regex.Replace(text, @"\{([^{}]+)\}", match =>
            {
                System.ComponentModel.PropertyDescriptor property = properties.Find(match.Groups[1].Value, true);
                // Fields are written with the names the designer shows (display names), e.g. {Display name}.
                foreach (System.ComponentModel.PropertyDescriptor descriptor in properties)
                {
                    if (property == null && string.Equals(descriptor.DisplayName, match.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                        property = descriptor;
                }
                if (property == null)
                    return match.Value;
                object value = property.GetValue(imprint);
                return value == null ? string.Empty : value.ToString();
            });
        }

        /// <summary>
        /// A template whose three parts hold the given text (escaped for HTML and RTF); each curly field that names an
        /// imprint property (by name or display name, as ReplaceCurlies finds them) or an insertable component of the
        /// template (by display name) becomes that field, so the imprint reads and reports it; other curlies stay text.
        /// </summary>
        public static T ConstructTemplateFromTextString(string text)
        {
            T template = new T();
            template.Name = typeof(T).Name;
            string[] pieces = System.Text.RegularExpressions.Regex.Split(text ?? string.Empty, @"(\{[^{}]+\})");

            template.HtmlPart = new HtmlPart();
            template.HtmlPart.AddFragment(new ConstantFragment("<HTML><BODY><P>"));
            foreach (string piece in pieces)
                template.HtmlPart.AddFragment(CreateField(template, piece, template.HtmlPart) ?? new ConstantFragment(System.Net.WebUtility.HtmlEncode(piece)));
            template.HtmlPart.AddFragment(new ConstantFragment("</P></BODY></HTML>"));

            template.RtfPart = new RtfPart();
            template.RtfPart.AddFragment(new ConstantFragment("{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}}\\pard\\f0\\fs20 "));
            foreach (string piece in pieces)
            {
                Fragment field = CreateField(template, piece, template.RtfPart);
                if (field != null)
                {
                    template.RtfPart.AddFragment(field);
                    continue;
                }
                StringBuilder rtf = new StringBuilder();
                foreach (char c in piece)
                {
                    if (c == '\\' || c == '{' || c == '}')
                        rtf.Append('\\').Append(c);
                    else if (c > 127)
                        rtf.Append("\\u").Append((int)(short)c).Append('?');
                    else
                        rtf.Append(c);
                }
                template.RtfPart.AddFragment(new ConstantFragment(rtf.ToString()));
            }
            template.RtfPart.AddFragment(new ConstantFragment("\\par}"));

            template.PlainTextPart = new PlainTextPart();
            foreach (string piece in pieces)
                template.PlainTextPart.AddFragment(CreateField(template, piece, template.PlainTextPart) ?? new ConstantFragment(piece));
            template.PlainTextPart.AddFragment(new ConstantFragment("\r\n"));
            return template;
        }

        /// <summary>The field a "{name}" piece of text stands for in the part, or null (constant text).</summary>
        private static Fragment CreateField(T template, string piece, PartBase part)
        {
            if (piece.Length < 3 || piece[0] != '{' || piece[piece.Length - 1] != '}')
                return null;
            string name = piece.Substring(1, piece.Length - 2);
            foreach (System.Reflection.PropertyInfo property in new TemplateCompiler(template).ImprintType.GetProperties())
            {
                TemplateField field = new TemplateField(property);
                if (string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(field.DisplayName, name, StringComparison.OrdinalIgnoreCase))
                    return new FormatableStringFragment(field, part);
            }
            foreach (IInsertableObject component in template.InsertableComponents)
            {
                if (component is InsertableComponent && string.Equals(component.DisplayName, name, StringComparison.OrdinalIgnoreCase))
                    return ((InsertableComponent)component).CreateFragment(part) as Fragment;
            }
            return null;
        }
    }
}
