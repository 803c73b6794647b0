namespace Melmeto.Common.UI.DatePatterns
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using DevComponents.DotNetBar;
    
    public partial class DatePatternPanel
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
            this.lblValidFor = new IconLabel();
            this.lblDatePattern = new IconLabel();
            this.lblDateRange = new IconLabel();
            this.algorithmDurationControl1 = new AlgorithmDurationControl();
            this.dateAlgorithmControl1 = new DateAlgorithmControl();
            this.dateRangeControl1 = new DateRangeControl();
            this.SuspendLayout();
            // 
            // lblValidFor
            // 
            this.lblValidFor.Location = new System.Drawing.Point(3, 245);
            this.lblValidFor.Name = "lblValidFor";
            this.lblValidFor.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblValidFor.Size = new System.Drawing.Size(228, 16);
            this.lblValidFor.TabIndex = 4;
            this.lblValidFor.Text = "Effective from the start of each pattern for";
            // 
            // lblDatePattern
            // 
            this.lblDatePattern.Location = new System.Drawing.Point(3, 102);
            this.lblDatePattern.Name = "lblDatePattern";
            this.lblDatePattern.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblDatePattern.Size = new System.Drawing.Size(183, 16);
            this.lblDatePattern.TabIndex = 2;
            this.lblDatePattern.Text = "Within the range, use this pattern";
            // 
            // lblDateRange
            // 
            this.lblDateRange.Location = new System.Drawing.Point(3, 0);
            this.lblDateRange.Name = "lblDateRange";
            this.lblDateRange.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblDateRange.Size = new System.Drawing.Size(80, 16);
            this.lblDateRange.TabIndex = 0;
            this.lblDateRange.Text = "Date range";
            // 
            // algorithmDurationControl1
            // 
            this.algorithmDurationControl1.Location = new System.Drawing.Point(22, 266);
            this.algorithmDurationControl1.MinimumSize = new System.Drawing.Size(195, 26);
            this.algorithmDurationControl1.Name = "algorithmDurationControl1";
            this.algorithmDurationControl1.Size = new System.Drawing.Size(195, 26);
            this.algorithmDurationControl1.TabIndex = 5;
            this.algorithmDurationControl1.ValueChanged += new System.EventHandler(this.algorithmDurationControl1_ValueChanged);
            // 
            // dateAlgorithmControl1
            // 
            this.dateAlgorithmControl1.Location = new System.Drawing.Point(22, 123);
            this.dateAlgorithmControl1.MinimumSize = new System.Drawing.Size(386, 118);
            this.dateAlgorithmControl1.Name = "dateAlgorithmControl1";
            this.dateAlgorithmControl1.Size = new System.Drawing.Size(386, 118);
            this.dateAlgorithmControl1.TabIndex = 3;
            this.dateAlgorithmControl1.ValueChanged += new System.EventHandler(this.dateAlgorithmControl1_ValueChanged);
            // 
            // dateRangeControl1
            // 
            this.dateRangeControl1.BackColor = System.Drawing.Color.Transparent;
            this.dateRangeControl1.Location = new System.Drawing.Point(22, 21);
            this.dateRangeControl1.MinimumSize = new System.Drawing.Size(253, 77);
            this.dateRangeControl1.Name = "dateRangeControl1";
            this.dateRangeControl1.Size = new System.Drawing.Size(347, 77);
            this.dateRangeControl1.TabIndex = 0;
            this.dateRangeControl1.ValueChanged += new System.EventHandler(this.dateRangeControl1_ValueChanged);
            // 
            // DatePatternPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblValidFor);
            this.Controls.Add(this.lblDatePattern);
            this.Controls.Add(this.lblDateRange);
            this.Controls.Add(this.algorithmDurationControl1);
            this.Controls.Add(this.dateAlgorithmControl1);
            this.Controls.Add(this.dateRangeControl1);
            this.MinimumSize = new System.Drawing.Size(415, 315);
            this.Name = "DatePatternPanel";
            this.Size = new System.Drawing.Size(415, 315);
            this.ResumeLayout(false);

        }

        #endregion

        private DateRangeControl dateRangeControl1;
        private DateAlgorithmControl dateAlgorithmControl1;
        private AlgorithmDurationControl algorithmDurationControl1;
        private IconLabel lblDateRange;
        private IconLabel lblDatePattern;
        private IconLabel lblValidFor;
    }
}
