/*
 * Edits the loop-detection part of the auto-reply options. A checkbox turns detection on, and two
 * integer inputs set how many replies the same recipient may get within a period of minutes. Each
 * control writes its value straight into the LoopDetectionOption object reached through
 * Owner.Configuration, and UIFromConfiguration copies the stored values back into the controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Common.UI.Editors;
using Melmeto.PolicyProcessingEngine;
using CheckBoxX = Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX;
using System.Drawing;
using Melmeto.Common.UI;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
    public class AutoReplyLoopDetectionSubPanel : ContainablePagePanel<Policy>
    {
        #region Components

        // The required designer variable.

        private IContainer components;
        private MelmetoCheckBoxX cbEnabled;
        private Panel pnlLoopDetection;
        private Label lblLoopDetection3;
        private IntegerInput iiPeriod;
        private Label lblLoopDetection2;
        private IntegerInput iiMaxMessages;
        private Label lblLoopDetection1;

        #endregion

        #region Constructor

        public AutoReplyLoopDetectionSubPanel()
        {
            // The designer code attaches the change handlers only after giving the inputs their
            // starting value of 1, so building the panel never reaches TypedPanelOwner.
            InitializeComponent();
        }

        #endregion

        #region Control Events

        private void iiMaxMessages_ValueChanged(object sender, EventArgs e)
        {
            // For example, a count of 3 with a period of 10 means no more than 3 auto-replies to
            // one recipient in every 10-minute period; the designer gives both inputs a MinValue
            // of 1.
            TypedPanelOwner.MaxAutoResponseCount = ((IntegerInput)sender).Value;
        }

        private void iiPeriod_ValueChanged(object sender, EventArgs e)
        {
            TypedPanelOwner.Window = ((IntegerInput)sender).Value;
        }

        private void chkEnabled_CheckedChanged(object sender, EventArgs e)
        {
            TypedPanelOwner.Enabled = ((CheckBoxX)sender).Checked;
            UpdateUI();
        }

        #endregion

        #region Private Methods

        private void UpdateUI()
        {
            // This only greys out the inputs; the stored MaxAutoResponseCount and Window keep
            // their values.
            pnlLoopDetection.Enabled = cbEnabled.Checked;
        }

        private AutoResponderCapabilityConfiguration TypedConfiguration
        {
            get
            {
                if (Owner != null)
                {
                    return (AutoResponderCapabilityConfiguration)Owner.Configuration;
                }

                return null;
            }
        }

        /// <summary>
        /// This is null whenever there is no Owner, and the handlers and UIFromConfiguration use it
        /// without a check, so they need an Owner with an auto-responder configuration.
        /// </summary>
        private AutoReplyLoopDetectionOptions TypedPanelOwner
        {
            get
            {
                if (TypedConfiguration != null)
                {
                    return TypedConfiguration.AutoReplyOptions.LoopDetectionOption;
                }

                return null;
            }
        }

        protected override PolicyProcessingEngine.PPEObject PanelOwnerImpl
        {
            get { return TypedPanelOwner; }
        }

        #endregion


        #region ContainablePagePanel<Policy> Members
        
        public override void Initialize()
        {
            base.Initialize();
            // The keys name the properties that the two ValueChanged handlers write.
            PropertyControlMap.Add("LoopDetectionOption.MaxAutoResponseCount", iiMaxMessages);
            PropertyControlMap.Add("LoopDetectionOption.Window", iiPeriod);
            UpdateUI();
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            // Setting these controls can run their change handlers, which write the same values
            // back; the checkbox handler also runs UpdateUI, so pnlLoopDetection follows the
            // stored setting.
            cbEnabled.Checked = TypedPanelOwner.Enabled;
            iiMaxMessages.Value = TypedPanelOwner.MaxAutoResponseCount;
            iiPeriod.Value = TypedPanelOwner.Window;
        }

        #endregion

        #region Clean up

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbEnabled = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.pnlLoopDetection = new System.Windows.Forms.Panel();
            this.lblLoopDetection3 = new System.Windows.Forms.Label();
            this.iiPeriod = new Melmeto.Common.UI.Editors.IntegerInput();
            this.lblLoopDetection2 = new System.Windows.Forms.Label();
            this.iiMaxMessages = new Melmeto.Common.UI.Editors.IntegerInput();
            this.lblLoopDetection1 = new System.Windows.Forms.Label();
            this.pnlLoopDetection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iiPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iiMaxMessages)).BeginInit();
            this.SuspendLayout();
            // cbEnabled
            this.cbEnabled.AntiAlias = false;
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(0, 0);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(134, 15);
            this.cbEnabled.TabIndex = 5;
            this.cbEnabled.Text = "Enable Loop Detection";
            this.cbEnabled.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.chkEnabled_CheckedChanged);
            // pnlLoopDetection
            this.pnlLoopDetection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlLoopDetection.Controls.Add(this.lblLoopDetection3);
            this.pnlLoopDetection.Controls.Add(this.iiPeriod);
            this.pnlLoopDetection.Controls.Add(this.lblLoopDetection2);
            this.pnlLoopDetection.Controls.Add(this.iiMaxMessages);
            this.pnlLoopDetection.Controls.Add(this.lblLoopDetection1);
            this.pnlLoopDetection.Location = new System.Drawing.Point(3, 21);
            this.pnlLoopDetection.Margin = new System.Windows.Forms.Padding(0);
            this.pnlLoopDetection.Name = "pnlLoopDetection";
            this.pnlLoopDetection.Size = new System.Drawing.Size(340, 40);
            this.pnlLoopDetection.TabIndex = 6;
            // lblLoopDetection3
            this.lblLoopDetection3.AutoSize = true;
            this.lblLoopDetection3.Location = new System.Drawing.Point(269, 22);
            this.lblLoopDetection3.Name = "lblLoopDetection3";
            this.lblLoopDetection3.Size = new System.Drawing.Size(70, 13);
            this.lblLoopDetection3.TabIndex = 9;
            this.lblLoopDetection3.Text = "minute period";
            // iiPeriod
            this.iiPeriod.BackgroundStyle.Class = "DateTimeInputBackground";
            this.iiPeriod.Location = new System.Drawing.Point(184, 19);
            this.iiPeriod.MinValue = 1;
            this.iiPeriod.Name = "iiPeriod";
            this.iiPeriod.ShowUpDown = true;
            this.iiPeriod.Size = new System.Drawing.Size(56, 20);
            this.iiPeriod.TabIndex = 8;
            this.iiPeriod.Value = 1;
            this.iiPeriod.ValueChanged += new System.EventHandler(this.iiPeriod_ValueChanged);
            // lblLoopDetection2
            this.lblLoopDetection2.AutoSize = true;
            this.lblLoopDetection2.Location = new System.Drawing.Point(107, 22);
            this.lblLoopDetection2.Name = "lblLoopDetection2";
            this.lblLoopDetection2.Size = new System.Drawing.Size(71, 13);
            this.lblLoopDetection2.TabIndex = 7;
            this.lblLoopDetection2.Text = "times in every";
            // iiMaxMessages
            this.iiMaxMessages.BackgroundStyle.Class = "DateTimeInputBackground";
            this.iiMaxMessages.Location = new System.Drawing.Point(23, 19);
            this.iiMaxMessages.MinValue = 1;
            this.iiMaxMessages.Name = "iiMaxMessages";
            this.iiMaxMessages.ShowUpDown = true;
            this.iiMaxMessages.Size = new System.Drawing.Size(56, 20);
            this.iiMaxMessages.TabIndex = 6;
            this.iiMaxMessages.Value = 1;
            this.iiMaxMessages.ValueChanged += new System.EventHandler(this.iiMaxMessages_ValueChanged);
            // lblLoopDetection1
            this.lblLoopDetection1.AutoSize = true;
            this.lblLoopDetection1.Location = new System.Drawing.Point(20, 0);
            this.lblLoopDetection1.Name = "lblLoopDetection1";
            this.lblLoopDetection1.Size = new System.Drawing.Size(239, 13);
            this.lblLoopDetection1.TabIndex = 5;
            this.lblLoopDetection1.Text = "Auto-respond to the same recipient no more than:";
            // AutoReplyLoopDetectionSubPanel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlLoopDetection);
            this.Controls.Add(this.cbEnabled);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "AutoReplyLoopDetectionSubPanel";
            this.Size = new System.Drawing.Size(346, 61);
            this.pnlLoopDetection.ResumeLayout(false);
            this.pnlLoopDetection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iiPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iiMaxMessages)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
