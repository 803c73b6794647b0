using System;
using System.Text;
using Melmeto.Data.DOM.Html;
using Melmeto.Data.Converters;

namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// Represents an Outlook Web Access signature generated from options
    /// specified in the Policy Editor.
    /// </summary>
    [Serializable]
    public class OWASignature : Signature
    {
        public OWASignature() : base()
        {
        }

        public OWASignature(string displayName, string templateName, OutlookUser user) : base(displayName, templateName, user)
        {
        }

        /// <summary>
        /// The adjusted HTML part of an Outlook Web Access signature (different to normal signatures
        /// due to the way OWA handles URLs etc).
        /// </summary>
        public override string HTMLPart
        {
            get
            {
                // The generated output is reparsed and only the body's inner HTML is kept, wrapped
                // in a single div.
                HtmlDocument outputDoc = new HtmlDocument(Writer.HtmlTextWriter.ToString());
                StringBuilder owaHtml = new StringBuilder("<div>");
                owaHtml.Append(outputDoc.BODY.InnerHTML);
                owaHtml.Append("</div>");
                return owaHtml.ToString();
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            OWASignature signature = new OWASignature();
            signature.SequenceId = this.SequenceId;
            signature.Options = this.Options.Clone() as SignatureOptions;
            signature.TemplateName = TemplateName;
            signature.AddCampaigns = this.AddCampaigns;
            signature.AddDisclaimers = this.AddDisclaimers;
            signature.Writer = new MulticoreTextWriter();
            // This copies the raw writer text, not the div-wrapped HTMLPart, so the clone's own
            // HTMLPart wraps it just once. RTF and images are not copied to the clone.
            signature.Writer.HtmlTextWriter.BaseWriter.Write(this.Writer.HtmlTextWriter.ToString());
            signature.Writer.PlainTextWriter.BaseWriter.Write(this.TextPart);
            return signature;
        }

        #endregion
    }
}
