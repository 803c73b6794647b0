namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.UI
{
    partial class IPMaskRangeRecordEditorControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label ipAddressInfoLabel;
        private System.Windows.Forms.Label ipAddressExampleLabel;
        protected Melmeto.Common.UI.IconLabel addressHeaderLabel;
        private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX ipAddressEditor;
        private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX netMaskEditor;
        private System.Windows.Forms.Label netMaskExampleLabel;
        private System.Windows.Forms.Label netMaskInfoLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ipAddressInfoLabel = new System.Windows.Forms.Label();
            this.ipAddressExampleLabel = new System.Windows.Forms.Label();
            this.addressHeaderLabel = new Melmeto.Common.UI.IconLabel();
            this.ipAddressEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.netMaskEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.netMaskExampleLabel = new System.Windows.Forms.Label();
            this.netMaskInfoLabel = new System.Windows.Forms.Label();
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
            // ipAddressInfoLabel
            // 
            this.ipAddressInfoLabel.Location = new System.Drawing.Point(29, 27);
            this.ipAddressInfoLabel.Name = "ipAddressInfoLabel";
            this.ipAddressInfoLabel.Size = new System.Drawing.Size(61, 13);
            this.ipAddressInfoLabel.TabIndex = 1;
            this.ipAddressInfoLabel.Text = "IP Address:";
            // 
            // ipAddressExampleLabel
            // 
            this.ipAddressExampleLabel.Location = new System.Drawing.Point(29, 66);
            this.ipAddressExampleLabel.Name = "ipAddressExampleLabel";
            this.ipAddressExampleLabel.Size = new System.Drawing.Size(110, 13);
            this.ipAddressExampleLabel.TabIndex = 3;
            this.ipAddressExampleLabel.Text = "Example: 192.168.1.1";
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
            this.addressHeaderLabel.Text = "IP and Mask";
            // 
            // ipAddressEditor
            // 
            this.ipAddressEditor.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ipAddressEditor.Border.Class = "TextBoxBorder";
            this.ipAddressEditor.Location = new System.Drawing.Point(32, 43);
            this.ipAddressEditor.Name = "ipAddressEditor";
            this.ipAddressEditor.Size = new System.Drawing.Size(442, 20);
            this.ipAddressEditor.TabIndex = 2;
            this.ipAddressEditor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ipAddressEditor_KeyPress);
            this.ipAddressEditor.TextChanged += new System.EventHandler(this.ipAddressEditor_TextChanged);
            // 
            // netMaskEditor
            // 
            this.netMaskEditor.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.netMaskEditor.Border.Class = "TextBoxBorder";
            this.netMaskEditor.Location = new System.Drawing.Point(31, 109);
            this.netMaskEditor.Name = "netMaskEditor";
            this.netMaskEditor.Size = new System.Drawing.Size(442, 20);
            this.netMaskEditor.TabIndex = 5;
            this.netMaskEditor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ipAddressEditor_KeyPress);
            this.netMaskEditor.TextChanged += new System.EventHandler(this.netMaskEditor_TextChanged);
            // 
            // netMaskExampleLabel
            // 
            this.netMaskExampleLabel.Location = new System.Drawing.Point(28, 132);
            this.netMaskExampleLabel.Name = "netMaskExampleLabel";
            this.netMaskExampleLabel.Size = new System.Drawing.Size(122, 13);
            this.netMaskExampleLabel.TabIndex = 6;
            this.netMaskExampleLabel.Text = "Example: 255.255.255.0";
            // 
            // netMaskInfoLabel
            // 
            this.netMaskInfoLabel.Location = new System.Drawing.Point(28, 93);
            this.netMaskInfoLabel.Name = "netMaskInfoLabel";
            this.netMaskInfoLabel.Size = new System.Drawing.Size(73, 13);
            this.netMaskInfoLabel.TabIndex = 4;
            this.netMaskInfoLabel.Text = "Subnet Mask:";
            // 
            // IPNetMaskEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.netMaskEditor);
            this.Controls.Add(this.netMaskExampleLabel);
            this.Controls.Add(this.netMaskInfoLabel);
            this.Controls.Add(this.ipAddressEditor);
            this.Controls.Add(this.addressHeaderLabel);
            this.Controls.Add(this.ipAddressExampleLabel);
            this.Controls.Add(this.ipAddressInfoLabel);
            this.Name = "IPNetMaskEditorControl";
            this.Size = new System.Drawing.Size(497, 381);
            this.Controls.SetChildIndex(this.ipAddressInfoLabel, 0);
            this.Controls.SetChildIndex(this.expirationLabel, 0);
            this.Controls.SetChildIndex(this.commentLabel, 0);
            this.Controls.SetChildIndex(this.cbExpirationDisabled, 0);
            this.Controls.SetChildIndex(this.cbExpirationEnabled, 0);
            this.Controls.SetChildIndex(this.dtiExpirationDate, 0);
            this.Controls.SetChildIndex(this.commentEditor, 0);
            this.Controls.SetChildIndex(this.ipAddressExampleLabel, 0);
            this.Controls.SetChildIndex(this.addressHeaderLabel, 0);
            this.Controls.SetChildIndex(this.ipAddressEditor, 0);
            this.Controls.SetChildIndex(this.netMaskInfoLabel, 0);
            this.Controls.SetChildIndex(this.netMaskExampleLabel, 0);
            this.Controls.SetChildIndex(this.netMaskEditor, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dtiExpirationDate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
