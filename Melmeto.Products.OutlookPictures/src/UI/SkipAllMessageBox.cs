/*
 * Shows an error message with OK and Cancel and a check box that, once ticked, makes every later
 * call to Show return Ignore without showing anything. One instance is meant to be reused across
 * many errors, so the skip choice persists between calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Melmeto.Common.UI;

namespace Melmeto.Products.OutlookPictures.UI
{
    public class SkipAllMessageBox  : MelmetoForm
    {
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private ButtonX btnOK;
        private ButtonX btnCancel;
        private Label lblMessageText;
        private PictureBox pbIcon;
        private CheckBox chkSkipAll;
        private Panel panel2;

        public SkipAllMessageBox()
        {
            InitializeComponent();
            pbIcon.Image = SystemIcons.Error.ToBitmap();
            Visible = false;
        }

        public DialogResult Show(string messageTxt, string title)
        {
            if (Skipping)
            {
                // Ignore returns at once while skipping is on, and no dialog is shown.
                return DialogResult.Ignore;
            }
            Text = title;
            lblMessageText.Text = messageTxt;
            // The text and title are replaced on every call because the same form is reused for
            // each error.
            return ShowDialog();
        }

        public bool Skipping { get; set; }

        private void chkSkipAll_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null)
            {
                return;
            }
            // Unticking the box turns skipping off again, but only while the dialog is still open.
            Skipping = cb.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.chkSkipAll = new CheckBox();
            this.btnOK = new ButtonX();
            this.btnCancel = new ButtonX();
            this.lblMessageText = new Label();
            this.pbIcon = new PictureBox();
            this.panel2 = new Panel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.FromArgb(194, 217, 247);
            this.panel1.Controls.Add(this.chkSkipAll);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 84);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(444, 40);
            this.panel1.TabIndex = 17;
            // 
            // chkSkipAll
            // 
            this.chkSkipAll.AutoSize = true;
            this.chkSkipAll.Location = new Point(12, 11);
            this.chkSkipAll.Name = "chkSkipAll";
            this.chkSkipAll.Size = new Size(136, 17);
            this.chkSkipAll.TabIndex = 5;
            this.chkSkipAll.Text = "Skip all non image files ";
            this.chkSkipAll.UseVisualStyleBackColor = true;
            this.chkSkipAll.CheckedChanged += new EventHandler(this.chkSkipAll_CheckedChanged);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = AccessibleRole.PushButton;
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnOK.Location = new Point(275, 9);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Tooltip = "Resolve the next picture";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(356, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Tooltip = "Cancel and do NOT update the AD";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // lblMessageText
            // 
            this.lblMessageText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMessageText.AutoEllipsis = true;
            this.lblMessageText.BackColor = Color.White;
            this.lblMessageText.Location = new Point(71, 22);
            this.lblMessageText.Name = "lblMessageText";
            this.lblMessageText.Size = new Size(360, 60);
            this.lblMessageText.TabIndex = 5;
            this.lblMessageText.UseMnemonic = false;
            // 
            // pbIcon
            // 
            this.pbIcon.Location = new Point(33, 22);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new Size(32, 32);
            this.pbIcon.TabIndex = 19;
            this.pbIcon.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel2.BackColor = Color.White;
            this.panel2.Controls.Add(this.lblMessageText);
            this.panel2.Controls.Add(this.pbIcon);
            this.panel2.Location = new Point(0, -1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(444, 116);
            this.panel2.TabIndex = 20;
            // 
            // SkipAllMessageBox
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(444, 124);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new Size(450, 152);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(450, 152);
            this.Name = "SkipAllMessageBox";
            this.ShowInTaskbar = false;
            this.Text = "";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
