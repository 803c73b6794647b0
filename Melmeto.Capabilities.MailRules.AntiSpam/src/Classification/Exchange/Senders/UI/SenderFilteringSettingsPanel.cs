/*
 * Adds an "Advanced..." button and a labelled heading to the general settings page. Clicking the
 * button opens a modal console form that hosts a BlockedSenderActionPanel for the classification
 * provider. The form has a fixed size and border, is centred on its parent and is disposed as soon
 * as the dialog closes. Initialize only adds the heading icon on top of the base panel setup.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Console;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.UI
{
    public class SenderFilteringSettingsPanel : GeneralSettingsPanel
    {
        #region Controls

        private System.ComponentModel.IContainer components = null;
        private ButtonX btnAdvanced;
        private IconLabel settingsLabel;

        #endregion

        /************************************************************************/
        /* ***** CONSTRUCTORS ***** ***** CONSTRUCTORS ***** ***** CONSTRUCTORS ** */
        /************************************************************************/

        #region Constructors

        public SenderFilteringSettingsPanel()
        {
            InitializeComponent();
        }

        #endregion

        /************************************************************************/
        /* ***** OVERRIDDEN ***** ***** OVERRIDDEN ***** ***** OVERRIDDEN ***** **/
        /* ***** METHODS ***** ***** METHODS ***** ***** METHODS ***** ***** **** */
        /************************************************************************/

        #region Overridden Methods

        public override void Initialize()
        {
            base.Initialize();
            // The icon is set after base.Initialize has run, not in the constructor.
            settingsLabel.Image = IconLibrary.ToSmallBitmap(Icons.Action);
        }

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            // view advanced action panel
            using (MelmetoConsoleForm<ClassificationProvider> optionalForm = new MelmetoConsoleForm<ClassificationProvider>())
            {
                // This panel's Owner is copied onto the dialog before the blocked sender panel is
                // attached to it.
                optionalForm.Owner = this.Owner;

                BlockedSenderActionPanel panel = new BlockedSenderActionPanel();

                // The size is 448 by 190 pixels. With FixedDialog and no maximize or minimize
                // boxes, the user cannot resize the dialog.
                optionalForm.Width = 448;
                optionalForm.Height = 190;
                optionalForm.PagePanel = panel;
                optionalForm.StartPosition = FormStartPosition.CenterParent;
                optionalForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                // The chained assignment sets all three properties to false.
                optionalForm.MaximizeBox = optionalForm.MinimizeBox = optionalForm.ShowInTaskbar = false;

                // This call blocks until the dialog closes and its result is ignored. The using
                // block then disposes the form.
                optionalForm.ShowDialog();
            }
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose call, never from the
            // finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The heading sits at y 136 and the button just below it at y 163. Their TabIndex values,
        /// 10 and 11, follow that order.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAdvanced = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.settingsLabel = new Melmeto.Common.UI.IconLabel();
            this.SuspendLayout();
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAdvanced.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.Orange;
            this.btnAdvanced.Location = new System.Drawing.Point(23, 163);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(114, 23);
            this.btnAdvanced.TabIndex = 11;
            this.btnAdvanced.Text = "Advanced...";
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // settingsLabel
            // 
            this.settingsLabel.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.settingsLabel.Location = new System.Drawing.Point(3, 136);
            this.settingsLabel.Name = "settingsLabel";
            this.settingsLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.settingsLabel.Size = new System.Drawing.Size(475, 18);
            this.settingsLabel.TabIndex = 10;
            this.settingsLabel.Text = "Sender Filtering Advanced Action Settings";
            // 
            // SenderFilteringSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnAdvanced);
            this.Controls.Add(this.settingsLabel);
            this.Name = "SenderFilteringSettingsPanel";
            this.Size = new System.Drawing.Size(523, 419);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
