using System;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Common.UI.DotNetBar.Editors.DateTimeAdv;
using Melmeto.Common.UI.Editors;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI
{
    partial class MessageOptionsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            this.DisposeForm(disposing);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.btnClose = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.dtiSendTime = new Melmeto.Common.UI.DotNetBar.Editors.DateTimeAdv.DateTimeInput();
            this.dtiSendDate = new Melmeto.Common.UI.DotNetBar.Editors.DateTimeAdv.DateTimeInput();
            this.chkSendDate = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.txtHaveRepliesSentTo = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.chkRepliesSentTo = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.btnRemoveHeader = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.btnAddHeaders = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.lvwHeaders = new Melmeto.Common.UI.DotNetBar.Controls.ListViewEx();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colValue = new System.Windows.Forms.ColumnHeader();
            this.lbSecuritySettings = new Melmeto.Common.UI.IconLabel();
            this.lbDeliveryOptions = new Melmeto.Common.UI.IconLabel();
            this.lbHeaders = new Melmeto.Common.UI.IconLabel();
            this.chkDigitalSignature = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.chkEncryptMessageContents = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            ((System.ComponentModel.ISupportInitialize)(this.dtiSendTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtiSendDate)).BeginInit();
            this.SuspendLayout();
            // btnClose
            this.btnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnClose.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(294, 397);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 16;
            this.btnClose.Text = "&Close";
            // dtiSendTime
            this.dtiSendTime.BackgroundStyle.Class = "DateTimeInputBackground";
            this.dtiSendTime.Enabled = false;
            this.dtiSendTime.Format = Melmeto.Common.UI.Editors.eDateTimePickerFormat.Time;
            this.dtiSendTime.Location = new System.Drawing.Point(294, 134);
            this.dtiSendTime.MonthCalendar.AnnuallyMarkedDates = new DateTime[0];
            this.dtiSendTime.MonthCalendar.BackgroundStyle.BackColor = System.Drawing.SystemColors.Window;
            this.dtiSendTime.MonthCalendar.ClearButtonVisible = true;
            this.dtiSendTime.MonthCalendar.CommandsBackgroundStyle.BackColor2SchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelBackground;
            this.dtiSendTime.MonthCalendar.CommandsBackgroundStyle.BackColorGradientAngle = 90;
            this.dtiSendTime.MonthCalendar.CommandsBackgroundStyle.BackColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarBackground;
            this.dtiSendTime.MonthCalendar.CommandsBackgroundStyle.BorderTop = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
            this.dtiSendTime.MonthCalendar.CommandsBackgroundStyle.BorderTopColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.dtiSendTime.MonthCalendar.CommandsBackgroundStyle.BorderTopWidth = 1;
            this.dtiSendTime.MonthCalendar.DisplayMonth = new System.DateTime(2009, 5, 1, 0, 0, 0, 0);
            this.dtiSendTime.MonthCalendar.FirstDayOfWeek = System.DayOfWeek.Monday;
            this.dtiSendTime.MonthCalendar.MarkedDates = new DateTime[0];
            this.dtiSendTime.MonthCalendar.MonthlyMarkedDates = new DateTime[0];
            this.dtiSendTime.MonthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.ItemPressedBackground2;
            this.dtiSendTime.MonthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
            this.dtiSendTime.MonthCalendar.NavigationBackgroundStyle.BackColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.ItemPressedBackground;
            this.dtiSendTime.MonthCalendar.TodayButtonVisible = true;
            this.dtiSendTime.Name = "dtiSendTime";
            this.dtiSendTime.ShowUpDown = true;
            this.dtiSendTime.Size = new System.Drawing.Size(75, 20);
            this.dtiSendTime.TabIndex = 11;
            // dtiSendDate
            this.dtiSendDate.BackgroundStyle.Class = "DateTimeInputBackground";
            this.dtiSendDate.ButtonDropDown.Visible = true;
            this.dtiSendDate.Enabled = false;
            this.dtiSendDate.Location = new System.Drawing.Point(153, 134);
            this.dtiSendDate.MonthCalendar.AnnuallyMarkedDates = new DateTime[0];
            this.dtiSendDate.MonthCalendar.BackgroundStyle.BackColor = System.Drawing.SystemColors.Window;
            this.dtiSendDate.MonthCalendar.ClearButtonVisible = true;
            this.dtiSendDate.MonthCalendar.CommandsBackgroundStyle.BackColor2SchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelBackground;
            this.dtiSendDate.MonthCalendar.CommandsBackgroundStyle.BackColorGradientAngle = 90;
            this.dtiSendDate.MonthCalendar.CommandsBackgroundStyle.BackColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarBackground;
            this.dtiSendDate.MonthCalendar.CommandsBackgroundStyle.BorderTop = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
            this.dtiSendDate.MonthCalendar.CommandsBackgroundStyle.BorderTopColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.dtiSendDate.MonthCalendar.CommandsBackgroundStyle.BorderTopWidth = 1;
            this.dtiSendDate.MonthCalendar.DisplayMonth = new System.DateTime(2009, 5, 1, 0, 0, 0, 0);
            this.dtiSendDate.MonthCalendar.FirstDayOfWeek = System.DayOfWeek.Monday;
            this.dtiSendDate.MonthCalendar.MarkedDates = new DateTime[0];
            this.dtiSendDate.MonthCalendar.MonthlyMarkedDates = new DateTime[0];
            this.dtiSendDate.MonthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.ItemPressedBackground2;
            this.dtiSendDate.MonthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
            this.dtiSendDate.MonthCalendar.NavigationBackgroundStyle.BackColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.ItemPressedBackground;
            this.dtiSendDate.MonthCalendar.TodayButtonVisible = true;
            this.dtiSendDate.Name = "dtiSendDate";
            this.dtiSendDate.Size = new System.Drawing.Size(135, 20);
            this.dtiSendDate.TabIndex = 10;
            // chkSendDate
            this.chkSendDate.BackColor = System.Drawing.Color.Transparent;
            this.chkSendDate.Location = new System.Drawing.Point(21, 132);
            this.chkSendDate.Name = "chkSendDate";
            this.chkSendDate.Size = new System.Drawing.Size(125, 23);
            this.chkSendDate.TabIndex = 9;
            this.chkSendDate.Text = "Send Date:";
            this.chkSendDate.TextColor = System.Drawing.SystemColors.WindowText;
            this.chkSendDate.CheckedChanged += new System.EventHandler(this.Checkbox_CheckedChanged);
            // txtHaveRepliesSentTo
            this.txtHaveRepliesSentTo.Border.Class = "TextBoxBorder";
            this.txtHaveRepliesSentTo.Enabled = false;
            this.txtHaveRepliesSentTo.Location = new System.Drawing.Point(153, 105);
            this.txtHaveRepliesSentTo.Name = "txtHaveRepliesSentTo";
            this.txtHaveRepliesSentTo.Size = new System.Drawing.Size(216, 20);
            this.txtHaveRepliesSentTo.TabIndex = 8;
            // chkRepliesSentTo
            this.chkRepliesSentTo.BackColor = System.Drawing.Color.Transparent;
            this.chkRepliesSentTo.Location = new System.Drawing.Point(21, 103);
            this.chkRepliesSentTo.Name = "chkRepliesSentTo";
            this.chkRepliesSentTo.Size = new System.Drawing.Size(125, 23);
            this.chkRepliesSentTo.TabIndex = 7;
            this.chkRepliesSentTo.Text = "Have replies sent to:";
            this.chkRepliesSentTo.TextColor = System.Drawing.SystemColors.WindowText;
            this.chkRepliesSentTo.CheckedChanged += new System.EventHandler(this.Checkbox_CheckedChanged);
            // btnRemoveHeader
            this.btnRemoveHeader.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRemoveHeader.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnRemoveHeader.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnRemoveHeader.Location = new System.Drawing.Point(291, 219);
            this.btnRemoveHeader.Name = "btnRemoveHeader";
            this.btnRemoveHeader.Size = new System.Drawing.Size(75, 23);
            this.btnRemoveHeader.TabIndex = 15;
            this.btnRemoveHeader.Text = "&Remove";
            this.btnRemoveHeader.Click += new System.EventHandler(this.btnRemoveHeader_Click);
            // btnAddHeaders
            this.btnAddHeaders.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddHeaders.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnAddHeaders.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnAddHeaders.Location = new System.Drawing.Point(291, 190);
            this.btnAddHeaders.Name = "btnAddHeaders";
            this.btnAddHeaders.Size = new System.Drawing.Size(75, 23);
            this.btnAddHeaders.TabIndex = 14;
            this.btnAddHeaders.Text = "&Add";
            this.btnAddHeaders.Click += new System.EventHandler(this.btnAddHeaders_Click);
            // lvwHeaders
            this.lvwHeaders.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lvwHeaders.Border.Class = "ListViewBorder";
            this.lvwHeaders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colValue});
            this.lvwHeaders.FullRowSelect = true;
            this.lvwHeaders.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwHeaders.LabelWrap = false;
            this.lvwHeaders.Location = new System.Drawing.Point(21, 190);
            this.lvwHeaders.Name = "lvwHeaders";
            this.lvwHeaders.Size = new System.Drawing.Size(264, 200);
            this.lvwHeaders.TabIndex = 13;
            this.lvwHeaders.UseCompatibleStateImageBehavior = false;
            this.lvwHeaders.View = System.Windows.Forms.View.Details;
            this.lvwHeaders.VirtualMode = true;
            this.lvwHeaders.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.lvwHeaders_RetrieveVirtualItem);
            // colName
            this.colName.Text = "Name";
            this.colName.Width = 100;
            // colValue
            this.colValue.Text = "Value";
            this.colValue.Width = 145;
            // lbSecuritySettings
            this.lbSecuritySettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lbSecuritySettings.AutoSize = true;
            this.lbSecuritySettings.Location = new System.Drawing.Point(6, 2);
            this.lbSecuritySettings.Name = "lbSecuritySettings";
            this.lbSecuritySettings.Size = new System.Drawing.Size(168, 15);
            this.lbSecuritySettings.TabIndex = 0;
            this.lbSecuritySettings.Text = "Security Settings for this message";
            // lbDeliveryOptions
            this.lbDeliveryOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lbDeliveryOptions.Location = new System.Drawing.Point(6, 74);
            this.lbDeliveryOptions.Name = "lbDeliveryOptions";
            this.lbDeliveryOptions.Size = new System.Drawing.Size(363, 23);
            this.lbDeliveryOptions.TabIndex = 6;
            this.lbDeliveryOptions.Text = "Delivery Options";
            // lbHeaders
            this.lbHeaders.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lbHeaders.Location = new System.Drawing.Point(3, 161);
            this.lbHeaders.Name = "lbHeaders";
            this.lbHeaders.Size = new System.Drawing.Size(363, 23);
            this.lbHeaders.TabIndex = 12;
            this.lbHeaders.Text = "Headers";
            // chkDigitalSignature
            this.chkDigitalSignature.Location = new System.Drawing.Point(21, 50);
            this.chkDigitalSignature.Name = "chkDigitalSignature";
            this.chkDigitalSignature.Size = new System.Drawing.Size(237, 24);
            this.chkDigitalSignature.TabIndex = 18;
            this.chkDigitalSignature.Text = "Add digital signature to this message";
            this.chkDigitalSignature.TextColor = System.Drawing.SystemColors.WindowText;
            // chkEncryptMessageContents
            this.chkEncryptMessageContents.Location = new System.Drawing.Point(21, 22);
            this.chkEncryptMessageContents.Name = "chkEncryptMessageContents";
            this.chkEncryptMessageContents.Size = new System.Drawing.Size(237, 24);
            this.chkEncryptMessageContents.TabIndex = 17;
            this.chkEncryptMessageContents.Text = "Encrypt message contents and attachments";
            this.chkEncryptMessageContents.TextColor = System.Drawing.SystemColors.WindowText;
            // MessageOptionsForm
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(374, 432);
            this.Controls.Add(this.chkDigitalSignature);
            this.Controls.Add(this.chkEncryptMessageContents);
            this.Controls.Add(this.btnRemoveHeader);
            this.Controls.Add(this.dtiSendTime);
            this.Controls.Add(this.btnAddHeaders);
            this.Controls.Add(this.lbHeaders);
            this.Controls.Add(this.lvwHeaders);
            this.Controls.Add(this.lbDeliveryOptions);
            this.Controls.Add(this.dtiSendDate);
            this.Controls.Add(this.lbSecuritySettings);
            this.Controls.Add(this.chkSendDate);
            this.Controls.Add(this.txtHaveRepliesSentTo);
            this.Controls.Add(this.chkRepliesSentTo);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Message Options";
            this.Load += new System.EventHandler(this.MessageOptionsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dtiSendTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtiSendDate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private Common.UI.DotNetBar.ButtonX btnClose;
        private TextBoxX txtHaveRepliesSentTo;
        private CheckBoxX chkRepliesSentTo;
        private DateTimeInput dtiSendTime;
        private DateTimeInput dtiSendDate;
        private CheckBoxX chkSendDate;
        private ListViewEx lvwHeaders;
        private ColumnHeader colName;
        private ColumnHeader colValue;
        private IconLabel lbHeaders;
        private ButtonX btnRemoveHeader;
        private ButtonX btnAddHeaders;
        private IconLabel lbDeliveryOptions;
        private IconLabel lbSecuritySettings;
        private CheckBoxX chkDigitalSignature;
        private CheckBoxX chkEncryptMessageContents;
    }
}
