namespace Melmeto.Common.UI.Wizard
{
  partial class TitleWizardPage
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
      this.infoLabel = new Melmeto.Common.UI.AutoHeightLabel();
      this.SuspendLayout();
      // 
      // pageTitle
      // 
      this.pageTitle.Text = "Introduction";
      // 
      // pageDescription
      // 
      this.pageDescription.Text = "This wizard will guide you throught the steps for doings something really cool. " +
          "\r\nTwo lines maximum please.";
      // 
      // infoLabel
      // 
      this.infoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
      this.infoLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.infoLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
      this.infoLabel.Location = new System.Drawing.Point(15, 62);
      this.infoLabel.Name = "infoLabel";
      this.infoLabel.Size = new System.Drawing.Size(432, 16);
      this.infoLabel.TabIndex = 22;
      this.infoLabel.Text = " ";
      // 
      // TitleWizardPage
      // 
      this.Controls.Add(this.infoLabel);
      this.Description = "This wizard will guide you throught the steps for doings something really cool. " +
          "\r\nTwo lines maximum please.";
      this.Name = "TitleWizardPage";
      this.Title = "Introduction";
      this.Controls.SetChildIndex(this.pageTitle, 0);
      this.Controls.SetChildIndex(this.pageDescription, 0);
      this.Controls.SetChildIndex(this.infoLabel, 0);
      this.ResumeLayout(false);

    }

    #endregion

    protected AutoHeightLabel infoLabel;
  }
}
