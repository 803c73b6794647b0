namespace Melmeto.Common.UI.DatePatterns
{
    partial class DateRangeControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.radNeverEnding = new MelmetoCheckBoxX();
            this.radEnding = new MelmetoCheckBoxX();
            this.pnlEnding = new System.Windows.Forms.Panel();
            this.dtRangeEnd = new DevComponents.DotNetBar.Editors.DateTimeAdv.DateTimeInput();
            this.dtRangeStart = new DevComponents.DotNetBar.Editors.DateTimeAdv.DateTimeInput();
            this.lblStarting = new System.Windows.Forms.Label();
            this.pnlEnding.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtRangeEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtRangeStart)).BeginInit();
            this.SuspendLayout();
            // 
            // radNeverEnding
            // 
            this.radNeverEnding.AntiAlias = false;
            this.radNeverEnding.AutoSize = true;
            this.radNeverEnding.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radNeverEnding.Location = new System.Drawing.Point(3, 3);
            this.radNeverEnding.Name = "radNeverEnding";
            this.radNeverEnding.Size = new System.Drawing.Size(95, 15);
            this.radNeverEnding.TabIndex = 0;
            this.radNeverEnding.TabStop = false;
            this.radNeverEnding.Text = "&Never ending";
            this.radNeverEnding.TextColor = System.Drawing.SystemColors.WindowText;
            this.radNeverEnding.CheckedChanged += new System.EventHandler(this.radNeverEnding_CheckedChanged);
            // 
            // radEnding
            // 
            this.radEnding.AntiAlias = false;
            this.radEnding.AutoSize = true;
            this.radEnding.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radEnding.Location = new System.Drawing.Point(3, 23);
            this.radEnding.Name = "radEnding";
            this.radEnding.Size = new System.Drawing.Size(76, 15);
            this.radEnding.TabIndex = 1;
            this.radEnding.TabStop = false;
            this.radEnding.Text = "&Ending at";
            this.radEnding.TextColor = System.Drawing.SystemColors.WindowText;
            this.radEnding.CheckedChanged += new System.EventHandler(this.radEnding_CheckedChanged);
            // 
            // pnlEnding
            // 
            this.pnlEnding.Controls.Add(this.dtRangeEnd);
            this.pnlEnding.Controls.Add(this.radEnding);
            this.pnlEnding.Controls.Add(this.radNeverEnding);
            this.pnlEnding.Location = new System.Drawing.Point(21, 27);
            this.pnlEnding.Name = "pnlEnding";
            this.pnlEnding.Size = new System.Drawing.Size(322, 47);
            this.pnlEnding.TabIndex = 2;
            // 
            // dtRangeEnd
            // 
            this.dtRangeEnd.BackgroundStyle.Class = "DateTimeInputBackground";
            this.dtRangeEnd.ButtonDropDown.Visible = true;
            this.dtRangeEnd.CustomFormat = "dd/MMM/yyyy HH:mm:ss";
            this.dtRangeEnd.Enabled = false;
            this.dtRangeEnd.FieldNavigation = DevComponents.Editors.eInputFieldNavigation.Arrow;
            this.dtRangeEnd.Format = DevComponents.Editors.eDateTimePickerFormat.Short;
            this.dtRangeEnd.Location = new System.Drawing.Point(79, 23);
            this.dtRangeEnd.MonthCalendar.AnnuallyMarkedDates = new System.DateTime[0];
            this.dtRangeEnd.MonthCalendar.BackgroundStyle.BackColor = System.Drawing.SystemColors.Window;
            this.dtRangeEnd.MonthCalendar.CommandsBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground2;
            this.dtRangeEnd.MonthCalendar.CommandsBackgroundStyle.BackColorGradientAngle = 90;
            this.dtRangeEnd.MonthCalendar.CommandsBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.dtRangeEnd.MonthCalendar.CommandsBackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.dtRangeEnd.MonthCalendar.CommandsBackgroundStyle.BorderTopColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.dtRangeEnd.MonthCalendar.CommandsBackgroundStyle.BorderTopWidth = 1;
            this.dtRangeEnd.MonthCalendar.DisplayMonth = new System.DateTime(2008, 9, 1, 0, 0, 0, 0);
            this.dtRangeEnd.MonthCalendar.FirstDayOfWeek = System.DayOfWeek.Monday;
            this.dtRangeEnd.MonthCalendar.MarkedDates = new System.DateTime[0];
            this.dtRangeEnd.MonthCalendar.MonthlyMarkedDates = new System.DateTime[0];
            this.dtRangeEnd.MonthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.dtRangeEnd.MonthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
            this.dtRangeEnd.MonthCalendar.NavigationBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.dtRangeEnd.MonthCalendar.TodayButtonVisible = true;
            this.dtRangeEnd.Name = "dtRangeEnd";
            this.dtRangeEnd.Size = new System.Drawing.Size(180, 20);
            this.dtRangeEnd.TabIndex = 2;
            this.dtRangeEnd.ValueChanged += new System.EventHandler(this.dtRangeEnd_ValueChanged);
            // 
            // dtRangeStart
            // 
            this.dtRangeStart.BackgroundStyle.Class = "DateTimeInputBackground";
            this.dtRangeStart.ButtonDropDown.Visible = true;
            this.dtRangeStart.CustomFormat = "dd/MMM/yyyy HH:mm:ss";
            this.dtRangeStart.FieldNavigation = DevComponents.Editors.eInputFieldNavigation.Arrow;
            this.dtRangeStart.Format = DevComponents.Editors.eDateTimePickerFormat.Short;
            this.dtRangeStart.Location = new System.Drawing.Point(64, 1);
            this.dtRangeStart.MonthCalendar.AnnuallyMarkedDates = new System.DateTime[0];
            this.dtRangeStart.MonthCalendar.BackgroundStyle.BackColor = System.Drawing.SystemColors.Window;
            this.dtRangeStart.MonthCalendar.CommandsBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground2;
            this.dtRangeStart.MonthCalendar.CommandsBackgroundStyle.BackColorGradientAngle = 90;
            this.dtRangeStart.MonthCalendar.CommandsBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.dtRangeStart.MonthCalendar.CommandsBackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.dtRangeStart.MonthCalendar.CommandsBackgroundStyle.BorderTopColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.dtRangeStart.MonthCalendar.CommandsBackgroundStyle.BorderTopWidth = 1;
            this.dtRangeStart.MonthCalendar.DisplayMonth = new System.DateTime(2008, 9, 1, 0, 0, 0, 0);
            this.dtRangeStart.MonthCalendar.FirstDayOfWeek = System.DayOfWeek.Monday;
            this.dtRangeStart.MonthCalendar.MarkedDates = new System.DateTime[0];
            this.dtRangeStart.MonthCalendar.MonthlyMarkedDates = new System.DateTime[0];
            this.dtRangeStart.MonthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.dtRangeStart.MonthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
            this.dtRangeStart.MonthCalendar.NavigationBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.dtRangeStart.MonthCalendar.TodayButtonVisible = true;
            this.dtRangeStart.Name = "dtRangeStart";
            this.dtRangeStart.Size = new System.Drawing.Size(180, 20);
            this.dtRangeStart.TabIndex = 1;
            this.dtRangeStart.ValueChanged += new System.EventHandler(this.dtRangeStart_ValueChanged);
            // 
            // lblStarting
            // 
            this.lblStarting.AutoSize = true;
            this.lblStarting.Location = new System.Drawing.Point(3, 4);
            this.lblStarting.Name = "lblStarting";
            this.lblStarting.Size = new System.Drawing.Size(55, 13);
            this.lblStarting.TabIndex = 0;
            this.lblStarting.Text = "Starting at";
            // 
            // DateRangeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblStarting);
            this.Controls.Add(this.pnlEnding);
            this.Controls.Add(this.dtRangeStart);
            this.MinimumSize = new System.Drawing.Size(253, 77);
            this.Name = "DateRangeControl";
            this.Size = new System.Drawing.Size(346, 77);
            this.pnlEnding.ResumeLayout(false);
            this.pnlEnding.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtRangeEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtRangeStart)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevComponents.DotNetBar.Editors.DateTimeAdv.DateTimeInput dtRangeStart;
        private DevComponents.DotNetBar.Editors.DateTimeAdv.DateTimeInput dtRangeEnd;
        private MelmetoCheckBoxX radNeverEnding;
        private MelmetoCheckBoxX radEnding;
        private System.Windows.Forms.Panel pnlEnding;
        private System.Windows.Forms.Label lblStarting;
    }
}
