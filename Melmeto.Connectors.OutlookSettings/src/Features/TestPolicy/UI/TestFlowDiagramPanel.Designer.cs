using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI
{
	partial class TestFlowDiagramPanel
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
			this.splitContainer = new Melmeto.Common.UI.MelmetoSplitContainer();
			this.diagramHost = new Melmeto.Common.UI.ScrollablePanel();
			this.contextMenuBar = new Melmeto.Common.UI.DotNetBar.ContextMenuBar();
			this.diagramMenu = new Melmeto.Common.UI.DotNetBar.ButtonItem();
			this.infoSplitContainer = new System.Windows.Forms.SplitContainer();
			this.inputInfoPanel = new Melmeto.Common.UI.DotNetBar.PanelEx();
			this.shapeInfoPanel = new Melmeto.Common.UI.DotNetBar.PanelEx();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.diagramHost.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.contextMenuBar)).BeginInit();
			this.infoSplitContainer.Panel1.SuspendLayout();
			this.infoSplitContainer.Panel2.SuspendLayout();
			this.infoSplitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer
			// 
			this.splitContainer.BackColor = System.Drawing.Color.FromArgb(194, 217, 247);
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer.Location = new System.Drawing.Point(0, 0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.BackColor = System.Drawing.SystemColors.Window;
			this.splitContainer.Panel1.Controls.Add(this.diagramHost);
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.BackColor = System.Drawing.SystemColors.Window;
			this.splitContainer.Panel2.Controls.Add(this.infoSplitContainer);
			this.splitContainer.Size = new System.Drawing.Size(550, 394);
			this.splitContainer.SplitterDistance = 231;
			this.splitContainer.TabIndex = 0;
			// 
			// diagramHost
			// 
			this.diagramHost.AutoScroll = true;
			this.diagramHost.Controls.Add(this.contextMenuBar);
			this.diagramHost.Dock = System.Windows.Forms.DockStyle.Fill;
			this.diagramHost.Location = new System.Drawing.Point(0, 0);
			this.diagramHost.Margin = new System.Windows.Forms.Padding(0);
			this.diagramHost.Name = "diagramHost";
			this.diagramHost.Size = new System.Drawing.Size(550, 231);
			this.diagramHost.TabIndex = 2;
			// 
			// contextMenuBar
			// 
			this.contextMenuBar.DockSide = Melmeto.Common.UI.DotNetBar.eDockSide.Document;
			this.contextMenuBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {
            this.diagramMenu});
			this.contextMenuBar.Location = new System.Drawing.Point(213, 103);
			this.contextMenuBar.Name = "contextMenuBar";
			this.contextMenuBar.Size = new System.Drawing.Size(124, 25);
			this.contextMenuBar.Stretch = true;
			this.contextMenuBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.contextMenuBar.TabIndex = 1;
			this.contextMenuBar.TabStop = false;
			// 
			// diagramMenu
			// 
			this.diagramMenu.AutoExpandOnClick = true;
			this.diagramMenu.ImagePaddingHorizontal = 8;
			this.diagramMenu.Name = "diagramMenu";
			this.diagramMenu.Text = "Diagram Menu";
			// 
			// infoSplitContainer
			// 
			this.infoSplitContainer.BackColor = System.Drawing.Color.FromArgb(194, 217, 247);
			this.infoSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.infoSplitContainer.Location = new System.Drawing.Point(0, 0);
			this.infoSplitContainer.Name = "infoSplitContainer";
			// 
			// infoSplitContainer.Panel1
			// 
			this.infoSplitContainer.Panel1.Controls.Add(this.inputInfoPanel);
			// 
			// infoSplitContainer.Panel2
			// 
			this.infoSplitContainer.Panel2.Controls.Add(this.shapeInfoPanel);
			this.infoSplitContainer.Size = new System.Drawing.Size(550, 159);
			this.infoSplitContainer.SplitterDistance = 183;
			this.infoSplitContainer.TabIndex = 2;
			// 
			// inputInfoPanel
			// 
			this.inputInfoPanel.AutoScroll = true;
			this.inputInfoPanel.AutoScrollMinSize = new System.Drawing.Size(0, 100);
			this.inputInfoPanel.CanvasColor = System.Drawing.SystemColors.Control;
			this.inputInfoPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.inputInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.inputInfoPanel.Location = new System.Drawing.Point(0, 0);
			this.inputInfoPanel.MarkupUsesStyleAlignment = true;
			this.inputInfoPanel.Name = "inputInfoPanel";
			this.inputInfoPanel.Size = new System.Drawing.Size(183, 159);
			this.inputInfoPanel.Style.BackColor1.Color = System.Drawing.SystemColors.Window;
			this.inputInfoPanel.Style.ForeColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelText;
			this.inputInfoPanel.Style.GradientAngle = 90;
			this.inputInfoPanel.Style.LineAlignment = System.Drawing.StringAlignment.Near;
			this.inputInfoPanel.StyleMouseDown.BorderSide = Melmeto.Common.UI.DotNetBar.eBorderSide.None;
			this.inputInfoPanel.StyleMouseDown.LineAlignment = System.Drawing.StringAlignment.Near;
			this.inputInfoPanel.StyleMouseDown.WordWrap = true;
			this.inputInfoPanel.TabIndex = 2;
			// 
			// shapeInfoPanel
			// 
			this.shapeInfoPanel.AutoScroll = true;
			this.shapeInfoPanel.AutoScrollMinSize = new System.Drawing.Size(0, 100);
			this.shapeInfoPanel.CanvasColor = System.Drawing.SystemColors.Control;
			this.shapeInfoPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
			this.shapeInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.shapeInfoPanel.Location = new System.Drawing.Point(0, 0);
			this.shapeInfoPanel.MarkupUsesStyleAlignment = true;
			this.shapeInfoPanel.Name = "shapeInfoPanel";
			this.shapeInfoPanel.Size = new System.Drawing.Size(363, 159);
			this.shapeInfoPanel.Style.BackColor1.Color = System.Drawing.SystemColors.Window;
			this.shapeInfoPanel.Style.ForeColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.PanelText;
			this.shapeInfoPanel.Style.GradientAngle = 90;
			this.shapeInfoPanel.Style.LineAlignment = System.Drawing.StringAlignment.Near;
			this.shapeInfoPanel.StyleMouseDown.BorderSide = Melmeto.Common.UI.DotNetBar.eBorderSide.None;
			this.shapeInfoPanel.StyleMouseDown.LineAlignment = System.Drawing.StringAlignment.Near;
			this.shapeInfoPanel.StyleMouseDown.WordWrap = true;
			this.shapeInfoPanel.TabIndex = 1;
			// 
			// TestFlowDiagramPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.splitContainer);
			this.Name = "TestFlowDiagramPanel";
			this.Size = new System.Drawing.Size(550, 394);
			this.SizeChanged += new System.EventHandler(this.TestFlowDiagramPanel_SizeChanged);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.diagramHost.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.contextMenuBar)).EndInit();
			this.infoSplitContainer.Panel1.ResumeLayout(false);
			this.infoSplitContainer.Panel2.ResumeLayout(false);
			this.infoSplitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private MelmetoSplitContainer splitContainer;
		private ScrollablePanel diagramHost;
		private ContextMenuBar contextMenuBar;
		private ButtonItem diagramMenu;
		private PanelEx shapeInfoPanel;
		private SplitContainer infoSplitContainer;
		private PanelEx inputInfoPanel;
	}
}
