namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.UI
{
    partial class IPRangeRecordEditorControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label startAddressInfoLabel;
        private System.Windows.Forms.Label startAddressExampleLabel;
        protected Melmeto.Common.UI.IconLabel addressHeaderLabel;
        private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX ipStartAddressEditor;
        private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX ipEndAddressEditor;
        private System.Windows.Forms.Label endAddressExampleLabel;
        private System.Windows.Forms.Label endAddressInfoLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.startAddressInfoLabel = new System.Windows.Forms.Label();
            this.startAddressExampleLabel = new System.Windows.Forms.Label();
            this.addressHeaderLabel = new Melmeto.Common.UI.IconLabel();
            this.ipStartAddressEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.ipEndAddressEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.endAddressExampleLabel = new System.Windows.Forms.Label();
            this.endAddressInfoLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dtiExpirationDate)).BeginInit();
            this.SuspendLayout();
            // 
            // expirationLabel
            // 
            this.expirationLabel.Location = new System.Drawing.Point(3, 153);
            this.expirationLabel.Size = new System.Drawing.Size(492, 18);
            this.expirationLabel.TabIndex = 7;
            // 
            // commentLabel
            // 
            this.commentLabel.Location = new System.Drawing.Point(3, 259);
            this.commentLabel.TabIndex = 11;
            // 
            // cbExpirationDisabled
            // 
            this.cbExpirationDisabled.Location = new System.Drawing.Point(32, 177);
            this.cbExpirationDisabled.TabIndex = 8;
            // 
            // cbExpirationEnabled
            // 
            this.cbExpirationEnabled.Location = new System.Drawing.Point(32, 206);
            this.cbExpirationEnabled.TabIndex = 9;
            // 
            // dtiExpirationDate
            // 
            this.dtiExpirationDate.BackgroundStyle.Class = "DateTimeInputBackground";
            this.dtiExpirationDate.ButtonDropDown.Visible = true;
            this.dtiExpirationDate.Location = new System.Drawing.Point(53, 233);
            this.dtiExpirationDate.MonthCalendar.AnnuallyMarkedDates = new System.DateTime[0];
            this.dtiExpirationDate.MonthCalendar.BackgroundStyle.BackColor = System.Drawing.SystemColors.Window;
            this.dtiExpirationDate.MonthCalendar.ClearButtonVisible = true;
            this.dtiExpirationDate.MonthCalendar.CommandsBackgroundStyle.BackColor2SchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarBackground2;
            this.dtiExpirationDate.MonthCalendar.CommandsBackgroundStyle.BackColorGradientAngle = 90;
            this.dtiExpirationDate.MonthCalendar.CommandsBackgroundStyle.BackColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarBackground;
            this.dtiExpirationDate.MonthCalendar.CommandsBackgroundStyle.BorderTop = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
            this.dtiExpirationDate.MonthCalendar.CommandsBackgroundStyle.BorderTopColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.dtiExpirationDate.MonthCalendar.CommandsBackgroundStyle.BorderTopWidth = 1;
            this.dtiExpirationDate.MonthCalendar.DisplayMonth = new System.DateTime(2010, 4, 1, 0, 0, 0, 0);
            this.dtiExpirationDate.MonthCalendar.FirstDayOfWeek = System.DayOfWeek.Monday;
            this.dtiExpirationDate.MonthCalendar.MarkedDates = new System.DateTime[0];
            this.dtiExpirationDate.MonthCalendar.MonthlyMarkedDates = new System.DateTime[0];
            this.dtiExpirationDate.MonthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelBackground2;
            this.dtiExpirationDate.MonthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
            this.dtiExpirationDate.MonthCalendar.NavigationBackgroundStyle.BackColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelBackground;
            this.dtiExpirationDate.MonthCalendar.TodayButtonVisible = true;
            this.dtiExpirationDate.TabIndex = 10;
            // 
            // commentEditor
            // 
            this.commentEditor.Border.Class = "TextBoxBorder";
            this.commentEditor.Location = new System.Drawing.Point(32, 283);
            this.commentEditor.Size = new System.Drawing.Size(442, 78);
            this.commentEditor.TabIndex = 12;
            // 
            // startAddressInfoLabel
            // 
            this.startAddressInfoLabel.Location = new System.Drawing.Point(29, 27);
            this.startAddressInfoLabel.Name = "startAddressInfoLabel";
            this.startAddressInfoLabel.Size = new System.Drawing.Size(73, 13);
            this.startAddressInfoLabel.TabIndex = 1;
            this.startAddressInfoLabel.Text = "Start Address:";
            // 
            // startAddressExampleLabel
            // 
            this.startAddressExampleLabel.Location = new System.Drawing.Point(29, 66);
            this.startAddressExampleLabel.Name = "startAddressExampleLabel";
            this.startAddressExampleLabel.Size = new System.Drawing.Size(110, 13);
            this.startAddressExampleLabel.TabIndex = 3;
            this.startAddressExampleLabel.Text = "Example: 192.168.1.1";
            // 
            // addressHeaderLabel
            // 
            this.addressHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.addressHeaderLabel.Location = new System.Drawing.Point(3, 3);
            this.addressHeaderLabel.Name = "addressHeaderLabel";
            this.addressHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.addressHeaderLabel.Size = new System.Drawing.Size(494, 18);
            this.addressHeaderLabel.TabIndex = 0;
            this.addressHeaderLabel.Text = "IP Range";
            // 
            // ipStartAddressEditor
            // 
            this.ipStartAddressEditor.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ipStartAddressEditor.Border.Class = "TextBoxBorder";
            this.ipStartAddressEditor.Location = new System.Drawing.Point(32, 43);
            this.ipStartAddressEditor.Name = "ipStartAddressEditor";
            this.ipStartAddressEditor.Size = new System.Drawing.Size(442, 20);
            this.ipStartAddressEditor.TabIndex = 2;
            this.ipStartAddressEditor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ipAddressEditor_KeyPress);
            this.ipStartAddressEditor.TextChanged += new System.EventHandler(this.ipAddressEditor_TextChanged);
            // 
            // ipEndAddressEditor
            // 
            this.ipEndAddressEditor.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ipEndAddressEditor.Border.Class = "TextBoxBorder";
            this.ipEndAddressEditor.Location = new System.Drawing.Point(31, 109);
            this.ipEndAddressEditor.Name = "ipEndAddressEditor";
            this.ipEndAddressEditor.Size = new System.Drawing.Size(442, 20);
            this.ipEndAddressEditor.TabIndex = 5;
            this.ipEndAddressEditor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ipAddressEditor_KeyPress);
            this.ipEndAddressEditor.TextChanged += new System.EventHandler(this.ipEndAddressEditor_TextChanged);
            // 
            // endAddressExampleLabel
            // 
            this.endAddressExampleLabel.Location = new System.Drawing.Point(28, 132);
            this.endAddressExampleLabel.Name = "endAddressExampleLabel";
            this.endAddressExampleLabel.Size = new System.Drawing.Size(134, 13);
            this.endAddressExampleLabel.TabIndex = 6;
            this.endAddressExampleLabel.Text = "Example: 192.168.255.255";
            // 
            // endAddressInfoLabel
            // 
            this.endAddressInfoLabel.Location = new System.Drawing.Point(28, 93);
            this.endAddressInfoLabel.Name = "endAddressInfoLabel";
            this.endAddressInfoLabel.Size = new System.Drawing.Size(70, 13);
            this.endAddressInfoLabel.TabIndex = 4;
            this.endAddressInfoLabel.Text = "End Address:";
            // 
            // IPRangeEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ipEndAddressEditor);
            this.Controls.Add(this.endAddressExampleLabel);
            this.Controls.Add(this.endAddressInfoLabel);
            this.Controls.Add(this.ipStartAddressEditor);
            this.Controls.Add(this.addressHeaderLabel);
            this.Controls.Add(this.startAddressExampleLabel);
            this.Controls.Add(this.startAddressInfoLabel);
            this.Name = "IPRangeEditorControl";
            this.Size = new System.Drawing.Size(497, 381);
            this.Controls.SetChildIndex(this.startAddressInfoLabel, 0);
            this.Controls.SetChildIndex(this.expirationLabel, 0);
            this.Controls.SetChildIndex(this.commentLabel, 0);
            this.Controls.SetChildIndex(this.cbExpirationDisabled, 0);
            this.Controls.SetChildIndex(this.cbExpirationEnabled, 0);
            this.Controls.SetChildIndex(this.dtiExpirationDate, 0);
            this.Controls.SetChildIndex(this.commentEditor, 0);
            this.Controls.SetChildIndex(this.startAddressExampleLabel, 0);
            this.Controls.SetChildIndex(this.addressHeaderLabel, 0);
            this.Controls.SetChildIndex(this.ipStartAddressEditor, 0);
            this.Controls.SetChildIndex(this.endAddressInfoLabel, 0);
            this.Controls.SetChildIndex(this.endAddressExampleLabel, 0);
            this.Controls.SetChildIndex(this.ipEndAddressEditor, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtiExpirationDate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
