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

        public SignatureTemplate(Melmeto.Common.Gallery.Feature.ITemplateMonikerProvider provider, Melmeto.Common.Gallery.ItemMoniker moniker) : base(provider, moniker) { }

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
                if (property == null)
                    return match.Value;
                object value = property.GetValue(imprint);
                return value == null ? string.Empty : value.ToString();
            });
        }

        /// <summary>A template whose three parts hold the given text (escaped for HTML and RTF).</summary>
        public static T ConstructTemplateFromTextString(string text)
        {
            T template = new T();
            template.Name = typeof(T).Name;

            template.HtmlPart = new HtmlPart();
            template.HtmlPart.AddFragment(new ConstantFragment("<HTML><BODY><P>" + System.Net.WebUtility.HtmlEncode(text) + "</P></BODY></HTML>"));

            StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}}\\pard\\f0\\fs20 ");
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                    rtf.Append('\\').Append(c);
                else if (c > 127)
                    rtf.Append("\\u").Append((int)(short)c).Append('?');
                else
                    rtf.Append(c);
            }
            rtf.Append("\\par}");
            template.RtfPart = new RtfPart();
            template.RtfPart.AddFragment(new ConstantFragment(rtf.ToString()));

            template.PlainTextPart = new PlainTextPart();
            template.PlainTextPart.AddFragment(new ConstantFragment(text + "\r\n"));
            return template;
        }
    }
}
