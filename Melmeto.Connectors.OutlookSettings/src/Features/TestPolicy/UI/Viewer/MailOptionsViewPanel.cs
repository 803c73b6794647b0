/*
 * Renders one set of Outlook mail options as a single markup string and shows it in the scrolling
 * label built by the designer. Assigning the OutlookUserOptions property stores the value and at
 * once rebuilds the text through LoadData. LoadData nests sections in padded divs and hands values
 * to three helpers: BStr for Yes/No flags, Img for 16x16 icon tags and Font for styled font
 * descriptions. The panel keeps no other state, so every assignment fully replaces what is shown.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Melmeto.Common;
using Melmeto.Common.Imaging;
using Melmeto.Connectors.OutlookSettings.Options;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Viewer
{
    /// <summary>
    /// Provides gui for viewing Outlook user options
    /// </summary>
    public partial class MailOptionsViewPanel : UserControl
    {
        #region Properties

        /// <summary>
        /// Gets or sets the outlook user options.
        /// </summary>
        /// <value>The options.</value>
        public OutlookUserOptions OutlookUserOptions
        {
            get { return outlookUserOptions; }
            set
            {
                // The value must be set before LoadData runs, because LoadData reads it back
                // through the getter; a null value makes LoadData throw on its first property
                // access.
                outlookUserOptions = value;
                LoadData();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MailOptionsViewPanel"/> class.
        /// </summary>
        public MailOptionsViewPanel()
        {
            InitializeComponent();            
        }

        #endregion

        #region Methods

        void LoadData()
        {
            StringBuilder content = new StringBuilder();
            content.Append(String.Format("<font size='10' color='black'><div valign='middle'>{0}<font size='+2'>Mail Format Options:</font><br/>", Img(@"CapabilityOption")));
            content.Append(String.Format("Policy Name: <b>{0}</b><br/>", OutlookUserOptions.Name));

            content.Append(@"<div padding='24, 0, 0, 0'>");
            content.Append(String.Format(@"<br/>{0}Message Format Options<br/><br/>", Img(@"DocumentFormat")));
            content.Append(@"<div padding='24, 0, 0, 0'>");
            // The enum value is shown through its description attribute rather than its member
            // name.
            content.Append(String.Format("Compose in this message format: <b>{0}</b><br/>", EnumDescriptionAttribute.GetDescription(OutlookUserOptions.MessageFormat)));            
            content.Append(String.Format("Use Microsoft Word as default editor for email messages: <b>{0}</b><br/>", BStr(OutlookUserOptions.DefaultWordEditor)));
            content.Append(String.Format("Use Microsoft Word as default editor for messages in right text format: <b>{0}</b><br/>", BStr(OutlookUserOptions.DefaultWordRTFEditor)));            
            content.Append(@"</div>");            
            content.Append(String.Format(@"<br/>{0}Message Font Options<br/><br/>", Img(@"Font")));
            content.Append(@"<div padding='24, 0, 0, 0'>");
            // Each of the three font rows shows the font's own face, size and colour, so the user
            // sees a sample of it.
            content.Append(String.Format("When composing a new message use: {0}<br/>", Font(OutlookUserOptions.ComposeFont)));
            content.Append(String.Format("When composing reply of forward use: {0}<br/>", Font(OutlookUserOptions.ReplyFont)));
            content.Append(String.Format("When composing plain text message use: {0}<br/>", Font(OutlookUserOptions.PlainTextFont)));
            content.Append(@"</div>");
            content.Append(String.Format(@"<br/>{0}Outlook Options<br/><br/>", Img(@"CapabilitySignature")));
            content.Append(@"<div padding='24, 0, 0, 0'>");
            // Any removal mode other than DoNotRemove counts as Yes, so distinct modes collapse to
            // one answer here.
            content.Append(String.Format("Remove all previous existing signatures: <b>{0}</b><br/>", BStr(OutlookUserOptions.SignatureRemoval != RemovalMode.DoNotRemove)));
            content.Append(String.Format("Remove all previous existing stationery: <b>{0}</b><br/>", BStr(OutlookUserOptions.StationeryRemoval != RemovalMode.DoNotRemove)));
            content.Append(@"</div>");            
            content.Append(@"</div>");
            content.Append(@"</div></font>");

            
            // The whole string is built first and assigned once, so the label is updated a single
            // time per load.
            dataLabel.Text = content.ToString();
        }

        private string BStr(bool value)
        {
            return value ? "Yes" : "No";
        }

        private String Img(string url)
        {
            // Builds a 16x16 img tag whose source names the icon by its property on the Icons
            // resource class, so the name passed in must match that property.
            return String.Format(@"<img src='Melmeto.Connectors.OutlookSettings/global::Melmeto.Connectors.OutlookSettings.Resources.Icons.{0}' width='16' height='16'/>",
                                 url);
        }

        String Font(OutlookUserFont font)
        {            
            // The size is rounded half away from zero, so 10.5 shows as 11; placeholder 2 is the
            // nearest colour name for the text, while placeholder 3 is the HTML colour for the
            // attribute.
            string result = String.Format("<font face='{0}' size='{1}' color='{3}' >{0}, {1}pt, {2}",
               font.Name, Math.Round(font.Size, 0, MidpointRounding.AwayFromZero), ColorModel.GetNearestColorName(Color.FromArgb(font.Colour), ColorModel.ColorNameGuides.General), ColorTranslator.ToHtml(Color.FromArgb(font.Colour)));
            string fontStart = String.Empty;
            string fontEnd = String.Empty;
            string fontSuffix = String.Empty;
            if (font.Bold)
            {
                fontSuffix = @"Bold";
                fontStart = @"<b>";
                fontEnd = @"</b>";
            }
            if (font.Italic)
            {
                if (fontSuffix != String.Empty)
                {
                    fontSuffix += @", ";
                }
                fontSuffix += @"Italic";
                // Opening tags are appended and closing tags prepended, so Bold plus Underline
                // yields <b><u>...</u></b> and the nesting stays balanced.
                fontStart += @"<i>";
                fontEnd = @"</i>" + fontEnd;
            }
            if (font.Strikeout)
            {
                if (fontSuffix != String.Empty)
                {
                    fontSuffix += @", ";
                }
                // Strikeout is only named in the suffix; no tag is added for it.
                fontSuffix += @"Strikeout";
            }
            if (font.Underline)
            {
                if (fontSuffix != String.Empty)
                {
                    fontSuffix += @", ";
                }
                fontSuffix += @"Underline";
                fontStart += @"<u>";
                fontEnd = @"</u>" + fontEnd;
            }
            // With no style flags set, the text stays as name, size and colour, for example
            // "Arial, 11pt, colourname".
            if (fontSuffix != String.Empty)
            {
                result = result + @", " + fontSuffix;
            }
            result += @"</font>";
            return fontStart + result + fontEnd;
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Backing field for the property; it changes only through the setter, which always reloads
        /// the display.
        /// </summary>
        OutlookUserOptions outlookUserOptions;

        #endregion
    }
}
