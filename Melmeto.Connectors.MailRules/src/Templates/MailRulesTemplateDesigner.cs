/*
 * Supplies the mail-rules flavour of a template designer: default HTML, RTF and plain-text bodies
 * that put a disclaimer block between the text above and below the original-message separator,
 * plus a code-behind that derives from MailRulesImprint. For previews, it attaches a sample
 * envelope chosen by MIME type, a shared splitter and a categorizer to each imprint before the
 * base class runs. The envelopes, splitter and categorizer are built lazily on first preview and
 * then reused; LoadDefaultPreviewMessages rebuilds the envelopes and drops the categorizer.
 * Validate checks the three parts with Yes/No warnings and compares them against freshly built
 * defaults.
 */
using Melmeto.Connectors.MailRules.Features.TestPolicy;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Connectors.MailRules.Templates.Components;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Converters.DOM;
using Melmeto.Data.DOM.Html;
using Melmeto.Data.DOM.Rtf;
using Melmeto.Data.Templates;
using Melmeto.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using HtmlDocument = Melmeto.Data.DOM.Html.HtmlDocument;

namespace Melmeto.Connectors.MailRules.Templates
{
    public class MailRulesTemplateDesigner : TemplateDesigner
    {
        /// <summary>
        /// Contains the resolved preview messages to be used by the designer.
        /// </summary>
        public Dictionary<string, IEnvelope> PreviewEnvelopes { get; set; }

        /// <summary>
        /// Kept across previews so the directory properties it caches are requested and fetched
        /// once, not per preview; cleared by LoadDefaultPreviewMessages.
        /// </summary>
        internal PreviewCategorizer Categorizer { get; set; }

        private DOMSplitter domSplitter;
        /// <summary>
        /// Built on first access: the single marker string is added before Compile is called. The
        /// compiled instance is cached and handed to every previewed imprint, so the compile cost
        /// is paid once per designer.
        /// </summary>
        private DOMSplitter DOMSplitter
        {
            get
            {
                if (domSplitter == null)
                {
                    domSplitter = new DOMSplitter();
                    domSplitter.AddString("-Original Message-");
                    domSplitter.Compile();
                }

                return domSplitter;
            }
        }

        public MailRulesTemplateDesigner(Template template)
            : base(template)
        {
        }

        /// <summary>
        /// Creates the standard preview envelope data for the different parts.
        /// </summary>
        private void CreateStandardPreviewEnvelopes()
        {
            // Replaces any existing dictionary outright rather than merging, so earlier entries
            // are discarded. Each key is added once, so Add cannot hit a duplicate here.
            PreviewEnvelopes = new Dictionary<string, IEnvelope>();

            PreviewEnvelopes.Add(
                HtmlPart.MimeType,
                LoadEnvelope(Melmeto.Connectors.MailRules.Resources.TextFiles.PreviewDataHtml));

            PreviewEnvelopes.Add(
                RtfPart.MimeType,
                LoadEnvelope(Melmeto.Connectors.MailRules.Resources.TextFiles.PreviewDataRtf));

            PreviewEnvelopes.Add(
                PlainTextPart.MimeType,
                LoadEnvelope(Melmeto.Connectors.MailRules.Resources.TextFiles.PreviewDataPlainText));
        }

        /// <summary>
        /// Loads an envelope with the specified binary message data.
        /// </summary>
        /// <param name="messageData">The message data to load.</param>
        /// <returns>The loaded envelope.</returns>
        private IEnvelope LoadEnvelope(byte[] messageData)
        {
            // The stream exists only for the load; MessageProperties.Load reads it before
            // ConvertToEnvelope runs, and the using block disposes it once the envelope is
            // returned.
            using (MemoryStream ms = new MemoryStream(messageData))
            {
                MessageProperties props = MessageProperties.Load(ms);
                return TestPolicyImplementation.ConvertToEnvelope(props);
            }
        }

        protected override void UpdateImprintForPreview(Imprint i, string previewMimeType)
        {
            // The imprint passed in is expected to be a MailRulesImprint; the later property
            // assignments rely on that cast succeeding.
            MailRulesImprint imprint = i as MailRulesImprint;

            if (PreviewEnvelopes == null)
            {
                CreateStandardPreviewEnvelopes();
            }

            // The indexer throws KeyNotFoundException when previewMimeType is not one of the
            // dictionary's keys, for example a fourth MIME type, instead of falling back to
            // another envelope.
            imprint.Envelope = PreviewEnvelopes[previewMimeType];
            imprint.DOMSplitter = DOMSplitter;

            // Make sure we've got all the data we need from AD to preview
            if (Categorizer == null)
            {
                Categorizer = new PreviewCategorizer();
            }

            imprint.Categorizer = Categorizer;

            // Each property the template uses is mapped to its directory field and queued on the
            // categorizer. This must happen before Categorize and EnsurePropertiesAvailable, so
            // that all fields are requested for the sender in one pass.
            foreach (PropertyInfo prop in imprint.UsedProperties)
            {
                imprint.Categorizer.RequestCachedProperty(Melmeto.Data.Templates.Renderer.RenderPropertiesHelpers.GetADFieldFrom(prop));
            }

            // Both calls use the preview envelope's sender, so rendered directory fields show that
            // sample sender's data, not the person editing the template.
            imprint.Categorizer.Categorize(imprint.Envelope.Message.From);
            imprint.Categorizer.EnsurePropertiesAvailable(imprint.Envelope.Message.From);

            // All imprint state (envelope, splitter, categorizer and its fetched properties) is
            // assigned before this call, so it is already set when the base class runs.
            base.UpdateImprintForPreview(i, previewMimeType);
        }

        /// <summary>
        /// Creates the default body for the Plain Text part.
        /// </summary>
        /// <returns>The Plain Text part.</returns>
        protected override PlainTextPart CreatePlainTextPart()
        {
            PlainTextPart plainTextPart = new PlainTextPart();
            // Order gives the body layout: the text above the separator, then the disclaimer block
            // with blank lines on both sides, then the text below it.
            plainTextPart.AddFragment(new MessageAboveSeparator());
            plainTextPart.AddFragment(new ConstantFragment("\r\n\r\n" +
                "-----------------------------" + "\r\n" +
                "[Insert your disclaimer here]" + "\r\n" +
                "-----------------------------" + "\r\n\r\n"));
            plainTextPart.AddFragment(new MessageBelowSeparator());

            return plainTextPart;
        }

        /// <summary>
        /// Creates the default body for the Rtf part.
        /// </summary>
        /// <returns>The Rtf part.</returns>
        protected override RtfPart CreateRtfPart()
        {
            RtfPart rtfPart = new RtfPart();
            // Opening constant carries the RTF header with font and colour tables and opens the
            // outer group; the closing brace added last balances it. Without that brace the RTF
            // would have an unbalanced group.
            rtfPart.AddFragment(new ConstantFragment(
                "{\\rtf1\\ansi\\ansicpg1251\\deff0\\deflang1049" +
                "{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}}" +
                "{\\colortbl \\red0\\green0\\blue0;\\red191\\green191\\blue191;}" +
                "\\viewkind4\\uc1\\pard\\lang2057\\f0\\fs20 "));
            rtfPart.AddFragment(new MessageAboveSeparator());
            // Inside RTF the breaks must be control words (\par, \line) rather than literal
            // newlines, so the disclaimer lines use those.
            rtfPart.AddFragment(new ConstantFragment("\\par\\par " +
                "------------------------------------" + @"\line " +
                "[Insert your disclaimer here]" + @"\line " +
                "------------------------------------" + @"\par\par "));
            rtfPart.AddFragment(new MessageBelowSeparator());
            rtfPart.AddFragment(new ConstantFragment("}"));

            return rtfPart;
        }

        /// <summary>
        /// Creates the default body for the Html part.
        /// </summary>
        /// <returns>The Html part.</returns>
        protected override HtmlPart CreateHtmlPart()
        {
            HtmlPart htmlPart = new HtmlPart();
            // All fragments go onto this markup part, which is built from htmlPart; the method
            // then returns htmlPart, not the markup part.
            HtmlMarkupPart markupPart = new HtmlMarkupPart(htmlPart);
            markupPart.AddFragment(new ConstantFragment("<HTML><HEAD>\r\n"));
            markupPart.AddFragment(new ConstantFragment(
              "<!-- Template generated by Melmeto Mail Disclaimers on "));
            // The Now property of Imprint is turned into a fragment against markupPart and cast to
            // FormatableDateFragment; if the cast yields null, setting CustomFormat throws
            // NullReferenceException.
            FormatableDateFragment formattedDate =
                TemplateDesigner.CreateFragment(
                  new TemplateField(typeof(Imprint).GetProperty("Now")),
                  markupPart, false) as FormatableDateFragment;
            // hh is a 12-hour clock with no AM/PM marker, so 14:05:09 and 02:05:09 both render as
            // "02:05:09".
            formattedDate.CustomFormat = "hh:mm:ss dddd, d MMMM yyyy";
            markupPart.AddFragment(new ConstantFragment(" -->"));
            // The next fragments concatenate into one selector list followed by a single margin
            // rule; they only form valid CSS when emitted in this order.
            markupPart.AddFragment(new ConstantFragment("<STYLE><!-- /* Style Definitions */ p.ImprintUniqueID"));
            markupPart.AddFragment(new ConstantFragment(", li.ImprintUniqueID"));
            markupPart.AddFragment(new ConstantFragment(", div.ImprintUniqueID"));
            markupPart.AddFragment(new ConstantFragment(", table.ImprintUniqueID"));
            markupPart.AddFragment(new ConstantFragment("Table {" +
              "margin:0cm; " +
              "margin-bottom:.0001pt;} " +
              "div.Section1 {page:Section1;} " +
              "--></STYLE>"));
            markupPart.AddFragment(new ConstantFragment("</HEAD><BODY>"));

            // Above Separator
            markupPart.AddFragment(new ConstantFragment("<P class=ImprintUniqueID>"));
            markupPart.AddFragment(new MessageAboveSeparator());
            markupPart.AddFragment(new ConstantFragment("</P>"));

            // Empty paragraphs using &nbsp; keep a visible blank line in HTML, where an empty P
            // may collapse.
            markupPart.AddFragment(new ConstantFragment("<P class=ImprintUniqueID>&nbsp;</P>"));

            // Disclaimer
            markupPart.AddFragment(new ConstantFragment("<P class=ImprintUniqueID>"));
            markupPart.AddFragment(new ConstantFragment(
              "----------------------------<BR/>" +
              "[Insert your disclaimer here]<BR/>" +
              "----------------------------</P>"));
            // Extra space between the disclaimer and the text below the separator
            markupPart.AddFragment(new ConstantFragment("<P class=ImprintUniqueID>&nbsp;</P>"));

            // The below-separator text gets its own paragraph with the same class, so the style
            // rule covers it like the text above.
            markupPart.AddFragment(new ConstantFragment("<P class=ImprintUniqueID>"));
            // Below Separator
            markupPart.AddFragment(new MessageBelowSeparator());
            markupPart.AddFragment(new ConstantFragment("</P>"));
            markupPart.AddFragment(new ConstantFragment("</BODY></HTML>"));

            return htmlPart;
        }

        protected override CodeBehind CreateCodeBehind()
        {
            CodeBehind cb = new CodeBehind();


            // Assemblies the generated code-behind is compiled against; the Bases entry makes the
            // generated class derive from MailRulesImprint.
            cb.ReferencedAssemblies.Add("Melmeto.DirectoryServices.Dll");
            cb.ReferencedAssemblies.Add("Melmeto.Connectors.MailRules.dll");
            cb.ReferencedAssemblies.Add("Melmeto.Messaging.TemplateIntegration.Dll");
            cb.Bases.Add(typeof(MailRulesImprint).FullName);

            return cb;
        }

        /// <summary>
        /// Checks run in a fixed order: empty parts, then missing MessagePart fragments, then
        /// unmodified defaults. Answering No to any prompt returns false at once and skips the
        /// remaining checks. Yes moves on, so true means every raised warning was accepted.
        /// </summary>
        public override bool Validate()
        {
            // Check for empty body
            string htmlStripped = new HtmlDocument(Template.HtmlPart.ToString()).BODY.Text.Trim();
            if (string.IsNullOrEmpty(htmlStripped))
            {
                if (MessageBox.Show("The HTML part of this template is empty, which will " +
                    "result in HTML messages being delivered without any content. " +
                    "Is this what you want to do?", "Warning",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
            }

            // RTF is judged by its extracted text, so a document with only header groups and
            // control words counts as empty.
            string rtfStripped = new RtfDocument(Template.RtfPart.ToString()).Text.Trim();
            if (string.IsNullOrEmpty(rtfStripped))
            {
                if (MessageBox.Show("The RTF part of this template is empty, which will " +
                    "result in RTF messages being delivered without any content. " +
                    "Is this what you want to do?", "Warning",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
            }

            string plainTextStripped = Template.PlainTextPart.ToString().Trim();
            if (string.IsNullOrEmpty(plainTextStripped))
            {
                if (MessageBox.Show("The plain text part of this template is empty, which will " +
                    "result in plain text messages being delivered without any content. " +
                    "Is this what you want to do?", "Warning",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
            }

            // Check that a MessagePart fragment is present
            if (Template.HtmlPart.FindFragmentOfType(typeof(MessagePart)) == null)
            {
                if (MessageBox.Show("The HTML part of this template does not contain the " +
                    "{Original Message} field, which will result in HTML messages being " +
                    "delivered without the original message. " +
                    "Is this what you want to do?", "Warning",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
            }

            // Check that a MessagePart fragment is present
            if (Template.RtfPart.FindFragmentOfType(typeof(MessagePart)) == null)
            {
                if (MessageBox.Show("The RTF part of this template does not contain the " +
                    "{Original Message} field, which will result in RTF messages being " +
                    "delivered without the original message. " +
                    "Is this what you want to do?", "Warning",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
            }

            // Check that a MessagePart fragment is present
            if (Template.PlainTextPart.FindFragmentOfType(typeof(MessagePart)) == null)
            {
                if (MessageBox.Show("The plain text part of this template does not contain the " +
                    "{Original Message} field, which will result in plain text messages being " +
                    "delivered without the original message. " +
                    "Is this what you want to do?", "Warning",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
            }

            // Ensure that the default parts have been replaced by the user at some point
            if (htmlStripped.CompareTo(new HtmlDocument(CreateHtmlPart().ToString()).BODY.Text.Trim()) != 0)
            {
                if (rtfStripped.CompareTo(new RtfDocument(CreateRtfPart().ToString()).Text.Trim()) == 0)
                {
                    if (MessageBox.Show("The RTF part of this template has not been modified. " +
                        "This may lead to unexpected results when sending emails. " +
                        "Is this what you want to do?", "Warning",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        return false;
                    }
                }

                // Plain text is compared after Trim only, with no document parsing, matching how
                // plainTextStripped was made.
                if (plainTextStripped.CompareTo(CreatePlainTextPart().ToString().Trim()) == 0)
                {
                    if (MessageBox.Show("The plain text part of this template has not been modified. " +
                        "This may lead to unexpected results when sending emails. " +
                        "Is this what you want to do?", "Warning",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public void LoadDefaultPreviewMessages()
        {
            // Clearing the categorizer makes the next UpdateImprintForPreview build a fresh one,
            // so its cached directory data does not carry over. The envelopes, by contrast, are
            // rebuilt right away.
            Categorizer = null;
            CreateStandardPreviewEnvelopes();
        }
    }
}
