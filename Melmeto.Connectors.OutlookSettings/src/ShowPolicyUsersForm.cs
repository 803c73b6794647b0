/*
 * Dialog listing the users that a policy's conditions and exceptions select. Setting Policy calls
 * FillPolicyUsers, which creates the connector's Implementation and asks it for the full operand
 * list of that one policy. Each operand's display name is shown, with the operand kept in the
 * item's Tag. The first row is then selected, and the Test button is enabled only while exactly
 * one row is selected; a double-click forwards to that button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Console;
using Melmeto.Common.UI.DotNetBar;

namespace Melmeto.Connectors.OutlookSettings
{
    public class ShowPolicyUsersForm : MelmetoForm
    {
        #region Members

        private Policy _policy;
        private Melmeto.Console.MMCSnapIn _snapIn;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private Common.UI.VistaListView lvUsers;
        private ColumnHeader chUser;
        private Common.UI.DotNetBar.ButtonX btnTest;
        private Common.UI.DotNetBar.ButtonX btnClose;
        #endregion

        #region Constructor / Overrides

        public ShowPolicyUsersForm()
        {
            InitializeComponent();

            // The image list holds one icon at index 0, and every list item uses it.
            lvUsers.SmallImageList = new ImageList();
            lvUsers.SmallImageList.ColorDepth = ColorDepth.Depth16Bit;
            lvUsers.SmallImageList.ImageSize = SystemInformation.SmallIconSize;
            lvUsers.SmallImageList.Images.Add(new Icon(Resources.Icons.OutlookUser, lvUsers.SmallImageList.ImageSize));
            lvUsers.SelectedIndexChanged += new EventHandler(lvUsers_SelectedIndexChanged);
            lvUsers.DoubleClick += new EventHandler(lvUsers_DoubleClick);
        }

        private void lvUsers_DoubleClick(object sender, EventArgs e)
        {
            btnTest.PerformClick();
        }

        #endregion

        #region Properties
        public MMCSnapIn SnapIn
        {
            get { return _snapIn; }
            set { _snapIn = value; }
        }

        private void lvUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // MultiSelect is false, so in practice the count is 0 or 1.
            btnTest.Enabled = lvUsers.SelectedIndices.Count == 1;
        }

        private void FillPolicyUsers()
        {
            lvUsers.SelectedIndices.Clear();
            // The list is rebuilt from scratch, so setting Policy again replaces the rows rather
            // than adding to them.
            lvUsers.Items.Clear();

            List<PolicyImplementation> imps = new List<PolicyImplementation>();
            // The operand list is built for this single policy only.
            imps.Add(new PolicyImplementation(Policy));

            List<PipelineOperand> operands = new List<PipelineOperand>();

            (Policy.Capability.Connector.Declaration.CreateImplementation(Policy.Capability.Connector) as Implementation).BuildFullOperandList(imps, operands);

            foreach (PipelineOperand operand in operands)
            {
                // Image index 0 is the user icon added in the constructor.
                ListViewItem item = new ListViewItem(operand.DisplayName, 0);
                item.Tag = operand;
                lvUsers.Items.Add(item);
            }

            // The handler is called by hand after the first row is selected, so the Test button's
            // state is set at once; Sorting is ascending, so index 0 is the first name in sorted
            // order.
            if (lvUsers.Items.Count > 0)
            {
                lvUsers.SelectedIndices.Add(0);
                lvUsers_SelectedIndexChanged(lvUsers, new EventArgs());
            }
        }

        public Policy Policy
        {
            get { return _policy; }
            // The setter rebuilds the list straight away, so a null policy makes FillPolicyUsers
            // throw when it reads Policy.Capability.
            set
            {
                _policy = value;
                FillPolicyUsers();
            }
        }

        #endregion

        #region Methods

        private void btnTest_Click(object sender, EventArgs e)
        {
        }

        #endregion

        #region Designer Generated Code
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only when disposing managed resources,
            // then lets the base form dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.lvUsers = new Common.UI.VistaListView();
            this.chUser = new ColumnHeader();
            this.btnClose = new Common.UI.DotNetBar.ButtonX();
            this.btnTest = new Common.UI.DotNetBar.ButtonX();
            base.SuspendLayout();
            this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label1.Location = new Point(12, 6);
            this.label1.Name = "label1";
            this.label1.Size = new Size(425, 34);
            this.label1.TabIndex = 0;
            this.label1.Text = "This is the list of users defined by the policy conditions and exceptions. Use the test feature to test whether a policy would actually be applied for a given user.";
            this.lvUsers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvUsers.Columns.AddRange(new ColumnHeader[] { this.chUser });
            this.lvUsers.FullRowSelect = true;
            this.lvUsers.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvUsers.Location = new Point(15, 0x2c);
            this.lvUsers.MultiSelect = false;
            this.lvUsers.Name = "lvUsers";
            this.lvUsers.Size = new Size(0x1a6, 0x184);
            this.lvUsers.Sorting = SortOrder.Ascending;
            this.lvUsers.TabIndex = 1;
            this.lvUsers.UseCompatibleStateImageBehavior = false;
            this.lvUsers.View = View.Details;
            this.chUser.Text = "Outlook User";
            this.chUser.Width = 0x18b;
            this.btnClose.AccessibleRole = AccessibleRole.PushButton;
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(0x16a, 0x1b6);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(0x4b, 0x17);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "&Close";
            this.btnTest.AccessibleRole = AccessibleRole.PushButton;
            this.btnTest.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnTest.Location = new Point(0x119, 0x1b6);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new Size(0x4b, 0x17);
            this.btnTest.TabIndex = 3;
            this.btnTest.Text = "&Test";
            this.btnTest.Visible = false;
            this.btnTest.Click += new EventHandler(this.btnTest_Click);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnClose;
            base.ClientSize = new Size(0x1c1, 0x1d2);
            base.Controls.Add(this.btnTest);
            base.Controls.Add(this.btnClose);
            base.Controls.Add(this.lvUsers);
            base.Controls.Add(this.label1);
            base.Icon = Resources.Icons.Users;
            base.Name = "ShowPolicyUsersForm";
            this.Text = "Policy Users";
            base.ResumeLayout(false);
        }
        #endregion
    }
}
