namespace Melmeto.Products.OutlookPictures.UI
{
    partial class MelmetoMessageBox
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MelmetoMessageBox));
            this.layoutMain = new System.Windows.Forms.TableLayoutPanel();
            this.layoutButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.layoutText = new System.Windows.Forms.TableLayoutPanel();
            this.pictureIcon = new System.Windows.Forms.PictureBox();
            this.lblMessageBoxText = new System.Windows.Forms.Label();
            this.panelThatDoesNothingExceptPreserveTheHeightOfTheLayoutManagerItsOn = new System.Windows.Forms.Panel();
            this.layoutMain.SuspendLayout();
            this.layoutButtons.SuspendLayout();
            this.layoutText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutMain
            // 
            resources.ApplyResources(this.layoutMain, "layoutMain");
            this.layoutMain.Controls.Add(this.layoutButtons, 1, 2);
            this.layoutMain.Controls.Add(this.layoutText, 1, 1);
            this.layoutMain.Controls.Add(this.panelThatDoesNothingExceptPreserveTheHeightOfTheLayoutManagerItsOn, 0, 1);
            this.layoutMain.Name = "layoutMain";
            // 
            // layoutButtons
            // 
            resources.ApplyResources(this.layoutButtons, "layoutButtons");
            this.layoutButtons.Controls.Add(this.btnOK);
            this.layoutButtons.Name = "layoutButtons";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.ButtonX_Click);
            // 
            // layoutText
            // 
            resources.ApplyResources(this.layoutText, "layoutText");
            this.layoutText.Controls.Add(this.pictureIcon, 0, 0);
            this.layoutText.Controls.Add(this.lblMessageBoxText, 1, 0);
            this.layoutText.Name = "layoutText";
            // 
            // pictureIcon
            // 
            resources.ApplyResources(this.pictureIcon, "pictureIcon");
            this.pictureIcon.Name = "pictureIcon";
            this.pictureIcon.TabStop = false;
            // 
            // lblMessageBoxText
            // 
            resources.ApplyResources(this.lblMessageBoxText, "lblMessageBoxText");
            this.lblMessageBoxText.Name = "lblMessageBoxText";
            // 
            // panelThatDoesNothingExceptPreserveTheHeightOfTheLayoutManagerItsOn
            // 
            resources.ApplyResources(this.panelThatDoesNothingExceptPreserveTheHeightOfTheLayoutManagerItsOn, "panelThatDoesNothingExceptPreserveTheHeightOfTheLayoutManagerItsOn");
            this.panelThatDoesNothingExceptPreserveTheHeightOfTheLayoutManagerItsOn.Name = "panelThatDoesNothingExceptPreserveTheHeightOfTheLayoutManagerItsOn";
            // 
            // MelmetoMessageBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MelmetoMessageBox";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.layoutMain.ResumeLayout(false);
            this.layoutMain.PerformLayout();
            this.layoutButtons.ResumeLayout(false);
            this.layoutText.ResumeLayout(false);
            this.layoutText.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel layoutMain;
        private System.Windows.Forms.FlowLayoutPanel layoutButtons;
        private System.Windows.Forms.TableLayoutPanel layoutText;
        private System.Windows.Forms.PictureBox pictureIcon;
        private System.Windows.Forms.Label lblMessageBoxText;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private System.Windows.Forms.Panel panelThatDoesNothingExceptPreserveTheHeightOfTheLayoutManagerItsOn;
    }
}
