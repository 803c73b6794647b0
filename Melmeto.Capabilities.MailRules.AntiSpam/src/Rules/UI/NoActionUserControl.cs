/*
 * Shows a single label asking the user to choose an action; the panel has no editors or handlers,
 * so nothing is ever written back to its owner.
 */
using System.Windows.Forms;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI
{
    public class NoActionUserControl : PagePanel<AntiSpamActionSettings>
    {
        /// <summary>
        /// The as cast returns null when Owner is not NoActionSettings, and PanelOwner passes that
        /// null on.
        /// </summary>
        private NoActionSettings ActionSettings
        {
            get { return this.Owner as NoActionSettings; }
        }

        public NoActionUserControl()
        {
        }

        /// <summary>
        /// Controls are built here rather than in the constructor, so the label does not exist
        /// until Initialize runs.
        /// </summary>
        public override void Initialize()
        {
            InitializeComponent();
        }

        public override PPEObject PanelOwner
        {
            get { return ActionSettings; }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblNoActionMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.lblNoActionMessage.AutoSize = true;
            this.lblNoActionMessage.Location = new System.Drawing.Point(3, 0);
            this.lblNoActionMessage.Name = "lblNoActionMessage";
            this.lblNoActionMessage.Size = new System.Drawing.Size(194, 13);
            this.lblNoActionMessage.TabIndex = 0;
            this.lblNoActionMessage.Text = "Please select action from the list above.";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.lblNoActionMessage);
            this.Name = "NoActionUserControl";
            this.Size = new System.Drawing.Size(200, 13);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label lblNoActionMessage;

        #endregion
    }
}
