namespace Melmeto.Connectors.MailRules.UI.Wizard
{
	partial class ChooseScenarioPage
	{
		private System.ComponentModel.IContainer components;
		private Melmeto.Common.UI.MelmetoSplitContainer scScenarios;
		private Melmeto.Common.UI.DotNetBar.LabelX lblFeature;
		private Melmeto.Common.UI.DotNetBar.LabelX lblCommonScenarios;
		private System.Windows.Forms.ListBox lstFeatures;
		private Melmeto.Common.UI.DotNetBar.PanelEx pnlFeatures;
		private Melmeto.Common.UI.DotNetBar.PanelEx pnlScenarioDetail;
		private System.Windows.Forms.RichTextBox rtfSummary;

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
			this.scScenarios = new Melmeto.Common.UI.MelmetoSplitContainer();
			this.pnlFeatures = new Melmeto.Common.UI.DotNetBar.PanelEx();
			this.lstFeatures = new System.Windows.Forms.ListBox();
			this.lblFeature = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.pnlScenarioDetail = new Melmeto.Common.UI.DotNetBar.PanelEx();
			this.rtfSummary = new System.Windows.Forms.RichTextBox();
			this.lblCommonScenarios = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.scScenarios.Panel1.SuspendLayout();
			this.scScenarios.Panel2.SuspendLayout();
			this.scScenarios.SuspendLayout();
			this.pnlFeatures.SuspendLayout();
			this.pnlScenarioDetail.SuspendLayout();
			this.SuspendLayout();
			// 
			// pageTitle
			// 
			this.pageTitle.TabIndex = 0;
			this.pageTitle.Text = "Choose a scenario";
			// 
			// pageDescription
			// 
			this.pageDescription.Size = new System.Drawing.Size(458, 16);
			this.pageDescription.TabIndex = 1;
			this.pageDescription.Text = "Please select a scenario for which you wish to create a policy";
			// 
			// scScenarios
			// 
			this.scScenarios.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.scScenarios.Location = new System.Drawing.Point(0, 48);
			this.scScenarios.Name = "scScenarios";
			// 
			// scScenarios.Panel1
			// 
			this.scScenarios.Panel1.Controls.Add(this.pnlFeatures);
			this.scScenarios.Panel1.Controls.Add(this.lblFeature);
			// 
			// scScenarios.Panel2
			// 
			this.scScenarios.Panel2.Controls.Add(this.pnlScenarioDetail);
			this.scScenarios.Panel2.Controls.Add(this.lblCommonScenarios);
			this.scScenarios.Size = new System.Drawing.Size(409, 307);
			this.scScenarios.SplitterDistance = 136;
			this.scScenarios.TabIndex = 2;
			// 
			// pnlFeatures
			// 
			this.pnlFeatures.AutoScroll = true;
			this.pnlFeatures.CanvasColor = System.Drawing.SystemColors.Control;
			this.pnlFeatures.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.pnlFeatures.Controls.Add(this.lstFeatures);
			this.pnlFeatures.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlFeatures.Location = new System.Drawing.Point(0, 23);
			this.pnlFeatures.Name = "pnlFeatures";
			this.pnlFeatures.Padding = new System.Windows.Forms.Padding(1);
			this.pnlFeatures.Size = new System.Drawing.Size(136, 284);
			this.pnlFeatures.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.pnlFeatures.Style.BackColor1.Color = System.Drawing.Color.Transparent;
			this.pnlFeatures.Style.BackColor2.Color = System.Drawing.Color.Transparent;
			this.pnlFeatures.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
			this.pnlFeatures.Style.BorderColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelBorder;
			this.pnlFeatures.Style.ForeColor.Color = System.Drawing.SystemColors.WindowText;
			this.pnlFeatures.TabIndex = 1;
			// 
			// lstFeatures
			// 
			this.lstFeatures.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lstFeatures.DisplayMember = "Title";
			this.lstFeatures.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstFeatures.FormattingEnabled = true;
			this.lstFeatures.IntegralHeight = false;
			this.lstFeatures.Location = new System.Drawing.Point(1, 1);
			this.lstFeatures.Name = "lstFeatures";
			this.lstFeatures.Size = new System.Drawing.Size(134, 282);
			this.lstFeatures.TabIndex = 0;
			this.lstFeatures.SelectedIndexChanged += new System.EventHandler(this.lstFeatures_SelectedIndexChanged);
			// 
			// lblFeature
			// 
			this.lblFeature.AntiAlias = false;
			this.lblFeature.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblFeature.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblFeature.Location = new System.Drawing.Point(0, 0);
			this.lblFeature.Name = "lblFeature";
			this.lblFeature.Size = new System.Drawing.Size(136, 23);
			this.lblFeature.TabIndex = 0;
			this.lblFeature.Text = "Feature";
			this.lblFeature.TextAlignment = System.Drawing.StringAlignment.Center;
			// 
			// pnlScenarioDetail
			// 
			this.pnlScenarioDetail.AutoScroll = true;
			this.pnlScenarioDetail.CanvasColor = System.Drawing.SystemColors.Control;
			this.pnlScenarioDetail.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.pnlScenarioDetail.Controls.Add(this.rtfSummary);
			this.pnlScenarioDetail.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlScenarioDetail.Location = new System.Drawing.Point(0, 23);
			this.pnlScenarioDetail.Name = "pnlScenarioDetail";
			this.pnlScenarioDetail.Padding = new System.Windows.Forms.Padding(1);
			this.pnlScenarioDetail.Size = new System.Drawing.Size(269, 284);
			this.pnlScenarioDetail.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.pnlScenarioDetail.Style.BackColor1.Color = System.Drawing.Color.Transparent;
			this.pnlScenarioDetail.Style.BackColor2.Color = System.Drawing.Color.Transparent;
			this.pnlScenarioDetail.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
			this.pnlScenarioDetail.Style.BorderColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelBorder;
			this.pnlScenarioDetail.Style.ForeColor.Color = System.Drawing.SystemColors.WindowText;
			this.pnlScenarioDetail.TabIndex = 1;
			// 
			// rtfSummary
			// 
			this.rtfSummary.BackColor = System.Drawing.SystemColors.Window;
			this.rtfSummary.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtfSummary.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtfSummary.Location = new System.Drawing.Point(1, 1);
			this.rtfSummary.Name = "rtfSummary";
			this.rtfSummary.ReadOnly = true;
			this.rtfSummary.Size = new System.Drawing.Size(267, 282);
			this.rtfSummary.TabIndex = 0;
			this.rtfSummary.Text = "";
			// 
			// lblCommonScenarios
			// 
			this.lblCommonScenarios.AntiAlias = false;
			this.lblCommonScenarios.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblCommonScenarios.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCommonScenarios.Location = new System.Drawing.Point(0, 0);
			this.lblCommonScenarios.Name = "lblCommonScenarios";
			this.lblCommonScenarios.Size = new System.Drawing.Size(269, 23);
			this.lblCommonScenarios.TabIndex = 0;
			this.lblCommonScenarios.Text = "Common Scenarios";
			this.lblCommonScenarios.TextAlignment = System.Drawing.StringAlignment.Center;
			// 
			// ChooseScenarioPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.scScenarios);
			this.Description = "Please select a scenario for which you wish to create a policy";
			this.Name = "ChooseScenarioPage";
			this.Size = new System.Drawing.Size(409, 355);
			this.Title = "Choose a scenario";
			this.Controls.SetChildIndex(this.scScenarios, 0);
			this.Controls.SetChildIndex(this.pageTitle, 0);
			this.Controls.SetChildIndex(this.pageDescription, 0);
			this.scScenarios.Panel1.ResumeLayout(false);
			this.scScenarios.Panel2.ResumeLayout(false);
			this.scScenarios.ResumeLayout(false);
			this.pnlFeatures.ResumeLayout(false);
			this.pnlScenarioDetail.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
