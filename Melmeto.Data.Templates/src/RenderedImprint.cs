/*
 * Renders a template's HTML, RTF and plain-text parts for one message or user, supplying field
 * values through an IRenderProperties object that is built lazily and chosen by RenderMode. The
 * first read of a value builds that object: it pre-renders the parts to collect UsedProperties,
 * then loads values from the envelope, directory user, SMTP address or preview DN, in that
 * priority. Changing RenderMode, UseOriginalBody or UseSenderAsFrom disposes an already built
 * lookup so the next read rebuilds it with the new settings. Dispose releases the parts and the
 * lookup.
 */
using Melmeto.Common;
using Melmeto.Common.Gallery;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.DOM;
using Melmeto.Data.Templates.Renderer;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.DirectoryServices;
using Melmeto.Diagnostics;
using Melmeto.Messaging;
using Melmeto.TemplateEditor.Templates;
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.Reflection;
using Melmeto.Common.Imaging;


namespace Melmeto.Data.Templates
{
    public class RenderedImprint : Imprint, IDisposable
    {
        public enum RenderModeEnum
        {
            Unknown,
            Design,
            Final,
            Preview
        }

        /// <summary>
        /// Per-instance identifier, used as the properties' UniqueIdentifier when no template is
        /// set.
        /// </summary>
        private readonly Guid _uniqueIdentifier = Guid.NewGuid();
        private List<PropertyInfo> _usedProperties;
        /// <summary>
        /// Built on first use of FieldLookUp, replaced by ResetFieldLookup and set to null by
        /// Dispose.
        /// </summary>
        private Melmeto.Common.Lazy<IRenderProperties> _fieldLookUp;
        private RenderModeEnum _renderMode = RenderModeEnum.Final;
        private Encoding _bodyEncoding;
        private bool _useSenderAsFrom = true;
        private bool _useOriginalBody = true;
        /// <summary>
        /// Cached after the first read; when MessageEncoding returns null the value falls back to
        /// UTF-8, and that fallback is cached too, so the body is not inspected again.
        /// </summary>
        public Encoding BodyEncoding
        {
            get
            {
                if (_bodyEncoding == null)
                {
                    _bodyEncoding = MessageEncoding.GetInputBodyEncoding(Message.Body);
                }
                if (_bodyEncoding == null)
                {
                    _bodyEncoding = Encoding.UTF8;
                }
                return _bodyEncoding;
            }
        }

        /// <summary>
        /// Read by BodyEncoding; set directly or through the Envelope setter.
        /// </summary>
        public IMessage Message { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        public bool UseOriginalBody
        {
            get { return _useOriginalBody; }
            set
            {
                if (_useOriginalBody != value)
                {
                    _useOriginalBody = value;
                    ResetFieldLookup();
                }
            }
        }

        public string SmtpAddress
        {
            get { return _smtpAddress; }
            set { _smtpAddress = value; }
        }
        private string _smtpAddress;
        private IEnvelope _envelope;

        public IEnvelope Envelope
        {
            get { return _envelope; }
            set
            {
                _envelope = value;
                if (_envelope == null)
                {
                    return;
                }
                // A non-null envelope also replaces Message with its own message; a null envelope
                // leaves Message as it was.
                Message = _envelope.Message;
                // A missing sender, directory entry or object GUID is only traced; the envelope is
                // kept either way.
                if (_envelope.Sender == null)
                {
                    ExDebug.Print("mailrulesimprint", () => "sender null");
                    return;
                }
                if (_envelope.Sender.DirectoryEntry == null)
                {
                    ExDebug.Print("mailrulesimprint", () => "dirent null");
                    return;
                }
                if (_envelope.Sender.DirectoryEntry.ObjectGuid == Guid.Empty)
                {
                    ExDebug.Print("mailrulesimprint", () => "guid empty");
                }
            }
        }

        public Operation Operation { get; set; }

        public string PreviewUserDN { get; set; }

        public LocalDirectoryEntry User { get; set; }

        public MailUser Recipient { get; set; }

        public RenderedImprint()
        {
            _fieldLookUp = CreateLazyFieldLookup();
        }

        /// <summary>
        /// Copies the rendering settings but not the template or its parts. Envelope is assigned
        /// before Message, so other.Message wins even if it differs from the envelope's message.
        /// </summary>
        public RenderedImprint(RenderedImprint other) : this()
        {
            RenderMode = other.RenderMode;
            PreviewUserDN = other.PreviewUserDN;
            SmtpAddress = other.SmtpAddress;
            User = other.User;
            Categorizer = other.Categorizer;
            Envelope = other.Envelope;
            Message = other.Message;
            Operation = other.Operation;
            Recipient = other.Recipient;
            DOMSplitter = other.DOMSplitter;
            UseSenderAsFrom = other.UseSenderAsFrom;
            UseOriginalBody = other.UseOriginalBody;
        }

        /// <summary>
        /// Stores the part in the slot matching its runtime type, so Part returns it; a part of any
        /// other type leaves all slots empty.
        /// </summary>
        public RenderedImprint(PartBase part) : this()
        {
            if (part is HtmlPart)
            {
                HtmlPart = part as HtmlPart;
            }
            if (part is RtfPart)
            {
                RtfPart = part as RtfPart;
            }
            if (part is PlainTextPart)
            {
                PlainTextPart = part as PlainTextPart;
            }
        }

        public RenderModeEnum RenderMode
        {
            get { return _renderMode; }
            set
            {
                if (_renderMode == value)
                {
                    return;
                }
                _renderMode = value;
                ResetFieldLookup();
            }
        }

        /// <summary>
        /// Acts only once a lookup has been built, disposing it and installing a fresh lazy one.
        /// Only RenderMode, UseOriginalBody and UseSenderAsFrom call this, so changing Envelope,
        /// User, SmtpAddress, PreviewUserDN, Recipient, Categorizer or DOMSplitter after values
        /// have been read does not affect the existing lookup.
        /// </summary>
        private void ResetFieldLookup()
        {
            if (_fieldLookUp.IsValueCreated)
            {
                if (_fieldLookUp.Value != null)
                {
                    _fieldLookUp.Value.Dispose();
                }
                _fieldLookUp = CreateLazyFieldLookup();
            }
        }

        public override List<PropertyInfo> UsedProperties
        {
            get
            {
                // The list is assigned before PreRender, so any read of UsedProperties made while
                // the parts pre-render gets this same list instead of starting another pre-render.
                if (_usedProperties == null)
                {
                    _usedProperties = new List<PropertyInfo>();
                    PreRender();
                }
                return _usedProperties;
            }
        }

        public PartBase Part
        {
            // Returns the first part present, in the order HTML, RTF, plain text, or null.
            get
            {
                if (HtmlPart != null)
                {
                    return HtmlPart;
                }
                if (RtfPart != null)
                {
                    return RtfPart;
                }
                if (PlainTextPart != null)
                {
                    return PlainTextPart;
                }
                return null;
            }
        }

        public HtmlPart HtmlPart { get; private set; }

        public RtfPart RtfPart { get; private set; }

        public PlainTextPart PlainTextPart { get; private set; }

        public override Template Template
        {
            get
            {
                return base.Template;
            }
            set
            {
                // Each part is cloned, so rendering and disposal here work on copies and leave the
                // template's own parts untouched.
                HtmlPart = (HtmlPart)value.HtmlPart.Clone();
                RtfPart = (RtfPart)value.RtfPart.Clone();
                PlainTextPart = (PlainTextPart)value.PlainTextPart.Clone();
                base.Template = value;
                if (Template.TemplateMonikerProvider != null &&
                    Template.TemplateMonikerProvider.Host != null)
                {
                    TemplateConstants.TemplateLibraryPath = Template.TemplateMonikerProvider.Host.GalleryFolder;
                }
            }
        }

        public Guid UniqueIdentifier
        {
            get { return _uniqueIdentifier; }
        }

        public DOMSplitter DOMSplitter { get; set; }

        public CategorizerBase<string, MailUser> Categorizer { get; set; }

        public bool UseSenderAsFrom
        {
            get { return _useSenderAsFrom; }
            set
            {
                if (_useSenderAsFrom != value)
                {
                    _useSenderAsFrom = value;
                    ResetFieldLookup();
                }
            }
        }

        /// <summary>
        /// Reading this triggers the lazy build, so pre-rendering, properties creation and loading
        /// of user values all happen on the first access.
        /// </summary>
        private IRenderProperties FieldLookUp
        {
            get
            {
                return _fieldLookUp.Value;
            }
        }

        /// <summary>
        /// Passes this imprint to each present part's PreRenderFinal; UsedProperties and
        /// UpdateUserProperties call this right after creating the empty list.
        /// </summary>
        private void PreRender()
        {
            if (HtmlPart != null)
            {
                HtmlPart.PreRenderFinal(this);
            }
            if (RtfPart != null)
            {
                RtfPart.PreRenderFinal(this);
            }
            if (PlainTextPart != null)
            {
                PlainTextPart.PreRenderFinal(this);
            }
        }

        private void UpdateUserProperties(IRenderProperties renderProperties)
        {
            if (_usedProperties == null)
            {
                _usedProperties = new List<PropertyInfo>();
                PreRender();
            }
            // Uses the first available identity: Envelope, then User, then SmtpAddress, then
            // PreviewUserDN, which may itself be null or empty.
            if (Envelope != null)
            {
                UpdateUserProperties(renderProperties, Envelope);
                return;
            }
            if (User != null)
            {
                UpdateUserProperties(renderProperties, User);
                return;
            }
            if (SmtpAddress != null)
            {
                UpdateUserProperties(renderProperties, new SmtpMailAddress(SmtpAddress));
                return;
            }
            UpdateUserProperties(renderProperties, PreviewUserDN);
        }

        /// <summary>
        /// Builds an envelope from a distinguished name and requests the properties collected by
        /// pre-rendering.
        /// </summary>
        private void UpdateUserProperties(IRenderProperties renderProperties, string user)
        {
            UpdateUserProperties(renderProperties, RenderEnvelope.CreateEnvelope(user, _usedProperties));
        }

        /// <summary>
        /// An SMTP address gives an envelope built without the used-property list.
        /// </summary>
        private void UpdateUserProperties(IRenderProperties renderProperties, MailAddress smtpAddress)
        {
            UpdateUserProperties(renderProperties, RenderEnvelope.CreateEnvelope(smtpAddress));
        }

        private void UpdateUserProperties(IRenderProperties renderProperties, LocalDirectoryEntry user)
        {
            UpdateUserProperties(renderProperties, RenderEnvelope.CreateEnvelope(user.DistinguishedName, UsedProperties));
        }

        private void UpdateUserProperties(IRenderProperties renderProperties, IEnvelope envelope)
        {
            renderProperties.UpdateProperties(envelope, UsedProperties);
        }

        private Melmeto.Common.Lazy<IRenderProperties> CreateLazyFieldLookup()
        {
            return new Melmeto.Common.Lazy<IRenderProperties>(() =>
            {
                // Previewing a specific user switches to Final before CreateUserProperties runs,
                // so Preview with PreviewUserDN set gives FinalRenderProperties, and RenderMode
                // afterwards reads Final.
                if (!string.IsNullOrEmpty(PreviewUserDN) && RenderMode == RenderModeEnum.Preview)
                {
                    RenderMode = RenderModeEnum.Final;
                }
                var props = CreateUserProperties();
                UpdateUserProperties(props);
                return props;
            }, false
           );
        }
    

        private IRenderProperties CreateUserProperties()
        {

            IRenderProperties props;
            // Unknown gives null; SetValue and GetStringValue check for that, and GetStringValue
            // then returns an empty string.
            switch (RenderMode)
            {
                case RenderModeEnum.Design:
                    props = new DesignRenderProperties();
                    break;
                case RenderModeEnum.Preview:
                    props = new PreviewRenderProperties();
                    break;
                case RenderModeEnum.Final:
                    props = new FinalRenderProperties();
                    break;
                default:
                    props = null;
                    break;
            }
            if (props != null)
            {
                props.Categorizer = Categorizer;
                props.DomSplitter = DOMSplitter;
                props.UseOriginalBody = UseOriginalBody;
                props.UseSenderAsFrom = UseSenderAsFrom;
                // The template's gallery Id identifies the render when a template is set;
                // otherwise the per-instance Guid is used.
                props.UniqueIdentifier = Template != null ? ((IGalleryEntry)Template).Id : UniqueIdentifier;
                props.Recipient = Recipient;
            }
            return props;
        }

        public void SetValue(PropertyInfo propertyInfo, object value)
        {
            if (FieldLookUp != null)
            {
                FieldLookUp.SetValue(propertyInfo, value);
            }
        }

        public string GetStringValue(PropertyInfo propertyInfo)
        {
            if (FieldLookUp != null)
            {
                return FieldLookUp.GetString(propertyInfo);
            }
            return string.Empty;
        }

        public MarkupImage GetMarkupImage(PropertyInfo propertyInfo)
        {
            return FieldLookUp.GetImage(propertyInfo);
        }

        public DateTime? GetDateTime(PropertyInfo propertyInfo)
        {
            return FieldLookUp.GetDateTime(propertyInfo);
        }

        public IFormatWriter GetFormatWriter(PropertyInfo propertyInfo)
        {
            return FieldLookUp.GetFormatWriter(propertyInfo);
        }

        public bool? GetBoolean(PropertyInfo propertyInfo)
        {
            return FieldLookUp.GetBoolean(propertyInfo);
        }

        public int? GetInteger(PropertyInfo propertyInfo)
        {
            return FieldLookUp.GetInteger(propertyInfo);
        }

        /// <summary>
        /// In all three Render overloads DocumentComplete is set even when the matching part is
        /// absent and nothing is written.
        /// </summary>
        public override void Render(HtmlTextWriter htmlTextWriter)
        {
            if (HtmlPart != null)
            {
                HtmlPart.RenderFinal(htmlTextWriter, this);
            }
            htmlTextWriter.DocumentComplete = true;
        }

        public override void Render(PlainTextWriter plainTextWriter)
        {
            if (PlainTextPart != null)
            {
                PlainTextPart.RenderFinal(plainTextWriter, this);
            }
            plainTextWriter.DocumentComplete = true;
        }

        public override void Render(RtfTextWriter rtfTextWriter)
        {
            if (RtfPart != null)
            {
                RtfPart.RenderFinal(rtfTextWriter, this);
            }
            rtfTextWriter.DocumentComplete = true;
        }

        /// <summary>
        /// Builds a separate properties object with the current settings instead of the cached
        /// lookup, and disposes it after listing fields; no user values are loaded into it.
        /// </summary>
        public List<IInsertableObject> GetFields(List<Type> specifiedTypes, List<string> specifiedSources)
        {
            using (IRenderProperties props = CreateUserProperties())
            {

                return props.GetFields(specifiedTypes, specifiedSources);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Parts are disposed and cleared, the base Template is cleared directly so the overriding
        /// setter's cloning is skipped, and the lookup is disposed only if it was built.
        /// </summary>
        public new void Dispose()
        {
            if (HtmlPart != null)
            {
                HtmlPart.Dispose();
                HtmlPart = null;
            }
            if (RtfPart != null)
            {
                RtfPart.Dispose();
                RtfPart = null;
            }
            if (PlainTextPart != null)
            {
                PlainTextPart.Dispose();
                PlainTextPart = null;
            }
            base.Template = null;
            if (_fieldLookUp != null)
            {
                if (_fieldLookUp.IsValueCreated)
                {
                    _fieldLookUp.Value.Dispose();
                }
                _fieldLookUp = null;
            }
        }

        #endregion
    }
}
