/*
 * Renders a template block as if for a different directory user. The configured source is resolved
 * to a distinguished name at render time: the sender's manager, a fixed user by GUID, a user found
 * by matching a sender field, or the sent-on-behalf-of address. The nested expandable content is
 * then rendered against an imprint and envelope built for that user. PreRenderFinal has to run
 * before RenderFinal so the sender properties that locate the other user are registered in the
 * imprint's used properties. All settings live in an OtherUsersFieldContent object, which the
 * OtherUsersFieldsContent getter creates lazily and keeps tied to this field's part, and payload
 * import and export pass straight through to it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.DirectoryServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.UI.Editors;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates.Renderer;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;
using Melmeto.DirectoryServices;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Data.Templates.Components
{
    [Serializable]
    [RequiresActiveDirectory(true)]
    [SupportedProducts(SupportedProductFlags.Desktop | SupportedProductFlags.Server | SupportedProductFlags.Legacy)]
    [InsertableComponent("OtherUsersField", "Melmeto.Data.Templates.Components.OtherUsersField")]
    [XmlInclude(typeof(OtherUsersFieldContent))]
    public sealed class OtherUsersField : InsertableComponent, IFragmentEditor, IHasPayload, ICopy<OtherUsersField>, IHaveFragments
    {
        /// <summary>
        /// Backing store for OtherUsersFieldsContent; read it through the property, which creates
        /// it on first use and reattaches the part.
        /// </summary>
        private OtherUsersFieldContent _otherUsersFieldContent;
        private bool _treatAsMarkup;

        private readonly string _defaultDisplayName = Localize.OtherUsersField_DefaultDisplayName;
        /// <summary>
        /// Reads the sender's manager attribute from the directory; PreRenderFinal registers this
        /// same instance and RenderFinal reads its value back from the imprint.
        /// </summary>
        private readonly AdFieldPropertyInfo _managerPropInfo = new AdFieldPropertyInfo("Manager") { ADField = "manager", UserPropertySource = "AD", UserProperty = "manager" };
        /// <summary>
        /// Read from the message envelope rather than the directory; its value is the SMTP address
        /// that GetUserDnFromSMTP turns into a distinguished name.
        /// </summary>
        private readonly AdFieldPropertyInfo _sentOnBehalfOfPropInfo = new AdFieldPropertyInfo("Envelope") { UserPropertySource = "Envelope", UserProperty = "MessageSentOnBehalfOf" };

        public OtherUsersField()
        {
            DisplayName = _defaultDisplayName;
        }

        public OtherUsersField(PartBase part)
            : base(part)
        {
            DisplayName = _defaultDisplayName;
        }

        /// <summary>
        /// Used by Clone: the content is deep-cloned through its own Clone, so changing the copy's
        /// source settings or nested fragments does not touch this instance.
        /// </summary>
        public OtherUsersField(OtherUsersField other)
            : base(other)
        {
            OtherUsersFieldsContent = (OtherUsersFieldContent)other.OtherUsersFieldsContent.Clone();
            TreatContentAsMarkup = other.TreatContentAsMarkup;
        }

        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as OtherUsersField);
        }

        /// <summary>
        /// Copies only what the base CopyFrom copies; when InternalCopyFrom gets an object of
        /// another type, its as-cast passes null on to the base.
        /// </summary>
        public void CopyFrom(OtherUsersField other)
        {
            base.CopyFrom(other);
        }

        [LocalizedDisplayName(typeof(OtherUsersField), "OtherUsersField_Content_DisplayName")]
        [LocalizedDescription(typeof(OtherUsersField), "OtherUsersField_Content_Description")]
        [LocalizedCategory(typeof(OtherUsersField), "OtherUsersField_Content_Category")]
        [Editor("Melmeto.Common.UI.Editors.OtherUsersFieldComponentUITypeEditor, Melmeto.Common.UI.Editors, Culture=neutral", typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(OtherUsersFieldContentTypeConverter))]
        public OtherUsersFieldContent OtherUsersFieldsContent
        {
            // Creates the content with this field's part on first access, and assigns the part
            // again whenever the content reports none, as after deserialization, because the
            // content's weak part reference is not serialized.
            get
            {
                if (_otherUsersFieldContent == null)
                {
                    _otherUsersFieldContent = new OtherUsersFieldContent(Part);
                }

                if (_otherUsersFieldContent.Part == null)
                {
                    _otherUsersFieldContent.Part = Part;
                }
                return _otherUsersFieldContent;
            }
            set
            {
                _otherUsersFieldContent = value;
                // Refreshing the type descriptor makes property grids query this component's
                // properties again after the content object is replaced.
                TypeDescriptor.Refresh(this);
            }
        }

        [LocalizedDefaultValue(typeof(OtherUsersField), "OtherUsersField_DefaultDisplayName")]
        [Browsable(false)]
        public override string DisplayName
        {
            get
            {
                return _defaultDisplayName;
            }
        }

        public override string Category
        {
            get { return Localize.OtherUsersField_Category; }
        }

        public override string CategorySort
        {
            get { return "999"; }
        }

        public override string Description
        {
            get { return Localize.OtherUsersField_Content_Description; }
        }

        public override Icon Icon
        {
            get { return Icons.ActiveDirectory; }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new OtherUsersField(part);
        }

        /// <summary>
        /// Registers the properties needed to render, first those of the nested content and then
        /// the one that locates the other user. The User source adds nothing because its GUID is
        /// stored in the content; the Field source registers the sender field whose value
        /// GetUserDNFromFields later matches.
        /// </summary>
        public override void PreRenderFinal(RenderedImprint imprint)
        {
            OtherUsersFieldsContent.Content.PreRenderFinal(imprint);
            if (OtherUsersFieldsContent.UserSource == OtherUsersFieldContent.OtherUserSource.Manager)
            {
                imprint.UsedProperties.Add(_managerPropInfo);
            }
            else if (OtherUsersFieldsContent.UserSource == OtherUsersFieldContent.OtherUserSource.Field)
            {
                imprint.UsedProperties.Add(new AdFieldPropertyInfo(OtherUsersFieldsContent.QuerySenderField));
            }
            else if(OtherUsersFieldsContent.UserSource == OtherUsersFieldContent.OtherUserSource.SentOnBehalfOf)
            {
                imprint.UsedProperties.Add(_sentOnBehalfOfPropInfo);
            }
        }

        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            // In design mode the base rendering is used and no directory lookup takes place.
            if (imprint.RenderMode == RenderedImprint.RenderModeEnum.Design)
            {
                base.RenderFinal(writer, imprint);
                return;
            }

            var previewDN = string.Empty;

            // Each case yields the other user's distinguished name; a source not listed here
            // leaves previewDN empty.
            switch (OtherUsersFieldsContent.UserSource)
            {
                case OtherUsersFieldContent.OtherUserSource.Manager:
                    previewDN = imprint.GetStringValue(_managerPropInfo);
                    break;
                case OtherUsersFieldContent.OtherUserSource.User:
                    previewDN = GetUserDNFromGuid(OtherUsersFieldsContent.UserGuid);
                    break;
                case OtherUsersFieldContent.OtherUserSource.Field:
                    previewDN = GetUserDNFromFields(imprint);
                    break;
                case OtherUsersFieldContent.OtherUserSource.SentOnBehalfOf:
                    previewDN = GetUserDnFromSMTP(imprint.GetStringValue(_sentOnBehalfOfPropInfo));
                    break;
            }

            // Null or empty means the other user was not found, or directory access is off for the
            // User source, so nothing is written, not even the style wrapper.
            if (string.IsNullOrEmpty(previewDN))
            {
                return;
            }

            // The content is rendered against a copy of the imprint pointed at the other user; it
            // is pre-rendered again against that copy, and the envelope is built from the resolved
            // name and the original imprint's used properties.
            var newImprint = new RenderedImprint(imprint) { PreviewUserDN = previewDN, RenderMode = RenderedImprint.RenderModeEnum.Final };
            OtherUsersFieldsContent.Content.PreRenderFinal(newImprint);
            newImprint.Envelope = Melmeto.Data.Templates.Renderer.RenderEnvelope.CreateEnvelope(previewDN, imprint.UsedProperties);

            // Output of the nested content is wrapped in this field's character style until the
            // using block ends.
            using (new Style.StyleEncapsulator(writer, this.CharacterStyle))
            {
                OtherUsersFieldsContent.Content.RenderFinal(writer, newImprint, TreatContentAsMarkup);
            }
        }

        /// <summary>
        /// Applies the designer's rules on allowed fragment types to the fragments nested inside
        /// this field's content.
        /// </summary>
        public void RemoveUnsupportedFragments(TemplateDesigner designer, PartType partType, System.Collections.Generic.List<Type> specifiedTypes)
        {
            designer.RemoveUnsupportedFragments(OtherUsersFieldsContent.Content.SerializableFragments, partType, specifiedTypes);
        }

        /// <summary>
        /// Builds an LDAP equality filter from the find-by attribute and the sender's value of the
        /// chosen field, and returns the first matching entry's distinguished name. Example:
        /// find-by property mail and sender value a(b give the filter (mail=a\28b). Returns null
        /// when the sender value is empty or no entry matches.
        /// </summary>
        string GetUserDNFromFields(RenderedImprint imprint)
        {
            string qFindByFieldName = OtherUsersFieldsContent.QueryFindByField.UserProperty;
            string qSenderFieldValue = imprint.GetStringValue(new AdFieldPropertyInfo(OtherUsersFieldsContent.QuerySenderField));

            if (string.IsNullOrEmpty(qSenderFieldValue))
            {
                return null;
            }

            var sb = new System.Text.StringBuilder();
            sb.Append("(");
            sb.Append(qFindByFieldName);
            sb.Append("=");
            sb.Append(EscapeLdapFilterValue(qSenderFieldValue));
            sb.Append(")");

            var result = LocalDirectoryEntrySet.Create(sb.ToString(), new System.Collections.Specialized.StringCollection(), new SortOption());
            if (result.Count > 0)
            {
                return result[0].DistinguishedName;
            }

            return null;
        }

        /// <summary>
        /// Escapes the five characters that are special in LDAP filter values as a backslash plus
        /// two hex digits, per RFC 4515; for example x*y becomes x\2ay, and all other characters
        /// pass through unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            var escaped = new System.Text.StringBuilder();
            foreach (var ch in value)
            {
                switch (ch)
                {
                    case '\\':
                        escaped.Append("\\5c");
                        break;
                    case '*':
                        escaped.Append("\\2a");
                        break;
                    case '(':
                        escaped.Append("\\28");
                        break;
                    case ')':
                        escaped.Append("\\29");
                        break;
                    case '\0':
                        escaped.Append("\\00");
                        break;
                    default:
                        escaped.Append(ch);
                        break;
                }
            }
            return escaped.ToString();
        }

        string GetUserDNFromGuid(Guid user)
        {
            // An empty string here makes RenderFinal skip the field.
            if (!DirectoryServicesSettings.ActiveDirectoryEnabled) return string.Empty;

            return LocalDirectoryEntry.Create(user).DistinguishedName;
        }

        /// <summary>
        /// Looks the user up by SMTP address; a null or empty address returns null, which
        /// RenderFinal treats as nothing to render.
        /// </summary>
        private string GetUserDnFromSMTP(string smtpAddress)
        {
            if (string.IsNullOrEmpty(smtpAddress))
            {
                return null;
            }

            return LocalDirectoryEntry.Create("SMTP", smtpAddress).DistinguishedName;
        }

        public override object Clone()
        {
            return new OtherUsersField(this);
        }

        [Browsable(false)]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override PartBase Part
        {
            get { return base.Part; }
            set { base.Part = value; }
        }

        [LocalizedDisplayName(typeof(ExpandableField), "ExpandableField_TreatConstantsAsMarkup_DisplayName")]
        [LocalizedDescription(typeof(ExpandableField), "ExpandableField_TreatConstantsAsMarkup_Description")]
        [LocalizedCategory(typeof(ExpandableField), "ExpandableField_TreatConstantsAsMarkup_Category")]
        [DefaultValue(false)]
        public bool TreatContentAsMarkup
        {
            get { return _treatAsMarkup; }
            set
            {
                _treatAsMarkup = value;
                FireChanged();
            }
        }

        #region Smart Tag Mechanism

        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool HasSmartTag
        {
            get
            {
                return true;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowSmartTagOnNew
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This overload returns OK without showing any editor.
        /// </summary>
        public DialogResult ShowSmartTag(int top, int left)
        {
            return DialogResult.OK;
        }

        public DialogResult ShowSmartTag()
        {
            // The property is looked up by its name as a string, so renaming
            // OtherUsersFieldsContent breaks the smart tag; a cancelled edit returns Cancel.
            if (!Fragment.EditProperty(this, typeof(OtherUsersField).GetProperty("OtherUsersFieldsContent")))
            {
                return DialogResult.Cancel;
            }

            return DialogResult.OK;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Because the content is set to null after disposal, a later read of
                // OtherUsersFieldsContent builds a fresh default content object.
                OtherUsersFieldsContent.Dispose();
                OtherUsersFieldsContent = null;
            }
            base.Dispose(disposing);
        }

        #region IHasPayload implementation

        public bool ExportPayload(PolicyProcessingEngine.Export.IPayloadHandler payloadHandler)
        {
            // Export and import are handled entirely by the nested content.
            return OtherUsersFieldsContent.Content.ExportPayload(payloadHandler);
        }

        public void ImportPayload(PolicyProcessingEngine.Export.IPayloadHandler payloadHandler)
        {
            OtherUsersFieldsContent.Content.ImportPayload(payloadHandler);
        }

        #endregion
    }
}
