namespace Melmeto.Common.UI.DatePatterns {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using DevComponents.DotNetBar;

    public partial class DateAlgorithmControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.panelScale = new System.Windows.Forms.Panel();
            this.radYearly = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.radMonthly = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.radWeekly = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.radDaily = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.panelAlgorithm = new System.Windows.Forms.Panel();
            this.yearlyAlgorithmPanel1 = new Melmeto.Common.UI.DatePatterns.YearlyAlgorithmPanel();
            this.monthlyAlgorithmPanel1 = new Melmeto.Common.UI.DatePatterns.MonthlyAlgorithmPanel();
            this.weeklyAlgorithmPanel1 = new Melmeto.Common.UI.DatePatterns.WeeklyAlgorithmPanel();
            this.dailyAlgorithmPanel1 = new Melmeto.Common.UI.DatePatterns.DailyAlgorithmPanel();
            this.panelScale.SuspendLayout();
            this.panelAlgorithm.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelScale
            // 
            this.panelScale.Controls.Add(this.radYearly);
            this.panelScale.Controls.Add(this.radMonthly);
            this.panelScale.Controls.Add(this.radWeekly);
            this.panelScale.Controls.Add(this.radDaily);
            this.panelScale.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelScale.Location = new System.Drawing.Point(0, 0);
            this.panelScale.Name = "panelScale";
            this.panelScale.Size = new System.Drawing.Size(70, 118);
            this.panelScale.TabIndex = 1;
            // 
            // radYearly
            // 
            this.radYearly.AntiAlias = false;
            this.radYearly.AutoSize = true;
            this.radYearly.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radYearly.Location = new System.Drawing.Point(3, 69);
            this.radYearly.Name = "radYearly";
            this.radYearly.Size = new System.Drawing.Size(54, 15);
            this.radYearly.TabIndex = 3;
            this.radYearly.TabStop = false;
            this.radYearly.Text = "Yearly";
            this.radYearly.TextColor = System.Drawing.SystemColors.WindowText;
            this.radYearly.CheckedChanged += new System.EventHandler(this.radYearly_CheckedChanged);
            // 
            // radMonthly
            // 
            this.radMonthly.AntiAlias = false;
            this.radMonthly.AutoSize = true;
            this.radMonthly.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radMonthly.Location = new System.Drawing.Point(3, 47);
            this.radMonthly.Name = "radMonthly";
            this.radMonthly.Size = new System.Drawing.Size(61, 15);
            this.radMonthly.TabIndex = 2;
            this.radMonthly.TabStop = false;
            this.radMonthly.Text = "Monthly";
            this.radMonthly.TextColor = System.Drawing.SystemColors.WindowText;
            this.radMonthly.CheckedChanged += new System.EventHandler(this.radMonthly_CheckedChanged);
            // 
            // radWeekly
            // 
            this.radWeekly.AntiAlias = false;
            this.radWeekly.AutoSize = true;
            this.radWeekly.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radWeekly.Location = new System.Drawing.Point(3, 25);
            this.radWeekly.Name = "radWeekly";
            this.radWeekly.Size = new System.Drawing.Size(59, 15);
            this.radWeekly.TabIndex = 1;
            this.radWeekly.TabStop = false;
            this.radWeekly.Text = "Weekly";
            this.radWeekly.TextColor = System.Drawing.SystemColors.WindowText;
            this.radWeekly.CheckedChanged += new System.EventHandler(this.radWeekly_CheckedChanged);
            // 
            // radDaily
            // 
            this.radDaily.AntiAlias = false;
            this.radDaily.AutoSize = true;
            this.radDaily.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.radDaily.Checked = true;
            this.radDaily.CheckState = System.Windows.Forms.CheckState.Checked;
            this.radDaily.CheckValue = "Y";
            this.radDaily.Location = new System.Drawing.Point(3, 3);
            this.radDaily.Name = "radDaily";
            this.radDaily.Size = new System.Drawing.Size(47, 15);
            this.radDaily.TabIndex = 0;
            this.radDaily.Text = "Daily";
            this.radDaily.TextColor = System.Drawing.SystemColors.WindowText;
            this.radDaily.CheckedChanged += new System.EventHandler(this.radDaily_CheckedChanged);
            // 
            // panelAlgorithm
            // 
            this.panelAlgorithm.Controls.Add(this.yearlyAlgorithmPanel1);
            this.panelAlgorithm.Controls.Add(this.monthlyAlgorithmPanel1);
            this.panelAlgorithm.Controls.Add(this.weeklyAlgorithmPanel1);
            this.panelAlgorithm.Controls.Add(this.dailyAlgorithmPanel1);
            this.panelAlgorithm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAlgorithm.Location = new System.Drawing.Point(70, 0);
            this.panelAlgorithm.Name = "panelAlgorithm";
            this.panelAlgorithm.Size = new System.Drawing.Size(316, 118);
            this.panelAlgorithm.TabIndex = 2;
            // 
            // yearlyAlgorithmPanel1
            // 
            this.yearlyAlgorithmPanel1.Location = new System.Drawing.Point(0, 0);
            this.yearlyAlgorithmPanel1.MinimumSize = new System.Drawing.Size(262, 116);
            this.yearlyAlgorithmPanel1.Name = "yearlyAlgorithmPanel1";
            this.yearlyAlgorithmPanel1.Size = new System.Drawing.Size(262, 116);
            this.yearlyAlgorithmPanel1.TabIndex = 3;
            this.yearlyAlgorithmPanel1.AlgorithmChanged += new System.EventHandler(this.yearlyAlgorithmPanel1_AlgorithmChanged);
            // 
            // monthlyAlgorithmPanel1
            // 
            this.monthlyAlgorithmPanel1.Location = new System.Drawing.Point(0, 0);
            this.monthlyAlgorithmPanel1.MinimumSize = new System.Drawing.Size(259, 117);
            this.monthlyAlgorithmPanel1.Name = "monthlyAlgorithmPanel1";
            this.monthlyAlgorithmPanel1.Size = new System.Drawing.Size(259, 117);
            this.monthlyAlgorithmPanel1.TabIndex = 2;
            this.monthlyAlgorithmPanel1.AlgorithmChanged += new System.EventHandler(this.monthlyAlgorithmPanel1_AlgorithmChanged);
            // 
            // weeklyAlgorithmPanel1
            // 
            this.weeklyAlgorithmPanel1.Location = new System.Drawing.Point(0, 0);
            this.weeklyAlgorithmPanel1.MinimumSize = new System.Drawing.Size(315, 112);
            this.weeklyAlgorithmPanel1.Name = "weeklyAlgorithmPanel1";
            this.weeklyAlgorithmPanel1.Size = new System.Drawing.Size(315, 112);
            this.weeklyAlgorithmPanel1.TabIndex = 1;
            this.weeklyAlgorithmPanel1.AlgorithmChanged += new System.EventHandler(this.weeklyAlgorithmPanel1_AlgorithmChanged);
            // 
            // dailyAlgorithmPanel1
            // 
            this.dailyAlgorithmPanel1.Location = new System.Drawing.Point(0, 0);
            this.dailyAlgorithmPanel1.MinimumSize = new System.Drawing.Size(162, 106);
            this.dailyAlgorithmPanel1.Name = "dailyAlgorithmPanel1";
            this.dailyAlgorithmPanel1.Size = new System.Drawing.Size(162, 106);
            this.dailyAlgorithmPanel1.TabIndex = 0;
            this.dailyAlgorithmPanel1.AlgorithmChanged += new System.EventHandler(this.dailyAlgorithmPanel1_AlgorithmChanged);
            // 
            // DateAlgorithmControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelAlgorithm);
            this.Controls.Add(this.panelScale);
            this.MinimumSize = new System.Drawing.Size(386, 118);
            this.Name = "DateAlgorithmControl";
            this.Size = new System.Drawing.Size(386, 118);
            this.panelScale.ResumeLayout(false);
            this.panelScale.PerformLayout();
            this.panelAlgorithm.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelScale;
        private System.Windows.Forms.Panel panelAlgorithm;
        private DailyAlgorithmPanel dailyAlgorithmPanel1;
        private MelmetoCheckBoxX radYearly;
        private MelmetoCheckBoxX radMonthly;
        private MelmetoCheckBoxX radWeekly;
        private MelmetoCheckBoxX radDaily;
        private YearlyAlgorithmPanel yearlyAlgorithmPanel1;
        private MonthlyAlgorithmPanel monthlyAlgorithmPanel1;
        private WeeklyAlgorithmPanel weeklyAlgorithmPanel1;
    }
}
