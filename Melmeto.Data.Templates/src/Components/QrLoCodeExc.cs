/*
 * Provides a template component that turns rendered text into a QR code bitmap, optionally
 * combined with a logo, and writes it out as a hyperlinked image for HTML output. The component
 * holds one full QR specification; the alt text, hyperlink, logo URL and text to encode are
 * expandable fields kept inside it, while the title is held separately. Each field setter unhooks
 * the old field's FragmentChanged handler, binds the new field to the component's Part and raises
 * a change. RenderFinal resolves the logo, renders the text to plain text under a preview imprint,
 * and cleans SMS and MeCard text. It then builds a padded code bitmap and wraps it in a
 * hyperlinked image. ExportPayload and ImportPayload move a constant file-based logo through a
 * payload handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.Imaging;
using Melmeto.Common.UI.Editors;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.Attributes;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Renderer.Interfaces;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.QRCode.Windows.Arty;
using Melmeto.QRCode.Windows.Arty.Cells;
using Melmeto.QRCode.Windows.Arty.QrLoCoding;
using Localize = Melmeto.Data.Templates.Resources.Localize;
using Icons = Melmeto.Data.Templates.Resources.Icons;
using System.Collections.Generic;

namespace Melmeto.Data.Templates.Components
{
    using System;

    /// <summary>
    /// Serialized as XML with the specification and expandable field types included, so the four
    /// fields stored inside the specification are saved with it. Title travels on its own.
    /// </summary>
    [Serializable]
    [SupportedProducts(SupportedProductFlags.NewWebConsole | SupportedProductFlags.OldWebConsole | SupportedProductFlags.OtherEditor)]
    [Renderer.Helpers.InsertableComponent("QrLoCode", "Melmeto.Data.Templates.Components.QrLoCodeExc")]
    [TypeConverter(typeof (QrLoCodeExcTypeConverter))]
    [XmlInclude(typeof(QrLoCodeFullSpecification))]
    [XmlInclude(typeof(ExpandableField))]
    public sealed class QrLoCodeExc : InsertableComponent, IInsertableComponent, IFragmentEditor, IHasPayload, ICopy<QrLoCodeExc>, IHaveFragments
    {
        /// <summary>
        /// Backing store for the specification. The four field properties read and write through
        /// it, and the size and padding properties dereference it without a null check.
        /// </summary>
        private QrLoCodeFullSpecification _qrLoCodeFullSpecification;

        /// <summary>
        /// Title is the only expandable field kept outside the specification, so replacing the
        /// specification leaves it in place and the copy paths clone it separately.
        /// </summary>
        private ExpandableField _title;

        /// <summary>
        /// Field prefixes matched by RemoveEmptyMeCardFields; matching is case sensitive and
        /// applies anywhere in the text, not only at field starts.
        /// </summary>
        public const string MeCardAdr = "ADR:";
        public const string MeCardEmail = "EMAIL:";
        public const string MeCardHeader = "MECARD:";
        public const string MeCardTel = "TEL:";
        /// <summary>
        /// Six-character prefix that marks text for EnforceSmsTextContentLengthLimit; text must
        /// start with it exactly, lower case included.
        /// </summary>
        public const string SmsPrefix = "smsto:";
        /// <summary>
        /// Defaults used by SetSpecToDefault: 20 pixels of padding on every side and 360 as both
        /// the code and logo target width.
        /// </summary>
        private const int DefaultPadding = 20;
        private const int DefaultSize = 360;
        /// <summary>
        /// Used only as the number of comma-collapsing passes in RemoveEmptyMeCardFields.
        /// </summary>
        private const int MaxCellSize = 6;

        /// <summary>
        /// Reads as null when there is no specification, and in that case the setter returns
        /// without storing the value or raising a change.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpandableField AltText
        {
            get
            {
                return QrLoCodeFullSpecification == null ? null : QrLoCodeFullSpecification.AltText;
            }

            set
            {
                if (QrLoCodeFullSpecification == null)
                {
                    return;
                }

                if (QrLoCodeFullSpecification.AltText != null)
                {
                    // The old field is unhooked first so a replaced field can no longer raise
                    // changes on this component.
                    QrLoCodeFullSpecification.AltText.FragmentChanged -= OnFragmentChanged;
                }

                QrLoCodeFullSpecification.AltText = value;

                if (QrLoCodeFullSpecification.AltText != null)
                {
                    // The new field takes the component's current Part so its fragments resolve
                    // against the same template part as the component.
                    QrLoCodeFullSpecification.AltText.Part = Part;
                    QrLoCodeFullSpecification.AltText.FragmentChanged += OnFragmentChanged;
                }

                if (QrLoCodeFullSpecification != null)
                {
                    QrLoCodeFullSpecification.AltText = QrLoCodeFullSpecification.AltText;
                }

                // The change is raised only after the swap and rewiring, so listeners see the new
                // field.
                FireChanged();
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpandableFieldPart AltTextContent
        {
            get
            {
                // Every read forces the content into single-line mode, so whatever binds to this
                // property always gets a single-line part.
                if (AltText == null)
                {
                    return null;
                }
                AltText.Content.SingleLine = true;
                return AltText.Content;
            }
            set
            {
                // Assigns new content into the existing field; the field object and its event
                // wiring stay the same.
                AltText.Content = value;
                FireChanged();                
            }
        }

        public override string Category
        {
            get { return Localize.QrLoCode_Category_Dynamic_Content; }
        }

        public override string CategorySort
        {
            get { return "006"; }
        }

        [Browsable(false)]
        public override FragmentStyle CharacterStyle
        {
            get { return base.CharacterStyle; }
            set { base.CharacterStyle = value; }
        }

        [LocalizedDisplayName(typeof(QrLoCodeExc), "QrLoCode_Height_Name")]
        [LocalizedDescription(typeof(QrLoCodeExc), "QrLoCode_Height_Description")]
        [LocalizedCategory(typeof(QrLoCodeExc), "Category_Appearance")]
        [Sort("a")]
        [XmlIgnore]
        [RefreshProperties(RefreshProperties.All)]
        public int CodeHeight
        {
            // Height is derived from the stored width and aspect and rounded by adding 0.5 before
            // truncation: width 360 at aspect 1.2 gives 300.5, truncated to 300, and at aspect 1.1
            // gives 327.77, truncated to 327.
            get { return (int)((QrLoCodeFullSpecification.CombinedTotalWidth/QrLoCodeFullSpecification.CombinedAspect)+(0.5)); }
            set
            {
               // Accepts 0 to 4096 inclusive; any other value throws with an empty parameter name.
               if (value < 0 || value > 4096)
                {
                    throw new ArgumentOutOfRangeException(string.Empty);
                }
                // Height is stored as a target width through the aspect, truncated by the cast:
                // height 300 at aspect 1.2 sets 360, and height 301 at aspect 1.1 gives 331.1,
                // stored as 331, which reads back as height 301.
                QrLoCodeFullSpecification.SetTargetCombinedTotalWidth((int)(QrLoCodeFullSpecification.CombinedAspect*value));
                FireChanged();
                // Refreshing the descriptor makes the property grid re-read both dimensions,
                // because changing one changes the other.
                TypeDescriptor.Refresh(this);
            }
        }

        [LocalizedDisplayName(typeof(QrLoCodeExc), "QrLoCode_Width_Name")]
        [LocalizedDescription(typeof(QrLoCodeExc), "QrLoCode_Width_Description")]
        [LocalizedCategory(typeof(QrLoCodeExc), "Category_Appearance")]
        [Sort("b")]
        [XmlIgnore]
        [RefreshProperties(RefreshProperties.All)]
        public int CodeWidth
        {
            // Width is the stored combined width; CreateCodeImage overwrites it with the actual
            // bitmap width on each render.
            get { return QrLoCodeFullSpecification.CombinedTotalWidth; }
            set
            {
                if (value < 0 || value > 4096)
                {
                    throw new ArgumentOutOfRangeException(string.Empty);
                }
                // Same 0 to 4096 range as CodeHeight. The value goes to the specification as a
                // target rather than straight into CombinedTotalWidth.
                QrLoCodeFullSpecification.SetTargetCombinedTotalWidth(value);
                FireChanged();
                TypeDescriptor.Refresh(this);
            }
        }

        public override Type ComponentType
        {
            // Reports the markup image type as this component's type.
            get { return typeof(MarkupImage); }
        }

        public override string Description
        {
            get { return Localize.QrLoCode_Description_A_QrCode_image_built_from_text_and_or_fields; }
        }

        [Browsable(false)]
        [LocalizedDefaultValue(typeof(QrLoCodeExc), "QrLoCode_DefaultDisplayName")]
        public override string DisplayName
        {
            // Always returns DefaultDisplayName, whatever has been assigned through the inherited
            // setter.
            get { return DefaultDisplayName; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public override DesignPropertyCollection DynamicProperties
        {
            get { return DesignPropertyCollection.AllProperties(this, true); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        public bool HasSmartTag
        {
            // Always true; ShowSmartTag opens the editor for the whole specification.
            get { return true; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpandableField Hyperlink
        {
            get
            {
                // Same pattern as AltText: null without a specification, and a no-op setter in
                // that case.
                return QrLoCodeFullSpecification == null ? null : QrLoCodeFullSpecification.Hyperlink;
            }

            set
            {
                if (QrLoCodeFullSpecification == null)
                {
                    return;
                }

                if (QrLoCodeFullSpecification.Hyperlink != null)
                {
                    QrLoCodeFullSpecification.Hyperlink.FragmentChanged -= OnFragmentChanged;
                }

                QrLoCodeFullSpecification.Hyperlink = value;

                if (QrLoCodeFullSpecification.Hyperlink != null)
                {
                    QrLoCodeFullSpecification.Hyperlink.Part = Part;
                    QrLoCodeFullSpecification.Hyperlink.FragmentChanged += OnFragmentChanged;
                }
                FireChanged();
            }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Icons.QrLoCode; }
        }

        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpandableFieldPart LinkContent
        {
            get
            {
                if (Hyperlink == null)
                {
                    return null;
                }
                // Like the alt text, link content is forced to single-line on every read.
                Hyperlink.Content.SingleLine = true;
                return Hyperlink.Content;
            }
            set
            {
                Hyperlink.Content = value;
                FireChanged();

            }
        }

        [XmlIgnore]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpandableFieldPart LogoImageUrlContent
        {
            get
            {
                if (LogoUrl == null)
                {
                    return null;
                }
                LogoUrl.Content.SingleLine = true;
                return LogoUrl.Content;
            }
            set
            {
                // ImageChanged is raised while change notifications are suspended. FireChanged is
                // called only after they resume, so the content swap and image event end in one
                // explicit change.
                SuspendChangeNotifications();
                LogoUrl.Content = value;
                // Checking for null avoids invoking the event when it has no subscribers.
                if (ImageChanged != null)
                {
                    ImageChanged(this, new EventArgs());
                }
                ResumeChangeNotifications();

                FireChanged();                
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpandableField LogoUrl
        {
            // Same rewiring pattern as the other specification-held fields; returns null and
            // ignores writes when there is no specification.
            get { return QrLoCodeFullSpecification == null ? null : QrLoCodeFullSpecification.LogoUrl; }
            set
            {
                if (QrLoCodeFullSpecification == null)
                {
                    return;
                }

                if (QrLoCodeFullSpecification.LogoUrl != null)
                {
                    QrLoCodeFullSpecification.LogoUrl.FragmentChanged -= OnFragmentChanged;
                }

                QrLoCodeFullSpecification.LogoUrl = value;

                if (QrLoCodeFullSpecification.LogoUrl != null)
                {
                    QrLoCodeFullSpecification.LogoUrl.Part = Part;
                    QrLoCodeFullSpecification.LogoUrl.FragmentChanged += OnFragmentChanged;
                }
                FireChanged();
            }
        }

        [LocalizedDisplayName(typeof (QrLoCodeExc), "QrLoCode_Padding_Left_Name")]
        [LocalizedDescription(typeof (QrLoCodeExc), "QrLoCode_Padding_Left_Description")]
        [LocalizedCategory(typeof (QrLoCodeExc), "Category_Padding")]
        [Sort("0001")]
        [XmlIgnore]
        [RefreshProperties(RefreshProperties.All)]
        public int PaddingALeft
        {
            // Padding setters write straight to the specification with no range check.
            // CreateCodeImage adds these values to the code size when it sizes the padded bitmap.
            get { return QrLoCodeFullSpecification.PaddingLeft; }
            set
            {
                QrLoCodeFullSpecification.PaddingLeft = value;
                FireChanged();
                TypeDescriptor.Refresh(this);
            }
        }

        [LocalizedDisplayName(typeof (QrLoCodeExc), "QrLoCode_Padding_Top_Name")]
        [LocalizedDescription(typeof (QrLoCodeExc), "QrLoCode_Padding_Top_Description")]
        [LocalizedCategory(typeof (QrLoCodeExc), "Category_Padding")]
        [Sort("0002")]
        [XmlIgnore]
        [RefreshProperties(RefreshProperties.All)]
        public int PaddingBTop
        {
            get { return QrLoCodeFullSpecification.PaddingTop; }
            set
            {
                QrLoCodeFullSpecification.PaddingTop = value;
                FireChanged();
                TypeDescriptor.Refresh(this);
            }
        }

        [LocalizedDisplayName(typeof (QrLoCodeExc), "QrLoCode_Padding_Right_Name")]
        [LocalizedDescription(typeof (QrLoCodeExc), "QrLoCode_Padding_Right_Description")]
        [LocalizedCategory(typeof (QrLoCodeExc), "Category_Padding")]
        [Sort("0003")]
        [XmlIgnore]
        [RefreshProperties(RefreshProperties.All)]
        public int PaddingCRight
        {
            get { return QrLoCodeFullSpecification.PaddingRight; }
            set
            {
                QrLoCodeFullSpecification.PaddingRight = value;
                FireChanged();
                TypeDescriptor.Refresh(this);
            }
        }

        [LocalizedDisplayName(typeof (QrLoCodeExc), "QrLoCode_Padding_Bottom_Name")]
        [LocalizedDescription(typeof (QrLoCodeExc), "QrLoCode_Padding_Bottom_Description")]
        [LocalizedCategory(typeof (QrLoCodeExc), "Category_Padding")]
        [Sort("0004")]
        [RefreshProperties(RefreshProperties.All)]
        [XmlIgnore]
        public int PaddingDBottom
        {
            get { return QrLoCodeFullSpecification.PaddingBottom; }
            set
            {
                QrLoCodeFullSpecification.PaddingBottom = value;
                FireChanged();
                TypeDescriptor.Refresh(this);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        public override PartBase Part
        {
            get { return base.Part; }
            // Propagates only when the Part actually changes; every non-null field, Title
            // included, is pointed at the new Part so its fragments resolve against it.
            set
            {
                if (value != Part)
                {
                    base.Part = value;

                    if (AltText != null)
                    {
                        AltText.Part = Part;
                    }

                    if (Hyperlink != null)
                    {
                        Hyperlink.Part = Part;
                    }

                    if (LogoUrl != null)
                    {
                        LogoUrl.Part = Part;
                    }

                    if (TextToEncode != null)
                    {
                        TextToEncode.Part = Part;
                    }

                    if (Title != null)
                    {
                        Title.Part = Part;
                    }

                }
            }
        }

        [LocalizedDisplayName(typeof (QrLoCodeExc), "QrLoCode_QrLoCodeSpec_DisplayName")]
        [LocalizedDescription(typeof (QrLoCodeExc), "QrLoCode_QrLoCodeSpec_Description")]
        [LocalizedCategory(typeof (QrLoCodeExc), "QrLoCode_QrLoCodeSpec_Category")]
        [Editor("Melmeto.Common.UI.Editors.QrLoCodeTypeEditor, Melmeto.Common.UI.Editors, Culture=neutral", typeof(UITypeEditor))]
        public QrLoCodeFullSpecification QrLoCodeFullSpecification
        {
            get
            {
                return _qrLoCodeFullSpecification;
            }
            set
            {
                SuspendChangeNotifications();
                // Replacing the specification swaps all four fields it carries at once. This
                // setter does not attach their FragmentChanged handlers or assign their Part; only
                // the individual field setters do that.
                _qrLoCodeFullSpecification = value;
                // ImageChanged is raised because a new specification changes the code image.
                if (ImageChanged != null)
                {
                    ImageChanged(this, new EventArgs());
                }
                ResumeChangeNotifications();
                FireChanged();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        public bool ShowSmartTagOnNew
        {
            get { return true; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        public ExpandableField TextToEncode
        {
            get
            {
                return QrLoCodeFullSpecification == null ? null : QrLoCodeFullSpecification.TextToEncode;
            }

            set
            {
                if (QrLoCodeFullSpecification == null)
                {
                    return;
                }

                if (QrLoCodeFullSpecification.TextToEncode != null)
                {
                    QrLoCodeFullSpecification.TextToEncode.FragmentChanged -= OnFragmentChanged;
                }

                QrLoCodeFullSpecification.TextToEncode = value;

                if (QrLoCodeFullSpecification.TextToEncode != null)
                {
                    QrLoCodeFullSpecification.TextToEncode.Part = Part;
                    QrLoCodeFullSpecification.TextToEncode.FragmentChanged += OnFragmentChanged;
                }

                FireChanged();
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlIgnore]
        public ExpandableFieldPart TextToEncodeContent
        {
            // Unlike the other content getters, this one does not force single-line mode, so the
            // text to encode may hold line breaks. The static CreateCodeImage later turns CRLF
            // into LF.
            get
            {
                if (TextToEncode == null)
                {
                    return null;
                }
                return TextToEncode.Content;
            }
            set
            {
                TextToEncode.Content = value;
                FireChanged();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpandableField Title
        {
            get { return _title; }
            // Same unhook, rewire and notify sequence as the specification-held fields, but on the
            // backing field, so it works even without a specification.
            set
            {
                if (_title != null)
                {
                    _title.FragmentChanged -= OnFragmentChanged;
                }

                _title = value;

                if (_title != null)
                {
                    _title.Part = Part;
                    _title.FragmentChanged += OnFragmentChanged;
                }

                FireChanged();
            }
        }

        [LocalizedDisplayName(typeof(QrLoCodeExc), "QrLoCode_TitleContent_DisplayName")]
        [LocalizedDescription(typeof(QrLoCodeExc), "QrLoCode_TitleContent_Description")]
        [LocalizedCategory(typeof(QrLoCodeExc), "QrLoCode_TitleContent_Category")]
        [Sort("0002")]
        [XmlIgnore]
        [Browsable(false)]
        [Editor("Melmeto.Common.UI.Editors.SingleLineExpandableFieldUITypeEditor, Melmeto.Common.UI.Editors, Culture=neutral", typeof(UITypeEditor))]
        [WebEditorModel("Melmeto.WebConsole.Models.PropertyEditor.CustomPropertyEditorModel`1")]
        public ExpandableFieldPart TitleContent
        {
            get
            {
                // Forces single-line mode on read, like the alt text and link content.
                if (Title == null)
                {
                    return null;
                }
                Title.Content.SingleLine = true;
                return Title.Content;
            }
            set
            {
                Title.Content = value;
                FireChanged();
            }
        }
        /// <summary>
        /// Cleans the text before encoding: the SMS body is trimmed, empty MeCard fields are
        /// removed, and CRLF becomes LF. The string is written back only when its length changed;
        /// every one of these steps shortens the text whenever it changes it, so the length
        /// comparison detects any change.
        /// </summary>
        public static Bitmap CreateCodeImage(QrLoCode qrLoCode)
        {
            var enforcedText = EnforceSmsTextContentLengthLimit(qrLoCode.String);
            enforcedText = RemoveEmptyMeCardFields(enforcedText);
            enforcedText = enforcedText.Replace("\r\n", "\n");

            if (qrLoCode.String.Length != enforcedText.Length)
            {
                qrLoCode.String = enforcedText;
            }
            return qrLoCode.CreateCodeImage();
        }

        /// <summary>
        /// Applies only to text longer than seven characters that starts with the SMS prefix. The
        /// next colon is searched from index 7, so the number must be at least one character, and
        /// text without that colon is returned unchanged. For smsto:12345:body the colon is at
        /// index 11, so at most 172 characters are kept: the 12-character header plus 160 of the
        /// body.
        /// </summary>
        public static string EnforceSmsTextContentLengthLimit(string renderedTextToEncode)
        {
            string enforcedText = renderedTextToEncode;
            if (enforcedText.Length > SmsPrefix.Length + 1 && enforcedText.Substring(0, SmsPrefix.Length) == SmsPrefix)
            {
                int firstColonPos = enforcedText.IndexOf(':', SmsPrefix.Length + 1);
                if (firstColonPos > -1)
                {
                    enforcedText = enforcedText.Substring(0, Math.Min(enforcedText.Length, 160 + firstColonPos + 1));
                }
            }
            return enforcedText;
        }

        public override object Clone()
        {
            // Cloning goes through the copy constructor, which clones Title and the specification.
            return new QrLoCodeExc(this);
        }

        public void CopyFrom(QrLoCodeExc other)
        {
            // Base state is copied first, then Title and the specification are replaced by clones
            // of the source's. The specification setter raises ImageChanged and a change.
            base.CopyFrom(other);
            Title = other.Title.Clone() as ExpandableField;
            QrLoCodeFullSpecification = other.QrLoCodeFullSpecification.Clone();
        }

        public override IFragment CreateFragment(PartBase part)
        {
            // Returns a new component with default settings bound to the given part, not a copy of
            // this one.
            return new QrLoCodeExc(part);
        }

        public bool ExportPayload(IPayloadHandler payloadHandler)
        {
            // A logo URL made from fields is resolved only at render time, so there is nothing to
            // export, and the method still reports success.
            if (!LogoUrl.Content.IsConstant)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(LogoUrl.ToString()))
            {
                // A constant URL must parse as an absolute URI or the Uri constructor throws. Only
                // a file URI adds its local path to the payload; any other scheme is left as it
                // is.
                Uri uri = new Uri(LogoUrl.ToString());
                if(uri.IsFile)
                {
                    payloadHandler.AddFile(uri.LocalPath);
                }
            }
            return true;
        }

        public void ImportPayload(IPayloadHandler payloadHandler)
        {
            // The logo string is read before the content is replaced, because the new content no
            // longer renders to the old path.
            if (payloadHandler.ContainsFile(LogoUrl.ToString()))
            {
                string logoPath = LogoUrl.ToString();
                // The logo becomes one constant fragment in a fresh custom-layout part, holding
                // whatever ExtractFile returns for the old path.
                LogoUrl.Content = new ExpandableFieldPart {CustomLayout = true};
                LogoUrl.Content.AddFragment(new ConstantFragment(payloadHandler.ExtractFile(logoPath)));
                FireChanged();
            }
        }

        public override void PostXmlSerialize()
        {
            // Each content part, Title included, gets its post-serialization pass before the base
            // class does. These getters also reapply single-line mode, except the text to encode.
            LogoImageUrlContent.PostXmlSerialize();
            TitleContent.PostXmlSerialize();
            LinkContent.PostXmlSerialize();
            AltTextContent.PostXmlSerialize();
            TextToEncodeContent.PostXmlSerialize();
            base.PostXmlSerialize();
        }

        public override void PreRenderFinal(RenderedImprint imprint)
        {
            // Lets all five fields prepare against the imprint before RenderFinal renders any of
            // them.
            LogoUrl.PreRenderFinal(imprint);
            Hyperlink.PreRenderFinal(imprint);
            AltText.PreRenderFinal(imprint);
            TextToEncode.PreRenderFinal(imprint);
            Title.PreRenderFinal(imprint);
        }

        public override void RenderFinal(IMelmetoTextWriter writer, RenderedImprint imprint)
        {
            var htmlRenderer = writer as HtmlTextWriter;
            // In design mode a writer that is not HTML gets the base rendering.
            if (imprint.RenderMode == RenderedImprint.RenderModeEnum.Design && htmlRenderer == null)
            {
                base.RenderFinal(writer, imprint);
                return;
            }

            htmlRenderer = writer as HtmlTextWriter;
            // Outside that case only an HTML writer gets output; any other writer gets nothing.
            if (htmlRenderer == null)
            {
                return;
            }

            // Empty template text skips all rendering, including loading the logo.
            if (String.IsNullOrEmpty(TextToEncode.ToString()))
            {
                return;
            }

            string plainTextResult;
            // The logo is resolved before the text is rendered. This method owns the returned
            // bitmap and disposes it on each return path below.
            var markupImage = RenderAndSetLogo(imprint);

            // The text is rendered under a separate preview imprint that carries the identity to
            // resolve fields against, chosen in this order. First, a preview user DN in final mode
            // with no resolved user, together with the SMTP address. Then a resolved user's
            // distinguished name, then an SMTP address alone. Otherwise the original imprint is
            // used.
            if ((!string.IsNullOrEmpty(imprint.PreviewUserDN)) && null == imprint.User && (imprint.RenderMode == RenderedImprint.RenderModeEnum.Final))
            {
                using (var secondRenderedImprint = new RenderedImprint {PreviewUserDN = imprint.PreviewUserDN, SmtpAddress = imprint.SmtpAddress, RenderMode = RenderedImprint.RenderModeEnum.Preview })
                {
                    plainTextResult = TextToEncode.RenderToPlainText(secondRenderedImprint);
                }
            }
            else if(null != imprint.User)
            { 
                using (var secondRenderedImprint = new RenderedImprint {PreviewUserDN = imprint.User.DistinguishedName, RenderMode = RenderedImprint.RenderModeEnum.Preview})
                {
                    plainTextResult = TextToEncode.RenderToPlainText(secondRenderedImprint);
                }
            }
            else if(!string.IsNullOrEmpty(imprint.SmtpAddress))
            {
                using (var secondRenderedImprint = new RenderedImprint { SmtpAddress = imprint.SmtpAddress, RenderMode = RenderedImprint.RenderModeEnum.Preview })
                {
                    plainTextResult = TextToEncode.RenderToPlainText(secondRenderedImprint);
                }
            }
            else
            {
                plainTextResult = TextToEncode.RenderToPlainText(imprint);
            }            

            // Only the first 1024 characters of the rendered text are encoded.
            if (plainTextResult.Length > 1024)
            {
                plainTextResult = plainTextResult.Substring(0, 1024);
            }

            // Text that renders empty gives no output; the logo is still disposed.
            if (string.IsNullOrEmpty(plainTextResult))
            {
                if (markupImage != null)
                {
                    markupImage.Dispose();
                }
                return;
            }

            // Both the logo and the padded code bitmap are disposed when the block ends.
            using (markupImage)
            using (var bitmap = CreateCodeImage(markupImage, plainTextResult))
            {
                // Text too long to encode gives no image and, like empty text, no output.
                if (bitmap == null)
                {
                    return;
                }

                using (var combinedImage = new MarkupImage(bitmap))
                {
                    // Alt text is rendered under a preview imprint that carries only the preview
                    // user DN, not the resolved user or SMTP address used for the code text.
                    using (var secondRenderedImprint = new RenderedImprint {PreviewUserDN = imprint.PreviewUserDN, RenderMode = RenderedImprint.RenderModeEnum.Preview })
                    {
                        combinedImage.AltText = AltText.RenderToPlainText(secondRenderedImprint);
                    }

                    // Template fields behind the hyperlink and then the alt text are recorded as
                    // used properties of the imprint.
                    var titleProp = Hyperlink.InsertableObject as TemplateField;
                    if (titleProp != null)
                    {
                        imprint.UsedProperties.Add(titleProp.PropInfo);
                    }

                    titleProp = AltText.InsertableObject as TemplateField;
                    if (titleProp != null)
                    {
                        imprint.UsedProperties.Add(titleProp.PropInfo);
                    }
                                        
                    // The hyperlinked image carries this component's own Title, Hyperlink and
                    // AltText fields. It is prepared and rendered against the original imprint.
                    var hyperlinkedImage = new HyperlinkedImage(combinedImage) {Title = Title, Link = Hyperlink, AltText = AltText};

                    hyperlinkedImage.PreRenderFinal(imprint);
                    hyperlinkedImage.RenderFinal(writer, imprint);
                }
            }
        }

        public void RemoveUnsupportedFragments(TemplateDesigner designer, PartType partType, List<Type> specifiedTypes)
        {
            // Strips fragments the designer rejects for this part type from the logo URL,
            // hyperlink, alt text and text to encode; Title is not passed.
            designer.RemoveUnsupportedFragments(LogoUrl.SerializableFragments, partType, specifiedTypes);
            designer.RemoveUnsupportedFragments(Hyperlink.SerializableFragments, partType, specifiedTypes);
            designer.RemoveUnsupportedFragments(AltText.SerializableFragments, partType, specifiedTypes);
            designer.RemoveUnsupportedFragments(TextToEncode.SerializableFragments, partType, specifiedTypes);
        }

        public System.Windows.Forms.DialogResult ShowSmartTag(int top, int left)
        {
            // This overload ignores its position arguments and returns OK without showing
            // anything.
            return System.Windows.Forms.DialogResult.OK;
        }

        public System.Windows.Forms.DialogResult ShowSmartTag()
        {

            // The editor's boolean result maps to OK or Cancel. The change and descriptor refresh
            // below are raised on both results.
            System.Windows.Forms.DialogResult result = Melmeto.Data.Templates.Fragment.EditProperty(this, GetType().GetProperty("QrLoCodeFullSpecification")) ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;
            FireChanged();
            TypeDescriptor.Refresh(this);
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each field is unhooked from OnFragmentChanged, its content is disposed, then the
                // field itself. The four specification fields are cleared through their setters,
                // which unhook again and raise a change.
                if (Hyperlink != null)
                {
                    Hyperlink.FragmentChanged -= OnFragmentChanged;
                    Hyperlink.Content.Dispose();
                    Hyperlink.Dispose();
                    Hyperlink = null;
                }

                if (LogoUrl != null)
                {
                    LogoUrl.FragmentChanged -= OnFragmentChanged;
                    LogoUrl.Content.Dispose();;
                    LogoUrl.Dispose();
                    LogoUrl = null;
                }

                // Title is cleared through its backing field, so no change is raised for it.
                if (Title != null)
                {
                    Title.FragmentChanged -= OnFragmentChanged;
                    Title.Content.Dispose();;
                    Title.Dispose();
                    _title = null;
                }

                if (AltText != null)
                {
                    AltText.FragmentChanged -= OnFragmentChanged;
                    AltText.Content.Dispose();;
                    AltText.Dispose();
                    AltText = null;
                }

                if (TextToEncode != null)
                {
                    TextToEncode.FragmentChanged -= OnFragmentChanged;
                    TextToEncode.Content.Dispose();;
                    TextToEncode.Dispose();
                    TextToEncode = null;
                }

                // The specification is cleared last. Cleared earlier, the field getters would
                // return null and the field blocks above would be skipped.
                if (QrLoCodeFullSpecification != null)
                {
                    QrLoCodeFullSpecification = null;
                }
            }
            base.Dispose(disposing);
        }

        protected override void InternalCopyFrom(object other)
        {
            // The as cast passes a source of any other type on to CopyFrom as null.
            CopyFrom(other as QrLoCodeExc);
        }

        private static string RemoveEmptyMeCardFields(string enforcedText)
        {
            // Applies only to text longer than eight characters that starts with the MeCard
            // header.
            if (enforcedText.Length > MeCardHeader.Length + 1 && enforcedText.Substring(0, MeCardHeader.Length) == MeCardHeader)
            {
                // Each pass halves every run of commas, rounding up, so six passes reduce a run of
                // up to 64 commas to one: five commas become three, two, then one.
                for (int i = 0; i < MaxCellSize; i++)
                {
                    enforcedText = enforcedText.Replace(",,", ",");
                }
                // Address is removed with a lone comma first, then without one, so both forms go.
                // For MECARD:N:Ann;ADR:,,,;TEL:5;; the commas collapse to ADR:,; which is then
                // removed, leaving MECARD:N:Ann;TEL:5;;.
                enforcedText = enforcedText.Replace(MeCardAdr + ",;", string.Empty);
                enforcedText = enforcedText.Replace(MeCardAdr + ";", string.Empty);
                enforcedText = enforcedText.Replace(MeCardTel + ";", string.Empty);
                enforcedText = enforcedText.Replace(MeCardEmail + ";", string.Empty);
            }
            return enforcedText;
        }

        private Bitmap CreateCodeImage(Bitmap renderedLogo, string renderedTextToEncode)
        {
            // The code is built from the specification's cell appearance and code settings, with
            // light cells invisible on the background and the text as given.
            var qrCode = new QrLoCode(new CellAppearance(QrLoCodeFullSpecification.CellAppearanceSpecification), QrLoCodeFullSpecification.QrLoCodeSpecification) {LightCellsInvisibleOnBackground = true, String = renderedTextToEncode};

            if (renderedLogo == null)
            {
                // Without a rendered logo the combining mode is forced to NoLogo, whatever the
                // specification says.
                qrCode.CombiningMode = CombiningMode.NoLogo;
            }
            else
            {
                qrCode.SetOriginalLogo(renderedLogo);
            }
            // Goes through the static overload so the SMS and MeCard cleaning applies; a null
            // result ends with a null bitmap.
            using (var codeImage = CreateCodeImage(qrCode))
            {
                if (codeImage == null)
                {
                    return null;
                }

                // The rendered bitmap's size becomes the stored aspect and width, so CodeWidth and
                // CodeHeight report the actual image. Rendering therefore changes the component's
                // stored specification. A 400 by 320 image gives aspect 1.25, width 400 and height
                // 320.
                QrLoCodeFullSpecification.CombinedAspect = (double)codeImage.Width/(double)codeImage.Height;
                QrLoCodeFullSpecification.CombinedTotalWidth = codeImage.Width;
                // The canvas adds the padding on each side: for 400 by 320 with the default 20 all
                // round it is 440 by 360, with the code drawn at 20, 20 at 400 by 320.
                using (var paddedImage = new Bitmap(CodeWidth + QrLoCodeFullSpecification.PaddingLeft + QrLoCodeFullSpecification.PaddingRight, CodeHeight + QrLoCodeFullSpecification.PaddingTop + QrLoCodeFullSpecification.PaddingBottom))
                {
                    using (Graphics g = Graphics.FromImage(paddedImage))
                    {
                        RectangleF destinationBounds = new RectangleF(QrLoCodeFullSpecification.PaddingLeft, QrLoCodeFullSpecification.PaddingTop, CodeWidth, CodeHeight);
                        g.CompositingQuality = CompositingQuality.HighQuality;
                        g.InterpolationMode = InterpolationMode.Bicubic;
                        g.DrawImage(codeImage, destinationBounds);
                        // A clone is returned because the canvas is disposed when its using block
                        // ends; the caller owns the clone.
                        return (paddedImage.Clone() as Bitmap);
                    }
                }
            }
        }

        private Bitmap RenderAndSetLogo(RenderedImprint imprint)
        {
            // If any logo fragment is a template field of image type, the logo comes from the
            // imprint's image for that field. When other fragments sit beside it, the stored logo
            // content is cut down to that one fragment.
            ExpandableFieldPart logoUrlPart = LogoUrl.Content;
            
            bool urlIsMarkupImage = false;
            if (logoUrlPart != null && logoUrlPart.Fragments != null)
            {
                foreach (Fragment fragment in logoUrlPart.Fragments)
                {
                    var frag = fragment.InsertableObject as TemplateField;
                    if (frag != null && frag.PropInfo.PropertyType == typeof(MarkupImage))
                    {
                        urlIsMarkupImage = true;
                        if (logoUrlPart.Fragments.Count > 1)
                        {
                            var fragmentCollection = new FragmentCollection<Fragment> {fragment};
    
                            logoUrlPart.Fragments = fragmentCollection;
                            break;
                        }
                    }
                }
            }

            Bitmap logo = SetLogo(urlIsMarkupImage, logoUrlPart, imprint);
            // A warning is logged only when the logo part has fragments and non-empty text but no
            // bitmap could be produced.
            if (logoUrlPart != null && logoUrlPart.Fragments != null && 0 < logoUrlPart.Fragments.Count
                && String.Empty != logoUrlPart.ToString() && logo == null)
            {
                Diagnostics.Operation.WriteWarning(
                    "The logo image could not be added to a QR code. " +
                    "There may be no image as specified, or the image may be corrupt, " +
                    "of an invalid format or otherwise unusable: " + logoUrlPart);
            }

            return logo;
        }

        private Bitmap SetLogo(bool urlIsMarkupImage, ExpandableFieldPart logoUrlPart, RenderedImprint imprint)
        {
            if (urlIsMarkupImage)
            {
                // By this point the first fragment is the image field, because RenderAndSetLogo
                // cut the list down to it when others were present.
                var templateField = logoUrlPart.Fragments[0].InsertableObject as TemplateField;
                if (templateField != null)
                {
                    // The property is recorded as used before the lookup, so it counts even when
                    // no image is found.
                    imprint.UsedProperties.Add(templateField.PropInfo);
                    var logoMarkup = imprint.GetMarkupImage(templateField.PropInfo);
                    if (logoMarkup == null)
                    {
                        return null;
                    }
                    return new Bitmap(logoMarkup.CreateObject());
                }
            }
            else
            {
                Bitmap logo = null;
                try
                {
                    string logoUrl = String.Empty;
                    if (logoUrlPart != null)
                    {
                        // A URL built from fields is rendered to plain text; in design mode a
                        // preview copy of the imprint is used so the fields render as they would
                        // in preview.
                        if (logoUrlPart.HasNonConstantFragments)
                        {
                            var writer = new PlainTextWriter();
                            if (imprint.RenderMode == RenderedImprint.RenderModeEnum.Design)
                            {
                                using (var imprint2 = new RenderedImprint(imprint))
                                {
                                    imprint2.RenderMode = RenderedImprint.RenderModeEnum.Preview;
                                    logoUrlPart.RenderFinal(writer, imprint2);
                                    logoUrl = writer.ToString();
                                }
                            }
                            else
                            {
                                logoUrlPart.RenderFinal(writer, imprint);
                                logoUrl = writer.ToString();
                            }
                        }
                        else
                        {
                            logoUrl = logoUrlPart.ToString();
                        }
                    }
                    // A path that is not an existing file, an empty one included, goes to the
                    // fallback loader, and its result is loaded only if it is not empty.
                    if (!File.Exists(logoUrl))
                    {
                        logoUrl = FallbackFileLoader.GetFallbackImage(logoUrl);
                    }
                    if (!string.IsNullOrEmpty(logoUrl))
                    {
                        logo = new Bitmap(logoUrl);
                    }
                }
                    // We will continue onward, and if logo is null then the code will be just a code
                    // with no logo. So we just suppress any error related to the attempted loading of the logo.
                catch (Exception)
                {
                }

                return logo;
            }
            // Reached only in the image-field case when the first fragment is not a template
            // field.
            return null;
        }

        private void SetSpecToDefault()
        {
            // Replaces the whole specification, which raises ImageChanged and a change. Both
            // field-creating constructors call this before creating the fields.
            QrLoCodeFullSpecification = new QrLoCodeFullSpecification
                                            {
                                                PaddingLeft = DefaultPadding,
                                                PaddingTop = DefaultPadding,
                                                PaddingRight = DefaultPadding,
                                                PaddingBottom = DefaultPadding,
                                                QrLoCodeSpecification = new QrLoCodeSpecification
                                                                            {
                                                                                CodeLocation = new Point(0, 0),
                                                                                SizeCodeWidthTo = DefaultSize,
                                                                                LogoLocation = new Point(0, 0),
                                                                                SizeLogoWidthTo = DefaultSize,
                                                                                CombiningMode =
                                                                                    CombiningMode.NoLogo,
                                                                                String = string.Empty
                                                                            },
                                                CellAppearanceSpecification = new CellAppearanceSpecification
                                                                                  {
                                                                                      DarkShape =
                                                                                          CellMaskShape.SoftCorners,
                                                                                      LightShape =
                                                                                          CellMaskShape.SoftCorners,
                                                                                      Softness = 1,
                                                                                      Coverage = 6,
                                                                                      DarkColor = Color.Black,
                                                                                      LightColor = Color.White
                                                                                  }
                                            };
        }

        /// <summary>
        /// Raised when the specification or the logo content is replaced, while change
        /// notifications are suspended.
        /// </summary>
        public event EventHandler ImageChanged;
        public readonly string DefaultDisplayName = Localize.QrLoCode_DefaultDisplayName;

        public QrLoCodeExc()
        {
            // The default specification must exist before AltText, Hyperlink, LogoUrl and
            // TextToEncode are set, because their setters do nothing without one.
            DisplayName = DefaultDisplayName;
            SetSpecToDefault();
            AltText = new ExpandableField();
            Hyperlink = new ExpandableField();
            LogoUrl = new ExpandableField();
            TextToEncode = new ExpandableField();
            Title = new ExpandableField();
        }

        public QrLoCodeExc(PartBase part)
            : base(part)
        {
            // Same order as the default constructor, with each field created for the given part;
            // the setters also bind each field to the component's Part.
            DisplayName = DefaultDisplayName;
            SetSpecToDefault();
            AltText = new ExpandableField(part);
            TextToEncode = new ExpandableField(part);
            LogoUrl = new ExpandableField(part);
            Hyperlink = new ExpandableField(part);
            Title = new ExpandableField(part);
        }

        public QrLoCodeExc(QrLoCodeExc other)
            : base(other)
        {
            // Only Title and the specification are cloned here; the four fields come inside the
            // cloned specification, and this path attaches no FragmentChanged handlers to them.
            Title = other.Title.Clone() as ExpandableField;
            QrLoCodeFullSpecification = other.QrLoCodeFullSpecification.Clone();
        }
    }
}
