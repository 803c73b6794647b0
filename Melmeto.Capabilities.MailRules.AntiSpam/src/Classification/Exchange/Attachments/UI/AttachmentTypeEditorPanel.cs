/*
 * Shows the file names and content types that trigger the attachment filter, each in a list editor
 * bound to a collection from the owner's AttachmentTypeSettings. Initialize builds the controls
 * and sets the editors' captions. UIFromConfiguration then hands each editor its collection and
 * enables the page only while the transport agent is valid. Apart from its controls, the panel
 * keeps no state and does not override ConfigurationFromUI.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.Imaging.Icons;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.UI
{
    public class AttachmentTypeEditorPanel : PagePanel<ClassificationProvider>
    {
        private IContainer components;
        private IconLabel attachmentTypesHeaderLabel;
        private LabelX contentTypeLabel;
        private ContentTypeEditorControl contentTypeEditorControl;
        private FileNameEditorControl fileNameEditorControl;
        private LabelX fileNameLabel;

        /// <summary>
        /// Casts Owner to AttachmentFilter on every access, so the panel needs that owner type.
        /// </summary>
        private AttachmentTypeSettings AttachmentTypeSettings
        {
            get
            {
                return ((AttachmentFilter)Owner).AttachmentTypeSettings;
            }
        }

        #region Overrides

        public override string TabCaption
        {
            get { return "File Types"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons), "AttachmentFilter"))); }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Must run before the map and caption setup below, because those steps use the control
            // fields it creates.
            InitializeComponent();

            // Maps each list property path to the label above its editor, not to the editor
            // itself.
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterSettings.ContentTypeAttachmentFilterEntryList",
                                   contentTypeLabel);
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterSettings.FileNameAttachmentFilterEntryList",
                                   fileNameLabel);

            // Caption and prompt texts that each editor receives for adding and editing entries.
            contentTypeEditorControl.AddNewCaption = "Add new Content Type";
            contentTypeEditorControl.EditCaption = "Edit Content Type";
            contentTypeEditorControl.ValueEditorLabel = "Content Type (e.g. image/jpeg):";

            fileNameEditorControl.AddNewCaption = "Add new filename";
            fileNameEditorControl.EditCaption = "Edit filename";
            fileNameEditorControl.ValueEditorLabel = "Filename (can include wildcards e.g. *.exe):";

            attachmentTypesHeaderLabel.Image =
                IconLibrary.ToSmallBitmap(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons.AttachmentFilter);
        }

        public override PPEObject PanelOwner
        {
            get
            {
                return this.AttachmentTypeSettings;
            }
        }

        #endregion

        public override void UIFromConfiguration(Console.UpdateHint hint)
        {
            base.UIFromConfiguration(hint);

            // The collections are reassigned on every refresh, so the editors always hold the
            // owner's current lists.
            contentTypeEditorControl.Collection =
                this.AttachmentTypeSettings.ContentTypeAttachmentFilterEntryList;
            fileNameEditorControl.Collection =
                this.AttachmentTypeSettings.FileNameAttachmentFilterEntryList;
            // Chained assignment: all five controls take TransportAgent.IsValid.
            attachmentTypesHeaderLabel.Enabled =
                contentTypeLabel.Enabled =
                contentTypeEditorControl.Enabled =
                fileNameLabel.Enabled =
                fileNameEditorControl.Enabled = ((AttachmentFilter) Owner).TransportAgent.IsValid;

            // contentTypeLabel.Enabled was set just above, so both labels grey out exactly when
            // the agent is invalid.
            contentTypeLabel.ForeColor =
                fileNameLabel.ForeColor =
                contentTypeLabel.Enabled ? SystemColors.WindowText : SystemColors.GrayText;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The file-name label and editor sit at the top (y 27 and 48), and the content-type pair
        /// sits below them (y 258 and 279).
        /// </summary>
        private void InitializeComponent()
        {
            this.attachmentTypesHeaderLabel = new Melmeto.Common.UI.IconLabel();
            this.contentTypeLabel = new LabelX();
            this.contentTypeEditorControl = new Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.UI.ContentTypeEditorControl();
            this.fileNameEditorControl = new Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.UI.FileNameEditorControl();
            this.fileNameLabel = new LabelX();
            this.SuspendLayout();
            // 
            // attachmentTypesHeaderLabel
            // 
            this.attachmentTypesHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.attachmentTypesHeaderLabel.Location = new System.Drawing.Point(3, 3);
            this.attachmentTypesHeaderLabel.Name = "attachmentTypesHeaderLabel";
            this.attachmentTypesHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.attachmentTypesHeaderLabel.Size = new System.Drawing.Size(578, 18);
            this.attachmentTypesHeaderLabel.TabIndex = 0;
            this.attachmentTypesHeaderLabel.Text = "Attachment Types";
            // 
            // contentTypeLabel
            // 
            this.contentTypeLabel.Location = new System.Drawing.Point(23, 258);
            this.contentTypeLabel.Name = "contentTypeLabel";
            this.contentTypeLabel.Size = new System.Drawing.Size(467, 15);
            this.contentTypeLabel.Style = eDotNetBarStyle.Office2000;
            this.contentTypeLabel.TabIndex = 1;
            this.contentTypeLabel.Text = "Actions in the Settings tab will be triggered by attachments with the following Content Types:";
            // 
            // contentTypeEditorControl
            // 
            this.contentTypeEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.contentTypeEditorControl.Location = new System.Drawing.Point(23, 279);
            this.contentTypeEditorControl.Name = "contentTypeEditorControl";
            this.contentTypeEditorControl.Size = new System.Drawing.Size(524, 203);
            this.contentTypeEditorControl.TabIndex = 2;
            // 
            // fileNameEditorControl
            // 
            this.fileNameEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileNameEditorControl.Location = new System.Drawing.Point(23, 48);
            this.fileNameEditorControl.Name = "fileNameEditorControl";
            this.fileNameEditorControl.Size = new System.Drawing.Size(524, 203);
            this.fileNameEditorControl.TabIndex = 3;
            // 
            // fileNameLabel
            // 
            this.fileNameLabel.Location = new System.Drawing.Point(23, 27);
            this.fileNameLabel.Name = "fileNameLabel";
            this.fileNameLabel.Size = new System.Drawing.Size(524, 15);
            this.fileNameLabel.Style = eDotNetBarStyle.Office2000;
            this.fileNameLabel.TabIndex = 1;
            this.fileNameLabel.Text = "Actions in the Settings tab will be triggered by attachments with the following filenames and/or extensions:";
            // 
            // AttachmentTypeEditorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fileNameEditorControl);
            this.Controls.Add(this.contentTypeEditorControl);
            this.Controls.Add(this.fileNameLabel);
            this.Controls.Add(this.contentTypeLabel);
            this.Controls.Add(this.attachmentTypesHeaderLabel);
            this.Name = "AttachmentTypeEditorPanel";
            this.Size = new System.Drawing.Size(581, 508);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
