using System;

using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.DirectoryServices.UI;
using Melmeto.Common.UI.DotNetBar;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI
{
	partial class TestPolicyEditPanel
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
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblInformation = new System.Windows.Forms.Label();
			this.dtTestDate = new Melmeto.Common.UI.DotNetBar.Editors.DateTimeAdv.DateTimeInput();
			this.lblDate = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.drOutlookUser = new Melmeto.DirectoryServices.UI.DirectoryEntryResolver();
			this.btnRunTest = new Melmeto.Common.UI.DotNetBar.ButtonX();
			((System.ComponentModel.ISupportInitialize)(this.dtTestDate)).BeginInit();

			this.SuspendLayout();
			// 
			// lblInformation
			// 
			this.lblInformation.Location = new System.Drawing.Point(3, 4);
			this.lblInformation.Name = "lblInformation";
			this.lblInformation.Size = new System.Drawing.Size(443, 21);
			this.lblInformation.TabIndex = 18;
			this.lblInformation.Text = "Enter details of the Outlook User and the date that you want to test then click" +
				" Run Test.";
			// 
			// dtTestDate
			// 
			this.dtTestDate.BackgroundStyle.Class = "DateTimeInputBackground";
			this.dtTestDate.ButtonDropDown.Visible = true;
			this.dtTestDate.CustomFormat = "dd/MM/yyyy HH:mm:ss";
			this.dtTestDate.Format = Melmeto.Common.UI.Editors.eDateTimePickerFormat.Custom;
			this.dtTestDate.Location = new System.Drawing.Point(159, 64);
			this.dtTestDate.MonthCalendar.AnnuallyMarkedDates = new System.DateTime[0];
			this.dtTestDate.MonthCalendar.BackgroundStyle.BackColor = System.Drawing.SystemColors.Window;
			this.dtTestDate.MonthCalendar.CommandsBackgroundStyle.BackColor2SchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelBackground;
			this.dtTestDate.MonthCalendar.CommandsBackgroundStyle.BackColorGradientAngle = 90;
			this.dtTestDate.MonthCalendar.CommandsBackgroundStyle.BackColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarBackground;
			this.dtTestDate.MonthCalendar.CommandsBackgroundStyle.BorderTop = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
			this.dtTestDate.MonthCalendar.CommandsBackgroundStyle.BorderTopColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarDockedBorder;
			this.dtTestDate.MonthCalendar.CommandsBackgroundStyle.BorderTopWidth = 1;
			this.dtTestDate.MonthCalendar.DisplayMonth = new System.DateTime(2008, 9, 1, 0, 0, 0, 0);
			this.dtTestDate.MonthCalendar.FirstDayOfWeek = System.DayOfWeek.Monday;
			this.dtTestDate.MonthCalendar.MarkedDates = new System.DateTime[0];
			this.dtTestDate.MonthCalendar.MonthlyMarkedDates = new System.DateTime[0];
			this.dtTestDate.MonthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.ItemPressedBackground2;
			this.dtTestDate.MonthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
			this.dtTestDate.MonthCalendar.NavigationBackgroundStyle.BackColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.ItemPressedBackground;
			this.dtTestDate.MonthCalendar.TodayButtonVisible = true;
			this.dtTestDate.Name = "dtTestDate";
			this.dtTestDate.Size = new System.Drawing.Size(208, 20);
			this.dtTestDate.TabIndex = 15;
			this.dtTestDate.ValueChanged += new System.EventHandler(this.dtTestDate_ValueChanged);
			// 
			// lblDate
			// 
			this.lblDate.AutoSize = true;
			this.lblDate.Location = new System.Drawing.Point(84, 68);
			this.lblDate.Name = "lblDate";
			this.lblDate.Size = new System.Drawing.Size(55, 13);
			this.lblDate.TabIndex = 14;
			this.lblDate.Text = "Test date:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(84, 38);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 13);
			this.label1.TabIndex = 12;
			this.label1.Text = "Outlook User:";
			// 
			// drOutlookUser
			// 
			this.drOutlookUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.drOutlookUser.Border.Class = "TextBoxBorder";
			this.drOutlookUser.ButtonCustom.Visible = true;
			this.drOutlookUser.Location = new System.Drawing.Point(159, 36);
			this.drOutlookUser.Name = "drOutlookUser";
			this.drOutlookUser.Size = new System.Drawing.Size(378, 20);
			this.drOutlookUser.TabIndex = 13;
			// 
			// btnRunTest
			// 
			this.btnRunTest.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnRunTest.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
			this.btnRunTest.ImagePosition = Melmeto.Common.UI.DotNetBar.eImagePosition.Top;
			this.btnRunTest.Location = new System.Drawing.Point(6, 28);
			this.btnRunTest.Name = "btnRunTest";
			this.btnRunTest.Size = new System.Drawing.Size(64, 64);
			this.btnRunTest.TabIndex = 19;
			this.btnRunTest.Text = "Run Test";
			this.btnRunTest.Click += new System.EventHandler(this.btnRunTest_Click);

			// 
			// TestPolicyEditPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnRunTest);
			this.Controls.Add(this.lblInformation);
			this.Controls.Add(this.dtTestDate);
			this.Controls.Add(this.lblDate);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.drOutlookUser);

			this.Name = "TestPolicyEditPanel";
			this.Size = new System.Drawing.Size(568, 231);
			((System.ComponentModel.ISupportInitialize)(this.dtTestDate)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private Label lblInformation;
		private DirectoryEntryResolver drOutlookUser;
		private Melmeto.Common.UI.DotNetBar.Editors.DateTimeAdv.DateTimeInput dtTestDate;
		private Label lblDate;
		private Label label1;
		private ButtonX btnRunTest;
	}
}
