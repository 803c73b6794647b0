using System;
using System.Collections.Generic;
using Melmeto.Data.Converters;
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine;
using Melmeto;
using Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram;
using Melmeto.Connectors.OutlookSettings;
using Melmeto.Connectors.OutlookSettings.Signatures;
using Melmeto.Diagnostics;
using Melmeto.Compression;
using Melmeto.Data.DOM.Html;
using Melmeto.Data.Templates.Specialized;
using Melmeto.Data.Templates;

namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// Represents a signature generated from the options specified in the editor and the template
    /// used.  Available writer output modes are RTF, HTML and PlainText.
    /// </summary>
    [Serializable]
    public class Signature : IDisposable, ICloneable
    {
        /// <summary>
        /// The MulticoreTextWriter making up the signature
        /// </summary>
        MulticoreTextWriter _multicoreWriter;

        /// <summary>
        /// The SignatureOptions of this signature
        /// </summary>
        SignatureOptions _signatureOptions;

        /// <summary>
        /// Disposes the writer holding the signature output and releases it.
        /// </summary>
        public void Dispose()
        {

            // Writer is null on an instance built with the parameterless constructor, so it is
            // checked before disposal. Dispose can be called again, because the writer field is
            // cleared afterwards.
            if (Writer != null)
                Writer.Dispose();
            _multicoreWriter = null;
        }

        public Signature()
        {
            // Every new instance gets a fresh SequenceId. Clone copies it across, so a clone keeps
            // the id of its source.
            SequenceId = Guid.NewGuid();
        }

        public Signature(Signatures.Options options, string displayName, string templateName, OutlookUser user) : this()
        {
            // A null options argument gives default SignatureOptions; the three-argument
            // constructor relies on this.
            _signatureOptions = new SignatureOptions(options);

            AddDisclaimers = true;
            AddCampaigns = true;
            TemplateName = templateName;
            // Options must be created before the HTML writer below, because that writer is built
            // from it.
            Options.Name = displayName;
            _multicoreWriter = new MulticoreTextWriter();
            // The false argument builds a non-OWA writer. OWA signatures swap in their own writer
            // after construction.
            _multicoreWriter.HtmlTextWriter = new HtmlTextWriterWithSettings(Options, user.Operation, user.SignatureFolder, false);
        }

        public Signature(string displayName, string templateName, OutlookUser user) : this(null, displayName, templateName, user)
        {
            //empty
        }

        /// <summary>
        /// Should disclaimers be added to the signature
        /// </summary>
        public bool AddDisclaimers { get; set; }

        /// <summary>
        /// Should campaigns be added to the signature
        /// </summary>
        public bool AddCampaigns { get; set; }

        /// <summary>
        /// The SignatureOptions used to generate the signature
        /// </summary>
        public SignatureOptions Options
        {
            get { return _signatureOptions; }
            set { _signatureOptions = value; }
        }

        /// <summary>
        /// The name of the template used for the signature
        /// </summary>
        [XmlIgnore]
        public string TemplateName 
        { 
            get; 
            protected set; 
        }

        /// <summary>
        /// The MulticoreTextWriter that the signature is outputted in
        /// </summary>
        public MulticoreTextWriter Writer
        {
            get { return _multicoreWriter; }
            protected set { _multicoreWriter = value; }
        }

        /// <summary>
        /// The RTF version of the signature
        /// </summary>
        public string RTFPart
        {
            // RTFPart, HTMLPart, Images and TextPart all read through Writer and throw if it is
            // null, as it is after Dispose or with the parameterless constructor.
            get { return Writer.RtfTextWriter.ToString(); }
        }

        /// <summary>
        /// The HTML version of the signature
        /// </summary>
        public virtual string HTMLPart
        {
            get { return Writer.HtmlTextWriter.ToString(); }
        }

        /// <summary>
        /// The embedded image objects used by the signature and to 
        /// be sent in a mail
        /// </summary>
        [XmlIgnore]
        public List<EmbeddedImage> Images
        {
            get { return Writer.HtmlTextWriter.Images; }
        }

        /// <summary>
        /// The plain-text version of the signature
        /// </summary>
        public string TextPart
        {
            get { return Writer.PlainTextWriter.ToString(); }
        }

        /// <summary>
        /// Gets or sets the sequence id.
        /// </summary>
        /// <value>The sequence id.</value>
        internal Guid SequenceId { get; set; }

        #region ICloneable Members

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            Signature signature = new Signature();
            signature.SequenceId = this.SequenceId;
            signature.Options = this.Options.Clone() as SignatureOptions;
            signature.TemplateName = TemplateName;
            signature.AddCampaigns = this.AddCampaigns;
            signature.AddDisclaimers = this.AddDisclaimers;
            signature.Writer = new MulticoreTextWriter();
            // The cast assumes the source writer is an HtmlTextWriterWithSettings; otherwise the
            // next line dereferences null.
            HtmlTextWriterWithSettings htmlTextWriter = this.Writer.HtmlTextWriter as HtmlTextWriterWithSettings;
            // The new writer is bound to the cloned Options, not the source's, so later option
            // changes on either copy stay separate.
            HtmlTextWriterWithSettings outputTextWriter = new HtmlTextWriterWithSettings(signature.Options, htmlTextWriter.Operation, htmlTextWriter.SignatureFolder, htmlTextWriter.OWA);
            signature.Writer.HtmlTextWriter = outputTextWriter;
            // HTMLPart is virtual, so this copies whatever the runtime type returns.
            signature.Writer.HtmlTextWriter.BaseWriter.Write(this.HTMLPart);
            signature.Writer.RtfTextWriter.BaseWriter.Write(this.RTFPart);
            signature.Writer.PlainTextWriter.BaseWriter.Write(this.TextPart);
            // The image list is shared item by item; the list is new but its EmbeddedImage entries
            // are the same objects.
            signature.Writer.HtmlTextWriter.Images.AddRange(this.Images);
            return signature;
        }

        #endregion
    }
}
