/*
 * Modal location picker: callers fill a drop-down list with AddOption, may preselect an entry
 * through SelectedItem, show the form, and read SelectedItem back after OK, which returns the data
 * object paired with the chosen entry rather than its display text.
 */
namespace Melmeto.Connectors.MailRules.Conditions.People.InsideOutside.UI
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Melmeto.Common.UI;
    using Melmeto.Common.UI.DotNetBar;
    using Melmeto.Common.UI.DotNetBar.Controls;

    public class EditLocationForm : MelmetoForm
    {
        private IContainer components;
        public Label lblSenderLocation;
        private ButtonX btnOK;
        private ButtonX btnCancel;
        private ComboBoxEx cboLocation;

        public EditLocationForm()
            : base()
        {
            this.InitializeComponent();
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
        }

        public void AddOption(string Text, object data)
        {
            cboLocation.Items.Add(new LocationOption(Text, data));
        }

        public object SelectedItem
        {
            get
            {
                // Requires a selection: with none, the cast yields null and reading Data throws.
                return ((LocationOption)cboLocation.SelectedItem).Data;
            }
            set
            {
                // Matches by ToString, so equal text from another type still selects; the first
                // match wins and no match keeps the current selection.
                foreach (LocationOption data in cboLocation.Items)
                {
                    if (data.Data.ToString() == value.ToString())
                    {
                        cboLocation.SelectedItem = data;
                        break;
                    }
                }
            }
        }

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
            this.lblSenderLocation = new Label();
            this.btnOK = new ButtonX();
            this.btnCancel = new ButtonX();
            this.cboLocation = new ComboBoxEx();
            base.SuspendLayout();
            this.lblSenderLocation.AutoSize = true;
            this.lblSenderLocation.Location = new System.Drawing.Point(6, 0x0d);
            this.lblSenderLocation.Name = "lblSenderLocation";
            this.lblSenderLocation.Size = new System.Drawing.Size(0x33, 13);
            this.lblSenderLocation.TabIndex = 0;
            this.lblSenderLocation.Text = "Location:";
            this.btnOK.AccessibleRole = AccessibleRole.PushButton;
            this.btnOK.ColorTable = eButtonColor.BlueWithBackground;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(0xaf, 0x48);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(0x4b, 0x17);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.ColorTable = eButtonColor.BlueWithBackground;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(0x100, 0x48);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(0x4b, 0x17);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.cboLocation.DisplayMember = "Text";
            this.cboLocation.DrawMode = DrawMode.OwnerDrawFixed;
            this.cboLocation.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboLocation.FormattingEnabled = true;
            this.cboLocation.ItemHeight = 14;
            this.cboLocation.Location = new System.Drawing.Point(9, 30);
            this.cboLocation.Name = "cboLocation";
            this.cboLocation.Size = new System.Drawing.Size(0x142, 20);
            this.cboLocation.TabIndex = 4;
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0x155, 0x6b);
            base.Controls.Add(this.cboLocation);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.lblSenderLocation);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "EditLocationForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            this.Text = "Select location";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
