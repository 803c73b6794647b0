using Melmeto.Common.UI.DotNetBar;
namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Viewer
{
    partial class MailOptionsViewPanel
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
            this.borderPanel = new Melmeto.Common.UI.DotNetBar.PanelEx();
            this.dataLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
            this.borderPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // borderPanel
            // 
            this.borderPanel.AutoScroll = true;
            this.borderPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.borderPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.borderPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.borderPanel.Controls.Add( this.dataLabel );
            this.borderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.borderPanel.Location = new System.Drawing.Point( 0, 0 );
            this.borderPanel.Margin = new System.Windows.Forms.Padding( 0 );
            this.borderPanel.Name = "borderPanel";
            this.borderPanel.Size = new System.Drawing.Size( 495, 372 );
            this.borderPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.borderPanel.Style.BackColor1.Color = System.Drawing.SystemColors.Window;
            this.borderPanel.Style.BackColor2.Color = System.Drawing.SystemColors.Window;
            this.borderPanel.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
            this.borderPanel.Style.BorderColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.Border;
            this.borderPanel.Style.ForeColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.ItemText;
            this.borderPanel.Style.GradientAngle = 90;
            this.borderPanel.TabIndex = 1;
            // 
            // dataLabel
            // 
            this.dataLabel.AutoSize = true;
            this.dataLabel.Location = new System.Drawing.Point( 1, 1 );
            this.dataLabel.Name = "dataLabel";
            this.dataLabel.Size = new System.Drawing.Size( 8, 15 );
            this.dataLabel.TabIndex = 0;
            this.dataLabel.Text = " ";
            // 
            // MailOptionsViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.borderPanel );
            this.Name = "MailOptionsViewPanel";
            this.Size = new System.Drawing.Size( 495, 372 );
            this.borderPanel.ResumeLayout( false );
            this.borderPanel.PerformLayout();
            this.ResumeLayout( false );

        }

        #endregion

        private PanelEx borderPanel;
        private LabelX dataLabel;
    }
}
