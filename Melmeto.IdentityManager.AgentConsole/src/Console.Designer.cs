namespace Melmeto.IdentityManager.AgentConsole
{
    partial class Console
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageUsers;
        private System.Windows.Forms.TabPage tabPageLicense;
        private System.Windows.Forms.ListView listViewUsers;
        private System.Windows.Forms.ColumnHeader columnAddress;
        private System.Windows.Forms.ColumnHeader columnDisplayName;
        private System.Windows.Forms.Label labelAddress;
        private System.Windows.Forms.TextBox textBoxAddress;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Label labelUserCount;
        private System.Windows.Forms.Label labelLicenseStatus;
        private System.Windows.Forms.Label labelLicenseFileCaption;
        private System.Windows.Forms.Label labelLicenseFile;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonClose;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_tabPaddingCorrector != null)
                {
                    _tabPaddingCorrector.ReleaseHandle();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageUsers = new System.Windows.Forms.TabPage();
            this.tabPageLicense = new System.Windows.Forms.TabPage();
            this.listViewUsers = new System.Windows.Forms.ListView();
            this.columnAddress = new System.Windows.Forms.ColumnHeader();
            this.columnDisplayName = new System.Windows.Forms.ColumnHeader();
            this.labelAddress = new System.Windows.Forms.Label();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.labelUserCount = new System.Windows.Forms.Label();
            this.labelLicenseStatus = new System.Windows.Forms.Label();
            this.labelLicenseFileCaption = new System.Windows.Forms.Label();
            this.labelLicenseFile = new System.Windows.Forms.Label();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this.tabPageUsers.SuspendLayout();
            this.tabPageLicense.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabControl.Controls.Add(this.tabPageUsers);
            this.tabControl.Controls.Add(this.tabPageLicense);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(560, 360);
            this.tabControl.TabIndex = 0;
            // 
            // tabPageUsers
            // 
            this.tabPageUsers.Controls.Add(this.labelAddress);
            this.tabPageUsers.Controls.Add(this.textBoxAddress);
            this.tabPageUsers.Controls.Add(this.buttonAdd);
            this.tabPageUsers.Controls.Add(this.listViewUsers);
            this.tabPageUsers.Controls.Add(this.buttonRemove);
            this.tabPageUsers.Controls.Add(this.labelUserCount);
            this.tabPageUsers.Location = new System.Drawing.Point(4, 22);
            this.tabPageUsers.Name = "tabPageUsers";
            this.tabPageUsers.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageUsers.Size = new System.Drawing.Size(552, 334);
            this.tabPageUsers.TabIndex = 0;
            this.tabPageUsers.Text = "Licensed users";
            this.tabPageUsers.UseVisualStyleBackColor = true;
            // 
            // labelAddress
            // 
            this.labelAddress.AutoSize = true;
            this.labelAddress.Location = new System.Drawing.Point(8, 14);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Text = "Email address:";
            // 
            // textBoxAddress
            // 
            this.textBoxAddress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxAddress.Location = new System.Drawing.Point(100, 11);
            this.textBoxAddress.Name = "textBoxAddress";
            this.textBoxAddress.Size = new System.Drawing.Size(350, 20);
            this.textBoxAddress.TabIndex = 0;
            this.textBoxAddress.TextChanged += new System.EventHandler(this.TextBoxAddressTextChanged);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonAdd.Enabled = false;
            this.buttonAdd.Location = new System.Drawing.Point(460, 9);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(84, 24);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "&Add";
            this.buttonAdd.Click += new System.EventHandler(this.ButtonAddClick);
            // 
            // listViewUsers
            // 
            this.listViewUsers.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.listViewUsers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnAddress, this.columnDisplayName });
            this.listViewUsers.FullRowSelect = true;
            this.listViewUsers.HideSelection = false;
            this.listViewUsers.Location = new System.Drawing.Point(8, 42);
            this.listViewUsers.Name = "listViewUsers";
            this.listViewUsers.Size = new System.Drawing.Size(536, 250);
            this.listViewUsers.TabIndex = 2;
            this.listViewUsers.View = System.Windows.Forms.View.Details;
            this.listViewUsers.SelectedIndexChanged += new System.EventHandler(this.ListViewUsersSelectedIndexChanged);
            // 
            // columnAddress
            // 
            this.columnAddress.Text = "Email address";
            this.columnAddress.Width = 260;
            // 
            // columnDisplayName
            // 
            this.columnDisplayName.Text = "Display name";
            this.columnDisplayName.Width = 250;
            // 
            // buttonRemove
            // 
            this.buttonRemove.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonRemove.Enabled = false;
            this.buttonRemove.Location = new System.Drawing.Point(460, 300);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(84, 24);
            this.buttonRemove.TabIndex = 3;
            this.buttonRemove.Text = "&Remove";
            this.buttonRemove.Click += new System.EventHandler(this.ButtonRemoveClick);
            // 
            // labelUserCount
            // 
            this.labelUserCount.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.labelUserCount.AutoSize = true;
            this.labelUserCount.Location = new System.Drawing.Point(8, 305);
            this.labelUserCount.Name = "labelUserCount";
            // 
            // tabPageLicense
            // 
            this.tabPageLicense.Controls.Add(this.labelLicenseStatus);
            this.tabPageLicense.Controls.Add(this.labelLicenseFileCaption);
            this.tabPageLicense.Controls.Add(this.labelLicenseFile);
            this.tabPageLicense.Location = new System.Drawing.Point(4, 22);
            this.tabPageLicense.Name = "tabPageLicense";
            this.tabPageLicense.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageLicense.Size = new System.Drawing.Size(552, 334);
            this.tabPageLicense.TabIndex = 1;
            this.tabPageLicense.Text = "Licence";
            this.tabPageLicense.UseVisualStyleBackColor = true;
            // 
            // labelLicenseStatus
            // 
            this.labelLicenseStatus.Location = new System.Drawing.Point(8, 14);
            this.labelLicenseStatus.Name = "labelLicenseStatus";
            this.labelLicenseStatus.Size = new System.Drawing.Size(536, 40);
            // 
            // labelLicenseFileCaption
            // 
            this.labelLicenseFileCaption.AutoSize = true;
            this.labelLicenseFileCaption.Location = new System.Drawing.Point(8, 64);
            this.labelLicenseFileCaption.Name = "labelLicenseFileCaption";
            this.labelLicenseFileCaption.Text = "Licence file:";
            // 
            // labelLicenseFile
            // 
            this.labelLicenseFile.Location = new System.Drawing.Point(100, 64);
            this.labelLicenseFile.Name = "labelLicenseFile";
            this.labelLicenseFile.Size = new System.Drawing.Size(444, 40);
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonSave.Enabled = false;
            this.buttonSave.Location = new System.Drawing.Point(398, 380);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(84, 26);
            this.buttonSave.TabIndex = 1;
            this.buttonSave.Text = "&Save";
            this.buttonSave.Click += new System.EventHandler(this.ButtonSaveClick);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonClose.Location = new System.Drawing.Point(488, 380);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(84, 26);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "&Close";
            this.buttonClose.Click += new System.EventHandler(this.ButtonCloseClick);
            // 
            // Console
            // 
            this.AcceptButton = this.buttonAdd;
            this.ClientSize = new System.Drawing.Size(584, 416);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonClose);
            this.MinimumSize = new System.Drawing.Size(480, 320);
            this.Name = "Console";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.ConsoleLoad);
            this.tabPageLicense.ResumeLayout(false);
            this.tabPageLicense.PerformLayout();
            this.tabPageUsers.ResumeLayout(false);
            this.tabPageUsers.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
