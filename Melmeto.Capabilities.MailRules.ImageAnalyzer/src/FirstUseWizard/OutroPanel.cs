/*
 * Final page of the first-use wizard. It shows a closing message and a checkbox, exposed as
 * LaunchConsole, that asks whether to launch the console after setup.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.FirstUseWizard
{
    public class OutroPanel : FinishWizardPage
    {
        #region Property

        /// <summary>
        /// Hidden from designer serialization, so the value comes from the checkbox at run time and
        /// is not written into InitializeComponent.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LaunchConsole
        {
            get { return cbLaunchConsole.Checked; }
            set { cbLaunchConsole.Checked = value; }
        }

        #endregion Property

        #region Initialization

        public OutroPanel()
        {
            InitializeComponent();
        }

        #endregion Initialization

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutroPanel));
            this.label1 = new System.Windows.Forms.Label();
            this.cbLaunchConsole = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.SuspendLayout();
            // label1
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right))));
            this.label1.Location = new System.Drawing.Point(0, 58);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(452, 42);
            this.label1.TabIndex = 25;
            this.label1.Text = resources.GetString("label1.Text");
            // cbLaunchConsole
            this.cbLaunchConsole.Checked = true;
            this.cbLaunchConsole.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbLaunchConsole.CheckValue = "Y";
            this.cbLaunchConsole.Location = new System.Drawing.Point(0, 103);
            this.cbLaunchConsole.Name = "cbLaunchConsole";
            this.cbLaunchConsole.Size = new System.Drawing.Size(229, 23);
            this.cbLaunchConsole.TabIndex = 24;
            this.cbLaunchConsole.Text = "Launch Melmeto Console";
            this.cbLaunchConsole.TextColor = System.Drawing.SystemColors.WindowText;
            // OutroPanel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbLaunchConsole);
            this.Name = "OutroPanel";
            this.Controls.SetChildIndex(this.pageTitle, 0);
            this.Controls.SetChildIndex(this.pageDescription, 0);
            this.Controls.SetChildIndex(this.cbLaunchConsole, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private Label label1;
        private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbLaunchConsole;

        #endregion Dispose
    }
}
