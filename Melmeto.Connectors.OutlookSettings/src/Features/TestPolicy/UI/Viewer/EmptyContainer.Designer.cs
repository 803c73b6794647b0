using Melmeto.Common.UI.DotNetBar;
namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Viewer
{
    partial class EmptyContainer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dummyPanel = new Melmeto.Common.UI.DotNetBar.PanelEx();
            this.SuspendLayout();
            // 
            // dummyPanel
            // 
            this.dummyPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.dummyPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.dummyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dummyPanel.Location = new System.Drawing.Point( 0, 0 );
            this.dummyPanel.Name = "dummyPanel";
            this.dummyPanel.Size = new System.Drawing.Size( 364, 339 );
            this.dummyPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.dummyPanel.Style.BackColor1.Color = System.Drawing.SystemColors.Window;
            this.dummyPanel.Style.BackColor2.Color = System.Drawing.SystemColors.Window;
            this.dummyPanel.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
            this.dummyPanel.Style.BorderColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.Border;
            this.dummyPanel.Style.ForeColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.ItemText;
            this.dummyPanel.Style.GradientAngle = 90;
            this.dummyPanel.TabIndex = 0;
            this.dummyPanel.Text = "Nothing selected.";
            // 
            // EmptyContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add( this.dummyPanel );
            this.Name = "EmptyContainer";
            this.Size = new System.Drawing.Size( 364, 339 );
            this.ResumeLayout( false );

        }

        #endregion

        private PanelEx dummyPanel;
    }
}
