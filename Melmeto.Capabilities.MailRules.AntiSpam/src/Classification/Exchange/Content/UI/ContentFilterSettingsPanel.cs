/*
 * Extends the general settings tab with postmark validation and an advanced action dialog. The
 * checkbox tracks GeneralSettings.OutlookEmailPostmarkValidationEnabled in three ways:
 * UIFromConfiguration copies the stored value in, ConfigurationFromUI copies it back, and the
 * CheckedChanged handler writes it at once on each toggle. The Advanced button opens
 * ActionSettingsPanel in a fixed-size modal dialog that is given the same Owner. Unlike the list
 * pages, this page builds its controls in the constructor, so they exist before Initialize runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console.Elements;
using Melmeto.Console;
using Melmeto.Common.Imaging.Icons;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.UI
{
    /// <summary>
    /// Content Filter General Settings Page.
    /// </summary>
    public class ContentFilterSettingsPanel : GeneralSettingsPanel
    {
        #region Constructors

        public ContentFilterSettingsPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        private ContentFilterSettings GeneralSettings
        {
            // ContentFilter's GeneralSettings is cast to ContentFilterSettings. Either cast throws
            // InvalidCastException if Owner or its settings object is of another type.
            get { return (ContentFilterSettings)((ContentFilter)(object)Owner).GeneralSettings; }
        }

        #endregion

        #region PagePanel Overrides

        public override void Initialize()
        {
            base.Initialize();
            
            // The full property name is mapped to the checkbox itself, because this setting has no
            // separate description label.
            PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.GeneralSettings.OutlookEmailPostmarkValidationEnabled", cbOutlookPostmarkValidation);

            outlookPostmarkLabel.Image = Common.UI.IconLibrary.ToSmallBitmap(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons.Outlook);
            advancedSettingsLabel.Image = Common.UI.IconLibrary.ToSmallBitmap(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons.Action);
        }

        public override Melmeto.PolicyProcessingEngine.PPEObject PanelOwner
        {
            get { return GeneralSettings; }
        }

        public override string TabCaption
        {
            get { return "General"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons), "Settings"))); }
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);            

            // If this assignment raises CheckedChanged, the handler only writes back the value
            // just read here.
            cbOutlookPostmarkValidation.Checked = GeneralSettings.OutlookEmailPostmarkValidationEnabled;
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();

            GeneralSettings.OutlookEmailPostmarkValidationEnabled = cbOutlookPostmarkValidation.Checked;
        }

        #endregion

        private void cbOutlookPostmarkValidation_CheckedChanged(object sender, EventArgs e)
        {
            // Writes through on every toggle, so the setting changes before ConfigurationFromUI
            // runs. For example, unchecking the box sets it to false at once.
            GeneralSettings.OutlookEmailPostmarkValidationEnabled = cbOutlookPostmarkValidation.Checked;
        }

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            // The using block disposes the form as soon as ShowDialog returns.
            using (MelmetoConsoleForm<ClassificationProvider> advancedSettingsForm = new MelmetoConsoleForm<ClassificationProvider>())
            {
                // Hands this page's Owner to the dialog, so the dialog receives the same object
                // this page reads its settings from.
                advancedSettingsForm.Owner = this.Owner;

                ActionSettingsPanel advancedSettings = new ActionSettingsPanel();
                // The size is fixed at 488 by 390. FixedDialog together with the disabled maximize
                // box keeps the user from resizing it.
                advancedSettingsForm.Width = 488;
                advancedSettingsForm.Height = 390;

                advancedSettingsForm.PagePanel = advancedSettings;
                advancedSettingsForm.StartPosition = FormStartPosition.CenterParent;
                advancedSettingsForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                advancedSettingsForm.MaximizeBox = advancedSettingsForm.MinimizeBox = advancedSettingsForm.ShowInTaskbar = false;

                // The handler is blocked until the dialog closes.
                advancedSettingsForm.ShowDialog();
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The postmark header sits at 129 with its checkbox at 159, and the advanced header sits
        /// at 187 with its button at 212. The CheckedChanged and Click handlers are attached here,
        /// inside the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.outlookPostmarkLabel = new Melmeto.Common.UI.IconLabel();
            this.cbOutlookPostmarkValidation = new CheckBoxX();
            this.advancedSettingsLabel = new Melmeto.Common.UI.IconLabel();
            this.btnAdvanced = new ButtonX();
            this.SuspendLayout();

            this.outlookPostmarkLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.outlookPostmarkLabel.Location = new Point(3, 129);
            this.outlookPostmarkLabel.Name = "outlookPostmarkLabel";
            this.outlookPostmarkLabel.Padding = new Padding(20, 0, 0, 0);
            this.outlookPostmarkLabel.Size = new Size(475, 18);
            this.outlookPostmarkLabel.TabIndex = 6;
            this.outlookPostmarkLabel.Text = "Outlook Email Postmark";

            this.cbOutlookPostmarkValidation.AutoSize = true;
            this.cbOutlookPostmarkValidation.Location = new Point(23, 159);
            this.cbOutlookPostmarkValidation.Name = "cbOutlookPostmarkValidation";
            this.cbOutlookPostmarkValidation.Size = new Size(114, 15);
            this.cbOutlookPostmarkValidation.TabIndex = 5;
            this.cbOutlookPostmarkValidation.Text = "Validation Enabled";
            this.cbOutlookPostmarkValidation.TextColor = SystemColors.WindowText;
            this.cbOutlookPostmarkValidation.CheckedChanged += new EventHandler(this.cbOutlookPostmarkValidation_CheckedChanged);

            this.advancedSettingsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.advancedSettingsLabel.Location = new Point(3, 187);
            this.advancedSettingsLabel.Name = "advancedSettingsLabel";
            this.advancedSettingsLabel.Padding = new Padding(20, 0, 0, 0);
            this.advancedSettingsLabel.Size = new Size(475, 18);
            this.advancedSettingsLabel.TabIndex = 6;
            this.advancedSettingsLabel.Text = "Advanced Action Settings";

            this.btnAdvanced.AccessibleRole = AccessibleRole.PushButton;
            this.btnAdvanced.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnAdvanced.Location = new Point(23, 212);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new Size(114, 23);
            this.btnAdvanced.TabIndex = 7;
            this.btnAdvanced.Text = "Advanced...";
            this.btnAdvanced.Click += new EventHandler(this.btnAdvanced_Click);

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnAdvanced);
            this.Controls.Add(this.advancedSettingsLabel);
            this.Controls.Add(this.outlookPostmarkLabel);
            this.Controls.Add(this.cbOutlookPostmarkValidation);
            this.Name = "ContentFilterSettingsPanel";
            this.Size = new Size(478, 405);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Melmeto.Common.UI.IconLabel outlookPostmarkLabel;
        private CheckBoxX cbOutlookPostmarkValidation;
        private Melmeto.Common.UI.IconLabel advancedSettingsLabel;
        private ButtonX btnAdvanced;
    }
}
