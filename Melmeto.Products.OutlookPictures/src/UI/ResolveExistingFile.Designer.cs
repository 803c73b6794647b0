namespace Melmeto.Products.OutlookPictures.UI {
    partial class ResolveExistingFile {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.chkDoForAll = new System.Windows.Forms.CheckBox();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnIgnore = new DevComponents.DotNetBar.ButtonX();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblHeading = new System.Windows.Forms.Label();
            this.lblHeadingInstructions = new System.Windows.Forms.Label();
            this.cbReplaceHighlight = new ContainerButton();
            this.lblReplaceDimensions = new System.Windows.Forms.Label();
            this.lblReplaceInstructins = new System.Windows.Forms.Label();
            this.picNewImage = new System.Windows.Forms.PictureBox();
            this.lblReplaceSize = new System.Windows.Forms.Label();
            this.lblReplaceName = new System.Windows.Forms.Label();
            this.lblReplacePath = new System.Windows.Forms.Label();
            this.lblReplaceDate = new System.Windows.Forms.Label();
            this.picReplaceArrow = new System.Windows.Forms.PictureBox();
            this.lblReplaceHeading = new System.Windows.Forms.Label();
            this.cbKeepHighlight = new ContainerButton();
            this.lblKeepDimensions = new System.Windows.Forms.Label();
            this.lblKeepSize = new System.Windows.Forms.Label();
            this.lblKeepInstructions = new System.Windows.Forms.Label();
            this.picOldImage = new System.Windows.Forms.PictureBox();
            this.lblKeepHeading = new System.Windows.Forms.Label();
            this.picKeepArrow = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            this.cbReplaceHighlight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picNewImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picReplaceArrow)).BeginInit();
            this.cbKeepHighlight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picOldImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picKeepArrow)).BeginInit();
            this.SuspendLayout();
            // 
            // chkDoForAll
            // 
            this.chkDoForAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkDoForAll.AutoSize = true;
            this.chkDoForAll.Location = new System.Drawing.Point(12, 13);
            this.chkDoForAll.Name = "chkDoForAll";
            this.chkDoForAll.Size = new System.Drawing.Size(80, 17);
            this.chkDoForAll.TabIndex = 0;
            this.chkDoForAll.Text = "checkBox1";
            this.chkDoForAll.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(371, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Tooltip = "Cancel and do NOT update the AD";
            // 
            // btnIgnore
            // 
            this.btnIgnore.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnIgnore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnIgnore.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnIgnore.Location = new System.Drawing.Point(290, 8);
            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.Size = new System.Drawing.Size(75, 23);
            this.btnIgnore.TabIndex = 1;
            this.btnIgnore.Text = "Ignore";
            this.btnIgnore.Tooltip = "Skip this one picture";
            this.btnIgnore.Click += new System.EventHandler(this.btnIgnore_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
            this.panel1.Controls.Add(this.btnIgnore);
            this.panel1.Controls.Add(this.chkDoForAll);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 412);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(459, 40);
            this.panel1.TabIndex = 15;
            // 
            // lblHeading
            // 
            this.lblHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHeading.AutoEllipsis = true;
            this.lblHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeading.ForeColor = System.Drawing.Color.DarkSlateBlue;
            this.lblHeading.Location = new System.Drawing.Point(12, 15);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new System.Drawing.Size(447, 20);
            this.lblHeading.TabIndex = 18;
            this.lblHeading.Text = "There is already a photo for [NameGoesHere]";
            this.lblHeading.UseMnemonic = false;
            // 
            // lblHeadingInstructions
            // 
            this.lblHeadingInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHeadingInstructions.AutoEllipsis = true;
            this.lblHeadingInstructions.Location = new System.Drawing.Point(12, 35);
            this.lblHeadingInstructions.Name = "lblHeadingInstructions";
            this.lblHeadingInstructions.Size = new System.Drawing.Size(166, 13);
            this.lblHeadingInstructions.TabIndex = 19;
            this.lblHeadingInstructions.Text = "Click the photo you want to use";
            this.lblHeadingInstructions.UseMnemonic = false;
            // 
            // cbReplaceHighlight
            // 
            this.cbReplaceHighlight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbReplaceHighlight.Controls.Add(this.lblReplaceDimensions);
            this.cbReplaceHighlight.Controls.Add(this.lblReplaceInstructins);
            this.cbReplaceHighlight.Controls.Add(this.picNewImage);
            this.cbReplaceHighlight.Controls.Add(this.lblReplaceSize);
            this.cbReplaceHighlight.Controls.Add(this.lblReplaceName);
            this.cbReplaceHighlight.Controls.Add(this.lblReplacePath);
            this.cbReplaceHighlight.Controls.Add(this.lblReplaceDate);
            this.cbReplaceHighlight.Controls.Add(this.picReplaceArrow);
            this.cbReplaceHighlight.Controls.Add(this.lblReplaceHeading);
            this.cbReplaceHighlight.Location = new System.Drawing.Point(12, 60);
            this.cbReplaceHighlight.Margin = new System.Windows.Forms.Padding(4);
            this.cbReplaceHighlight.Name = "cbReplaceHighlight";
            this.cbReplaceHighlight.Size = new System.Drawing.Size(434, 160);
            this.cbReplaceHighlight.TabIndex = 0;
            this.cbReplaceHighlight.TabStop = false;
            this.cbReplaceHighlight.Click += new System.EventHandler(this.cbReplaceHighlight_Click);
            // 
            // lblReplaceDimensions
            // 
            this.lblReplaceDimensions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblReplaceDimensions.AutoEllipsis = true;
            this.lblReplaceDimensions.BackColor = System.Drawing.Color.Transparent;
            this.lblReplaceDimensions.Location = new System.Drawing.Point(130, 141);
            this.lblReplaceDimensions.MaximumSize = new System.Drawing.Size(294, 0);
            this.lblReplaceDimensions.Name = "lblReplaceDimensions";
            this.lblReplaceDimensions.Size = new System.Drawing.Size(294, 13);
            this.lblReplaceDimensions.TabIndex = 40;
            this.lblReplaceDimensions.Text = "label1";
            this.lblReplaceDimensions.UseMnemonic = false;
            this.lblReplaceDimensions.Click += new System.EventHandler(this.cbReplaceHighlight_Click);
            // 
            // lblReplaceInstructins
            // 
            this.lblReplaceInstructins.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblReplaceInstructins.AutoEllipsis = true;
            this.lblReplaceInstructins.BackColor = System.Drawing.Color.Transparent;
            this.lblReplaceInstructins.Location = new System.Drawing.Point(25, 32);
            this.lblReplaceInstructins.Name = "lblReplaceInstructins";
            this.lblReplaceInstructins.Size = new System.Drawing.Size(406, 13);
            this.lblReplaceInstructins.TabIndex = 35;
            this.lblReplaceInstructins.Text = "Replace the photo in the AD with this one";
            this.lblReplaceInstructins.UseMnemonic = false;
            this.lblReplaceInstructins.Click += new System.EventHandler(this.cbReplaceHighlight_Click);
            // 
            // picNewImage
            // 
            this.picNewImage.Location = new System.Drawing.Point(28, 52);
            this.picNewImage.Name = "picNewImage";
            this.picNewImage.Size = new System.Drawing.Size(96, 96);
            this.picNewImage.TabIndex = 34;
            this.picNewImage.TabStop = false;
            this.picNewImage.Click += new System.EventHandler(this.cbReplaceHighlight_Click);
            // 
            // lblReplaceSize
            // 
            this.lblReplaceSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblReplaceSize.AutoEllipsis = true;
            this.lblReplaceSize.BackColor = System.Drawing.Color.Transparent;
            this.lblReplaceSize.Location = new System.Drawing.Point(130, 119);
            this.lblReplaceSize.MaximumSize = new System.Drawing.Size(294, 0);
            this.lblReplaceSize.Name = "lblReplaceSize";
            this.lblReplaceSize.Size = new System.Drawing.Size(294, 13);
            this.lblReplaceSize.TabIndex = 39;
            this.lblReplaceSize.Text = "label1";
            this.lblReplaceSize.UseMnemonic = false;
            this.lblReplaceSize.Click += new System.EventHandler(this.cbReplaceHighlight_Click);
            // 
            // lblReplaceName
            // 
            this.lblReplaceName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblReplaceName.AutoEllipsis = true;
            this.lblReplaceName.BackColor = System.Drawing.Color.Transparent;
            this.lblReplaceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblReplaceName.Location = new System.Drawing.Point(130, 51);
            this.lblReplaceName.MaximumSize = new System.Drawing.Size(294, 0);
            this.lblReplaceName.Name = "lblReplaceName";
            this.lblReplaceName.Size = new System.Drawing.Size(294, 13);
            this.lblReplaceName.TabIndex = 36;
            this.lblReplaceName.Text = "FileName.jpg";
            this.lblReplaceName.UseMnemonic = false;
            this.lblReplaceName.Click += new System.EventHandler(this.cbReplaceHighlight_Click);
            // 
            // lblReplacePath
            // 
            this.lblReplacePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblReplacePath.AutoEllipsis = true;
            this.lblReplacePath.BackColor = System.Drawing.Color.Transparent;
            this.lblReplacePath.ForeColor = System.Drawing.Color.DarkSlateBlue;
            this.lblReplacePath.Location = new System.Drawing.Point(130, 75);
            this.lblReplacePath.MaximumSize = new System.Drawing.Size(294, 0);
            this.lblReplacePath.Name = "lblReplacePath";
            this.lblReplacePath.Size = new System.Drawing.Size(294, 13);
            this.lblReplacePath.TabIndex = 37;
            this.lblReplacePath.Text = "label1";
            this.lblReplacePath.UseMnemonic = false;
            this.lblReplacePath.Click += new System.EventHandler(this.cbReplaceHighlight_Click);
            // 
            // lblReplaceDate
            // 
            this.lblReplaceDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblReplaceDate.AutoEllipsis = true;
            this.lblReplaceDate.BackColor = System.Drawing.Color.Transparent;
            this.lblReplaceDate.Location = new System.Drawing.Point(130, 97);
            this.lblReplaceDate.MaximumSize = new System.Drawing.Size(294, 0);
            this.lblReplaceDate.Name = "lblReplaceDate";
            this.lblReplaceDate.Size = new System.Drawing.Size(294, 13);
            this.lblReplaceDate.TabIndex = 38;
            this.lblReplaceDate.Text = "label1";
            this.lblReplaceDate.UseMnemonic = false;
            this.lblReplaceDate.Click += new System.EventHandler(this.cbReplaceHighlight_Click);
            // 
            // picReplaceArrow
            // 
            this.picReplaceArrow.BackColor = System.Drawing.Color.Transparent;
            this.picReplaceArrow.Location = new System.Drawing.Point(3, 5);
            this.picReplaceArrow.Name = "picReplaceArrow";
            this.picReplaceArrow.Size = new System.Drawing.Size(19, 19);
            this.picReplaceArrow.TabIndex = 33;
            this.picReplaceArrow.TabStop = false;
            this.picReplaceArrow.Click += new System.EventHandler(this.cbReplaceHighlight_Click);
            // 
            // lblReplaceHeading
            // 
            this.lblReplaceHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblReplaceHeading.AutoEllipsis = true;
            this.lblReplaceHeading.BackColor = System.Drawing.Color.Transparent;
            this.lblReplaceHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblReplaceHeading.ForeColor = System.Drawing.Color.DarkSlateBlue;
            this.lblReplaceHeading.Location = new System.Drawing.Point(23, 3);
            this.lblReplaceHeading.Name = "lblReplaceHeading";
            this.lblReplaceHeading.Size = new System.Drawing.Size(408, 20);
            this.lblReplaceHeading.TabIndex = 32;
            this.lblReplaceHeading.Text = "Copy & Replace";
            this.lblReplaceHeading.UseMnemonic = false;
            this.lblReplaceHeading.Click += new System.EventHandler(this.cbReplaceHighlight_Click);
            // 
            // cbKeepHighlight
            // 
            this.cbKeepHighlight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbKeepHighlight.Controls.Add(this.lblKeepDimensions);
            this.cbKeepHighlight.Controls.Add(this.lblKeepSize);
            this.cbKeepHighlight.Controls.Add(this.lblKeepInstructions);
            this.cbKeepHighlight.Controls.Add(this.picOldImage);
            this.cbKeepHighlight.Controls.Add(this.lblKeepHeading);
            this.cbKeepHighlight.Controls.Add(this.picKeepArrow);
            this.cbKeepHighlight.Location = new System.Drawing.Point(12, 231);
            this.cbKeepHighlight.Margin = new System.Windows.Forms.Padding(4);
            this.cbKeepHighlight.Name = "cbKeepHighlight";
            this.cbKeepHighlight.Size = new System.Drawing.Size(434, 160);
            this.cbKeepHighlight.TabIndex = 2;
            this.cbKeepHighlight.TabStop = false;
            this.cbKeepHighlight.Click += new System.EventHandler(this.cbKeepHighlight_Click);
            // 
            // lblKeepDimensions
            // 
            this.lblKeepDimensions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblKeepDimensions.AutoEllipsis = true;
            this.lblKeepDimensions.BackColor = System.Drawing.Color.Transparent;
            this.lblKeepDimensions.Location = new System.Drawing.Point(130, 76);
            this.lblKeepDimensions.MaximumSize = new System.Drawing.Size(294, 0);
            this.lblKeepDimensions.Name = "lblKeepDimensions";
            this.lblKeepDimensions.Size = new System.Drawing.Size(294, 13);
            this.lblKeepDimensions.TabIndex = 36;
            this.lblKeepDimensions.Text = "label1";
            this.lblKeepDimensions.UseMnemonic = false;
            this.lblKeepDimensions.Click += new System.EventHandler(this.cbKeepHighlight_Click);
            // 
            // lblKeepSize
            // 
            this.lblKeepSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblKeepSize.AutoEllipsis = true;
            this.lblKeepSize.BackColor = System.Drawing.Color.Transparent;
            this.lblKeepSize.Location = new System.Drawing.Point(130, 54);
            this.lblKeepSize.MaximumSize = new System.Drawing.Size(294, 0);
            this.lblKeepSize.Name = "lblKeepSize";
            this.lblKeepSize.Size = new System.Drawing.Size(294, 13);
            this.lblKeepSize.TabIndex = 35;
            this.lblKeepSize.Text = "label1";
            this.lblKeepSize.UseMnemonic = false;
            this.lblKeepSize.Click += new System.EventHandler(this.cbKeepHighlight_Click);
            // 
            // lblKeepInstructions
            // 
            this.lblKeepInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblKeepInstructions.AutoEllipsis = true;
            this.lblKeepInstructions.BackColor = System.Drawing.Color.Transparent;
            this.lblKeepInstructions.Location = new System.Drawing.Point(25, 32);
            this.lblKeepInstructions.Name = "lblKeepInstructions";
            this.lblKeepInstructions.Size = new System.Drawing.Size(406, 13);
            this.lblKeepInstructions.TabIndex = 34;
            this.lblKeepInstructions.Text = "This current photo will be left unchanged.";
            this.lblKeepInstructions.UseMnemonic = false;
            this.lblKeepInstructions.Click += new System.EventHandler(this.cbKeepHighlight_Click);
            // 
            // picOldImage
            // 
            this.picOldImage.Location = new System.Drawing.Point(28, 52);
            this.picOldImage.Name = "picOldImage";
            this.picOldImage.Size = new System.Drawing.Size(96, 96);
            this.picOldImage.TabIndex = 33;
            this.picOldImage.TabStop = false;
            this.picOldImage.Click += new System.EventHandler(this.cbKeepHighlight_Click);
            // 
            // lblKeepHeading
            // 
            this.lblKeepHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblKeepHeading.AutoEllipsis = true;
            this.lblKeepHeading.BackColor = System.Drawing.Color.Transparent;
            this.lblKeepHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKeepHeading.ForeColor = System.Drawing.Color.DarkSlateBlue;
            this.lblKeepHeading.Location = new System.Drawing.Point(23, 3);
            this.lblKeepHeading.Name = "lblKeepHeading";
            this.lblKeepHeading.Size = new System.Drawing.Size(408, 20);
            this.lblKeepHeading.TabIndex = 32;
            this.lblKeepHeading.Text = "Keep";
            this.lblKeepHeading.UseMnemonic = false;
            this.lblKeepHeading.Click += new System.EventHandler(this.cbKeepHighlight_Click);
            // 
            // picKeepArrow
            // 
            this.picKeepArrow.BackColor = System.Drawing.Color.Transparent;
            this.picKeepArrow.Location = new System.Drawing.Point(3, 5);
            this.picKeepArrow.Name = "picKeepArrow";
            this.picKeepArrow.Size = new System.Drawing.Size(19, 19);
            this.picKeepArrow.TabIndex = 31;
            this.picKeepArrow.TabStop = false;
            this.picKeepArrow.Click += new System.EventHandler(this.cbKeepHighlight_Click);
            // 
            // ResolveExistingFile
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(459, 452);
            this.Controls.Add(this.lblHeadingInstructions);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cbReplaceHighlight);
            this.Controls.Add(this.cbKeepHighlight);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(465, 480);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(465, 480);
            this.Name = "ResolveExistingFile";
            this.ShowInTaskbar = false;
            this.Text = "Copy File (Choose Photo)";
            this.Load += new System.EventHandler(this.ResolveConflict_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.cbReplaceHighlight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picNewImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picReplaceArrow)).EndInit();
            this.cbKeepHighlight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picOldImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picKeepArrow)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox chkDoForAll;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnIgnore;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.Label lblHeadingInstructions;
        private ContainerButton cbReplaceHighlight;
        private ContainerButton cbKeepHighlight;
        private System.Windows.Forms.Label lblReplaceHeading;
        private System.Windows.Forms.Label lblReplaceDimensions;
        private System.Windows.Forms.Label lblReplaceInstructins;
        private System.Windows.Forms.PictureBox picNewImage;
        private System.Windows.Forms.Label lblReplaceSize;
        private System.Windows.Forms.Label lblReplaceName;
        private System.Windows.Forms.Label lblReplacePath;
        private System.Windows.Forms.Label lblReplaceDate;
        private System.Windows.Forms.PictureBox picReplaceArrow;
        private System.Windows.Forms.Label lblKeepDimensions;
        private System.Windows.Forms.Label lblKeepSize;
        private System.Windows.Forms.Label lblKeepInstructions;
        private System.Windows.Forms.PictureBox picOldImage;
        private System.Windows.Forms.Label lblKeepHeading;
        private System.Windows.Forms.PictureBox picKeepArrow;
    }
}
