/*
 * Edits the two Sender ID actions with two groups of radio-style check boxes: one group for a
 * spoofed sender domain, and one inside containerPanel for a failed check. UIFromConfiguration
 * checks the box matching each stored value while isUpdating is set, so the change handlers stay
 * silent. Outside that window, each handler writes its action straight into the
 * SpoofedActionSettings object. ConfigurationFromUI then derives both values from which boxes are
 * checked. Initialize must run before any refresh, because it creates the controls the refresh
 * sets.
 */
using System;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId.UI
{
    /// <summary>
    /// Ties the Sender ID Action tab to the SpoofedActionSettings object held by the owning filter.
    /// The values it reads and writes are the strings StampStatus, Reject and Delete, which are the
    /// ones SpoofedActionSettings.ValidateAction recognises. Stored values reach the page through
    /// two switch statements, and edits travel back along two paths that must agree: the six
    /// CheckedChanged handlers and ConfigurationFromUI. The isUpdating flag keeps these two
    /// directions apart.
    /// </summary>
    public class SpoofedActionSettingsEditorPanel : PagePanel<ClassificationProvider>
    {
        /// <summary>
        /// True only while UIFromConfiguration is setting boxes. The CheckedChanged handlers return
        /// early during that time, so loading the page doesn't write values back.
        /// </summary>
        private bool isUpdating;
        /// <summary>
        /// Nothing in this class assigns components, so it stays null and Dispose only calls the
        /// base class.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Melmeto.Common.UI.IconLabel spoofedActionHeaderLabel;
        private CheckBoxX cbSpoofedDomainReject;
        private Melmeto.Common.UI.DotNetBar.LabelX actionInfoLabel;
        private CheckBoxX cbSpoofedDomainDelete;
        private CheckBoxX cbSpoofedDomainStamp;
        private CheckBoxX cbFailedTestReject;
        private CheckBoxX cbFailedTestDelete;
        private CheckBoxX cbFailedTestStamp;
        private Melmeto.Common.UI.IconLabel failureHeaderLabel;
        private Melmeto.Common.UI.DotNetBar.LabelX failureInfoLabel;
        /// <summary>
        /// This is the parent of the three failed-check boxes, while the spoofed-domain boxes
        /// belong to the page itself.
        /// </summary>
        private System.Windows.Forms.Panel containerPanel;
 
        private SpoofedActionSettings SpoofedActionSettings
        {
            // Casts Owner to SenderIdFilter on each access, so the panel works only under that
            // filter.
            get { return ((SenderIdFilter)Owner).SpoofedActionSettings; }
        }

        public override string TabCaption
        {
            get { return "Action"; }
        }

        public override System.Drawing.Icon Icon
        {
            // This looks up the "Action" entry in Resources.Icons and relies on IconHolder
            // converting to System.Drawing.Icon for the cast.
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(Resources.Icons), @"Action"))); }
        }

        public override void Initialize()
        {
            base.Initialize();

            // This must run before the map entries, images and visibility below, because it
            // creates every control they touch.
            InitializeComponent();

            // The keys are taken from SpoofedActionSettings.PropertyNames, the constants
            // DefineProperties registers, so each action's property is tied to its own info label
            // without repeating the string.
            PropertyControlMap.Add(SpoofedActionSettings.PropertyNames.SpoofedDomainAction, actionInfoLabel);
            PropertyControlMap.Add(SpoofedActionSettings.PropertyNames.FailedTestAction, failureInfoLabel);

            spoofedActionHeaderLabel.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Action);
            // Both section headers use the same Action icon.
            failureHeaderLabel.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Action);
            // The failed-check Delete choice is hidden, leaving only Reject and Stamp visible; it
            // shares its position at (0, 25) with the Stamp box in containerPanel.
            cbFailedTestDelete.Visible = false;

        }

        /// <summary>
        /// The panel's owning object is the settings object, not the filter itself.
        /// </summary>
        public override PPEObject PanelOwner
        {
            get { return SpoofedActionSettings; }
        }

        public override void UIFromConfiguration(Console.UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            isUpdating = true;
            // Matching is case-sensitive, so a stored "reject" ends up in the default case and
            // checks Stamp.
            switch (SpoofedActionSettings.SpoofedDomainAction)
            {
                case "StampStatus":
                    cbSpoofedDomainStamp.Checked = true;
                    break;
                case "Reject":
                    cbSpoofedDomainReject.Checked = true;
                    break;
                case "Delete":
                    cbSpoofedDomainDelete.Checked = true;
                    break;
                // Any value other than the three known actions, including an empty one, is shown
                // as the Stamp choice, just as ValidateAction accepts it as Valid.
                default:
                    cbSpoofedDomainStamp.Checked = true;
                    break;
            }

            // A stored "Delete" here checks cbFailedTestDelete, which Initialize has hidden, so
            // the user sees neither Reject nor Stamp as that choice.
            switch (SpoofedActionSettings.FailedTestAction)
            {
                case "StampStatus":
                    cbFailedTestStamp.Checked = true;
                    break;
                case "Reject":
                    cbFailedTestReject.Checked = true;
                    break;
                case "Delete":
                    cbFailedTestDelete.Checked = true;
                    break;
                default:
                    cbFailedTestStamp.Checked = true;
                    break;
            }
            isUpdating = false;
        }

        /// <summary>
        /// Precedence is Reject, then Delete, then StampStatus. If Reject and Delete were both
        /// checked the result is "Reject", and with no box checked it is "StampStatus". This
        /// recomputes both values from the check boxes, whatever the handlers have already written.
        /// </summary>
        public override void ConfigurationFromUI()
        {
            // The base update runs first, and both action values are then set from the boxes.
            base.ConfigurationFromUI();
            // For example, with Delete checked and Reject cleared, the first test fails and the
            // second writes "Delete".
            if (cbSpoofedDomainReject.Checked)
            {
                SpoofedActionSettings.SpoofedDomainAction = "Reject";
            }
            else if (cbSpoofedDomainDelete.Checked)
            {
                SpoofedActionSettings.SpoofedDomainAction = "Delete";
            }
            else
            {
                SpoofedActionSettings.SpoofedDomainAction = "StampStatus";
            }

            // Because the Delete box is hidden, this normally yields Reject or StampStatus.
            // "Delete" comes out only when a stored Delete was loaded and left unchanged.
            if (cbFailedTestReject.Checked)
            {
                SpoofedActionSettings.FailedTestAction = "Reject";
            }
            else if (cbFailedTestDelete.Checked)
            {
                SpoofedActionSettings.FailedTestAction = "Delete";
            }
            else
            {
                SpoofedActionSettings.FailedTestAction = "StampStatus";
            }
        }


        /// <summary>
        /// Writes its action whenever this box's Checked state changes, in either direction,
        /// without testing the new state. The other five handlers work the same way for their own
        /// action.
        /// </summary>
        private void cbSpoofedDomainReject_CheckedChanged(object sender, EventArgs e)
        {
            // This guard skips the write while UIFromConfiguration is setting boxes, so a refresh
            // doesn't store the value it has just read.
            if(isUpdating)
            {
                return;
            }
            SpoofedActionSettings.SpoofedDomainAction = "Reject";
        }
        
        /// <summary>
        /// This follows the same pattern as the Reject handler, writing Delete for the
        /// spoofed-domain action.
        /// </summary>
        private void cbSpoofedDomainDelete_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }
            SpoofedActionSettings.SpoofedDomainAction = "Delete";
        }

        /// <summary>
        /// A change to this box in either direction stores StampStatus.
        /// </summary>
        private void cbSpoofedDomainStamp_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }
            SpoofedActionSettings.SpoofedDomainAction = "StampStatus";
        }

        /// <summary>
        /// Handlers for the failed-check group write FailedTestAction, not SpoofedDomainAction.
        /// </summary>
        private void cbFailedTestReject_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }
            SpoofedActionSettings.FailedTestAction = "Reject";
        }

        /// <summary>
        /// This handler stays wired even though its box is hidden. It writes Delete only if the
        /// box's state changes outside a refresh.
        /// </summary>
        private void cbFailedTestDelete_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }
            SpoofedActionSettings.FailedTestAction = "Delete";
        }

        private void cbFailedTestStamp_CheckedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }
            SpoofedActionSettings.FailedTestAction = "StampStatus";
        }

        /// <summary>
        /// Child controls added to Controls are disposed by the base class, and components is
        /// released here only when it is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The spoofed-domain choices sit directly on the page, while the failed-check choices are
        /// placed in containerPanel at (41, 180), so the two groups have different parents. Layout
        /// is suspended on both the panel and the page until all controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            spoofedActionHeaderLabel = new Melmeto.Common.UI.IconLabel();
            cbSpoofedDomainReject = new CheckBoxX();
            actionInfoLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
            cbSpoofedDomainDelete = new CheckBoxX();
            cbSpoofedDomainStamp = new CheckBoxX();
            cbFailedTestReject = new CheckBoxX();
            cbFailedTestDelete = new CheckBoxX();
            cbFailedTestStamp = new CheckBoxX();
            failureHeaderLabel = new Melmeto.Common.UI.IconLabel();
            failureInfoLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
            containerPanel = new System.Windows.Forms.Panel();
            containerPanel.SuspendLayout();
            SuspendLayout();
            // 
            // spoofedActionHeaderLabel
            // 
            spoofedActionHeaderLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            spoofedActionHeaderLabel.Location = new System.Drawing.Point(3, 3);
            spoofedActionHeaderLabel.Name = "spoofedActionHeaderLabel";
            spoofedActionHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            spoofedActionHeaderLabel.Size = new System.Drawing.Size(548, 18);
            spoofedActionHeaderLabel.TabIndex = 0;
            spoofedActionHeaderLabel.Text = "Spoofed Domain Action";
            // 
            // cbSpoofedDomainReject
            // 
            cbSpoofedDomainReject.AutoSize = true;
            cbSpoofedDomainReject.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            cbSpoofedDomainReject.Location = new System.Drawing.Point(41, 54);
            cbSpoofedDomainReject.Name = "cbSpoofedDomainReject";
            cbSpoofedDomainReject.Size = new System.Drawing.Size(101, 15);
            cbSpoofedDomainReject.TabIndex = 2;
            cbSpoofedDomainReject.Text = "Reject message";
            cbSpoofedDomainReject.TextColor = System.Drawing.SystemColors.WindowText;
            cbSpoofedDomainReject.CheckedChanged += cbSpoofedDomainReject_CheckedChanged;
            // 
            // actionInfoLabel
            // 
            actionInfoLabel.Location = new System.Drawing.Point(21, 27);
            actionInfoLabel.Name = "actionInfoLabel";
            actionInfoLabel.Size = new System.Drawing.Size(452, 15);
            actionInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2000;
            actionInfoLabel.TabIndex = 1;
            actionInfoLabel.Text = "Action to take when the Sender ID check shows evidence that the sender domain is spoofed:";
            // 
            // cbSpoofedDomainDelete
            // 
            cbSpoofedDomainDelete.AutoSize = true;
            cbSpoofedDomainDelete.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            cbSpoofedDomainDelete.Location = new System.Drawing.Point(41, 79);
            cbSpoofedDomainDelete.Name = "cbSpoofedDomainDelete";
            cbSpoofedDomainDelete.Size = new System.Drawing.Size(102, 15);
            cbSpoofedDomainDelete.TabIndex = 3;
            cbSpoofedDomainDelete.Text = "Delete message";
            cbSpoofedDomainDelete.TextColor = System.Drawing.SystemColors.WindowText;
            cbSpoofedDomainDelete.CheckedChanged += cbSpoofedDomainDelete_CheckedChanged;
            // 
            // cbSpoofedDomainStamp
            // 
            cbSpoofedDomainStamp.AutoSize = true;
            cbSpoofedDomainStamp.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            cbSpoofedDomainStamp.Location = new System.Drawing.Point(41, 104);
            cbSpoofedDomainStamp.Name = "cbSpoofedDomainStamp";
            cbSpoofedDomainStamp.Size = new System.Drawing.Size(329, 15);
            cbSpoofedDomainStamp.TabIndex = 4;
            cbSpoofedDomainStamp.Text = "Stamp message with Sender ID result and continue processing";
            cbSpoofedDomainStamp.TextColor = System.Drawing.SystemColors.WindowText;
            cbSpoofedDomainStamp.CheckedChanged += cbSpoofedDomainStamp_CheckedChanged;
            // 
            // cbFailedTestReject
            // 
            cbFailedTestReject.AutoSize = true;
            cbFailedTestReject.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            cbFailedTestReject.Location = new System.Drawing.Point(0, 0);
            cbFailedTestReject.Name = "cbFailedTestReject";
            cbFailedTestReject.Size = new System.Drawing.Size(101, 15);
            cbFailedTestReject.TabIndex = 0;
            cbFailedTestReject.Text = "Reject message";
            cbFailedTestReject.TextColor = System.Drawing.SystemColors.WindowText;
            cbFailedTestReject.CheckedChanged += cbFailedTestReject_CheckedChanged;
            // 
            // cbFailedTestDelete
            // 
            cbFailedTestDelete.AutoSize = true;
            cbFailedTestDelete.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            cbFailedTestDelete.Location = new System.Drawing.Point(0, 25);
            cbFailedTestDelete.Name = "cbFailedTestDelete";
            cbFailedTestDelete.Size = new System.Drawing.Size(102, 15);
            cbFailedTestDelete.TabIndex = 1;
            cbFailedTestDelete.Text = "Delete message";
            cbFailedTestDelete.TextColor = System.Drawing.SystemColors.WindowText;
            cbFailedTestDelete.CheckedChanged += cbFailedTestDelete_CheckedChanged;
            // 
            // cbFailedTestStamp
            // 
            cbFailedTestStamp.AutoSize = true;
            cbFailedTestStamp.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            cbFailedTestStamp.Location = new System.Drawing.Point(0, 25);
            cbFailedTestStamp.Name = "cbFailedTestStamp";
            cbFailedTestStamp.Size = new System.Drawing.Size(329, 15);
            cbFailedTestStamp.TabIndex = 2;
            cbFailedTestStamp.Text = "Stamp message with Sender ID result and continue processing";
            cbFailedTestStamp.TextColor = System.Drawing.SystemColors.WindowText;
            cbFailedTestStamp.CheckedChanged += cbFailedTestStamp_CheckedChanged;
            // 
            // failureHeaderLabel
            // 
            failureHeaderLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            failureHeaderLabel.Location = new System.Drawing.Point(3, 129);
            failureHeaderLabel.Name = "failureHeaderLabel";
            failureHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            failureHeaderLabel.Size = new System.Drawing.Size(548, 18);
            failureHeaderLabel.TabIndex = 5;
            failureHeaderLabel.Text = "Check Failure Action";
            // 
            // failureInfoLabel
            // 
            failureInfoLabel.Location = new System.Drawing.Point(21, 153);
            failureInfoLabel.Name = "failureInfoLabel";
            failureInfoLabel.Size = new System.Drawing.Size(262, 15);
            failureInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2000;
            failureInfoLabel.TabIndex = 6;
            failureInfoLabel.Text = "If the Sender ID check fails, take the following action:";
            // 
            // containerPanel
            // 
            containerPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            containerPanel.Controls.Add(cbFailedTestReject);
            containerPanel.Controls.Add(cbFailedTestDelete);
            containerPanel.Controls.Add(cbFailedTestStamp);
            containerPanel.Location = new System.Drawing.Point(41, 180);
            containerPanel.Name = "containerPanel";
            containerPanel.Size = new System.Drawing.Size(510, 100);
            containerPanel.TabIndex = 7;
            // 
            // SpoofedActionSettingsEditorPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(failureInfoLabel);
            Controls.Add(actionInfoLabel);
            Controls.Add(failureHeaderLabel);
            Controls.Add(spoofedActionHeaderLabel);
            Controls.Add(cbSpoofedDomainStamp);
            Controls.Add(cbSpoofedDomainDelete);
            Controls.Add(cbSpoofedDomainReject);
            Controls.Add(containerPanel);
            Name = "SpoofedActionSettingsEditorPanel";
            Size = new System.Drawing.Size(554, 619);
            containerPanel.ResumeLayout(false);
            containerPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

    }
}
