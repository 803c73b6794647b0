/*
 * Designer for auto-response templates that supplies the default HTML, plain-text and RTF content,
 * prepares preview imprints, and checks content with the user. Previews use sample messages loaded
 * from resources into envelopes keyed by part MIME type. They also use a PreviewCategorizer and a
 * compiled DOMSplitter that are shared across previews, and all of these are created on the first
 * preview. Validate asks about empty parts, and about a plain-text part left at its default while
 * the HTML was edited. It compares against fresh output of the Create*Part methods, so changing
 * the defaults changes what counts as unmodified.
 */
using Melmeto.Connectors.MailRules.Features.TestPolicy;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Converters.DOM;
using Melmeto.Data.DOM.Html;
using Melmeto.Data.Templates;
using Melmeto.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HtmlDocument = Melmeto.Data.DOM.Html.HtmlDocument;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates
{
    public class AutoResponseTemplateDesigner : AutoResponseCorrespondentTemplateDesigner
    {
        private DOMSplitter domSplitter;

        public AutoResponseTemplateDesigner(AutoResponseTemplate template)
            : base(template)
        {
        }

        /// <summary>
        /// Keyed by part MIME type; null until the first preview or LoadDefaultPreviewMessages.
        /// </summary>
        internal Dictionary<string, IEnvelope> PreviewEnvelopes { get; set; }

        internal PreviewCategorizer Categorizer { get; set; }

        /// <summary>
        /// Clearing Categorizer makes the next preview build a new one, so state gathered for
        /// earlier previews is dropped; the sample envelopes are rebuilt at once.
        /// </summary>
        internal void LoadDefaultPreviewMessages()
        {
            Categorizer = null;
            CreateStandardPreviewEnvelopes();
        }

        private DOMSplitter DOMSplitter
        {
            get
            {
                // The marker string is added and Compile runs once, before the splitter is handed
                // to any imprint.
                if (domSplitter == null)
                {
                    domSplitter = new DOMSplitter();
                    domSplitter.AddString("-Original Message-");
                    domSplitter.Compile();
                }

                return domSplitter;
            }
        }

        private void CreateStandardPreviewEnvelopes()
        {
            // Only the HTML and plain-text MIME types get a sample envelope; replacing the
            // dictionary discards any envelopes set earlier.
            PreviewEnvelopes = new Dictionary<string, IEnvelope>();

            PreviewEnvelopes.Add(this.HtmlPart.MimeType,
                LoadEnvelope(Resources.TextFiles.PreviewDataHtml));

            PreviewEnvelopes.Add(this.PlainTextPart.MimeType,
                LoadEnvelope(Resources.TextFiles.PreviewDataPlainText));
        }

        private IEnvelope LoadEnvelope(byte[] messageData)
        {
            using (MemoryStream requestStream = new MemoryStream(messageData))
            {
                MessageProperties messageProperties =
                    MessageProperties.Load(requestStream);

                return TestPolicyImplementation.ConvertToEnvelope(messageProperties);
            }
        }

        /// <summary>
        /// Order matters here. The envelope must be set before Recipient is read from it. Every
        /// field named by ADFieldNameAttribute on the imprint's used properties is requested before
        /// Categorize runs, so categorizing the sender and then the recipient can make those fields
        /// available before the base preview renders.
        /// </summary>
        protected override void UpdateImprintForPreview(Imprint i, string previewMimeType)
        {
            AutoResponseImprint auto = i as AutoResponseImprint;

            if (PreviewEnvelopes == null)
            {
                CreateStandardPreviewEnvelopes();
            }

            // The indexer throws KeyNotFoundException for a MIME type with no sample envelope.
            auto.Envelope = PreviewEnvelopes[previewMimeType];

            // Null when the sample has no recipients or the first one is not a MailUser; the
            // recipient steps below are then skipped.
            auto.Recipient = auto.Envelope.Recipients.FirstOrDefault() as MailUser;

            auto.DOMSplitter = DOMSplitter;

            // Kept across previews until LoadDefaultPreviewMessages clears it.
            if (Categorizer == null)
            {
                Categorizer = new PreviewCategorizer();
            }

            auto.Categorizer = Categorizer;

            foreach (PropertyInfo property in auto.UsedProperties)
            {
                auto.Categorizer.RequestCachedProperty(
                    Melmeto.Data.Templates.Renderer.RenderPropertiesHelpers.GetADFieldFrom(property));
            }

            auto.Categorizer.Categorize(auto.Envelope.Message.From);
            auto.Categorizer.EnsurePropertiesAvailable(auto.Envelope.Message.From);

            MailUser recipient = auto.Recipient;
            if (recipient != null)
            {
                auto.Categorizer.Categorize(recipient);
                auto.Categorizer.EnsurePropertiesAvailable(recipient);
            }


            base.UpdateImprintForPreview(i, previewMimeType);
        }

        protected override HtmlPart CreateHtmlPart()
        {
            // The default HTML is a head holding a generated comment with the current time and a
            // style block for the ImprintUniqueID class. The body is an empty paragraph, a dashed
            // placeholder paragraph and another empty paragraph.
            HtmlPart part = new HtmlPart();

            HtmlMarkupPart markupPart = new HtmlMarkupPart(part);

            markupPart.AddFragment(new ConstantFragment("<HTML><HEAD>\r\n"));

            markupPart.AddFragment(new ConstantFragment("<!-- Template generated by Melmeto on "));

            FormatableDateFragment dateFragment = CreateFragment(new TemplateField(typeof(Imprint).GetProperty("Now")),
                            markupPart, false) as FormatableDateFragment;

            // Validate compares only body text, so this timestamp in the head never makes a
            // template look modified.
            dateFragment.CustomFormat = "hh:mm:ss dddd, d MMMM yyyy";

            markupPart.AddFragment(new ConstantFragment(" -->"));

            markupPart.AddFragment(new ConstantFragment(@"<STYLE><!-- " +
                @"/* Style Definitions */ " +
                @"p.ImprintUniqueID"));

            // Each fragment appends another selector to the same rule list, separated by a comma.
            markupPart.AddFragment(new ConstantFragment(", li.ImprintUniqueID"));

            markupPart.AddFragment(new ConstantFragment(", div.ImprintUniqueID"));

            markupPart.AddFragment(new ConstantFragment(", table.ImprintUniqueID"));

            markupPart.AddFragment(new ConstantFragment(
                @"Table {margin:0cm; margin-bottom:.0001pt;} div.Section1 {page:Section1;} --></STYLE>"));

            markupPart.AddFragment(new ConstantFragment("</HEAD><BODY>"));

            markupPart.AddFragment(new ConstantFragment("<P class=ImprintUniqueID>"));

            markupPart.AddFragment(new ConstantFragment("</P>"));

            markupPart.AddFragment(new ConstantFragment("<P class=ImprintUniqueID>"));

            markupPart.AddFragment(new ConstantFragment("--------------------------------"
                                + "<BR/>[Insert your auto response here]"
                                + "<BR/>--------------------------------</P>"));

            markupPart.AddFragment(new ConstantFragment("<P class=ImprintUniqueID>"));

            markupPart.AddFragment(new ConstantFragment("</P>"));

            markupPart.AddFragment(new ConstantFragment("</BODY></HTML>"));

            return part;
        }

        protected override PlainTextPart CreatePlainTextPart()
        {
            // Validate compares against this exact text after trimming, so editing it changes
            // which templates count as unmodified.
            PlainTextPart part = new PlainTextPart();

            part.AddFragment(new ConstantFragment("--------------------------------\r\n" +
                                             "[Insert your auto response here]\r\n" +
                                             "--------------------------------\r\n"));

            return part;
        }

        protected override RtfPart CreateRtfPart()
        {
            RtfPart part = new RtfPart();

            // RTF header that opens the document group; the final brace fragment closes it.
            part.AddFragment(new ConstantFragment(@"{\rtf1\ansi\ansicpg1251\deff0\deflang1049{\fonttbl{\f0\fswiss\fcharset0 Arial;}}{\colortbl{\red0\green0\blue0;\red191\green191\blue191;}}\viewkind4\uc1\pard\lang2057\f0\fs20 "));

            part.AddFragment(new ConstantFragment(@"------------------------------------\line " +
                                             @"[Insert your auto response here]\line " +
                                             @"------------------------------------ "));

            part.AddFragment(new ConstantFragment(@"}"));

            return part;
        }

        /// <summary>
        /// The generated code-behind derives from AutoResponseImprint, which
        /// UpdateImprintForPreview relies on when it casts the imprint.
        /// </summary>
        protected override Type CodeBehindBaseClass
        {
            get { return typeof(AutoResponseImprint); }
        }

        public override bool Validate()
        {
            // Only the trimmed text of the BODY element is tested, not the markup around it.
            string trimmedHtmlMarkup = new HtmlDocument(Template.HtmlPart.ToString()).BODY.Text.Trim();

            if (string.IsNullOrEmpty(trimmedHtmlMarkup))
            {
                DialogResult result = MessageBox.Show("The HTML part of this template is empty, " +
                                "which will result in HTML messages being delivered without any content. " +
                                "Is this what you want to do?",
                                "Warning",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning);

                // Answering No stops validation; Yes moves on to the next check.
                if (result == DialogResult.No)
                    return false;
            }

            string trimmedPlainTextMarkup = Template.PlainTextPart.ToString().Trim();

            if (string.IsNullOrEmpty(trimmedPlainTextMarkup))
            {
                DialogResult result = MessageBox.Show("The plain text part of this template is empty, which will result in plain text messages being delivered without any content. Is this what you want to do?",
                                "Warning",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning);

                if (result == DialogResult.No)
                    return false;
            }

            string htmlMarkup = trimmedHtmlMarkup;
            // Warns only when the HTML body text differs from the default and the plain text still
            // equals its default. An HTML part the user accepted as empty also differs from the
            // default, so this warning can follow the first one.
            if ((htmlMarkup.CompareTo(new HtmlDocument(CreateHtmlPart().ToString()).BODY.Text.Trim()) != 0)
                && (trimmedPlainTextMarkup.CompareTo(CreatePlainTextPart().ToString().Trim()) == 0))
            {
                DialogResult result = MessageBox.Show("The plain text part of this template has not been modified. This may lead to unexpected results when sending emails. Is this what you want to do?",
                                "Warning",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning);

                if (result == DialogResult.No)
                    return false;
            }

            // Reached when every check passed or the user answered Yes to each warning shown.
            return true;
        }
    }
}
