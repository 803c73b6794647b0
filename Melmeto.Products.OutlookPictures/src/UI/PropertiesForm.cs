/*
 * Shows a directory user's photo and details, lets the administrator pick and preview a new image,
 * and hands that image back through NewPicture. Callers must set User before the form is shown,
 * because Load reads it. A chosen file is checked, scaled to the 96x96 picture box and shown. It
 * is kept in _newPicture and copied to NewPicture only when the dialog closes while the close
 * button reads "Update".
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Melmeto.Common.Imaging;
using Melmeto.Common.UI;

namespace Melmeto.Products.OutlookPictures.UI
{
    public class PropertiesForm : MelmetoForm
    {
        #region constructors

        public PropertiesForm(PictureParms parms)
        {
            InitializeComponent();
            // The copy is sized from picADUser.Size, which is only 96x96 once InitializeComponent
            // has run, so these two lines must stay in this order.
            Parms = parms.CopyForTheSmallPreviewWindow(picADUser.Size);
        }
        #endregion

        #region private properties

        private PictureParms Parms { get; set; }

        #endregion

        #region public properties

        public UserWrapper User { get; set; }
       
        public PictureWrapper NewPicture { get; set; }

        #endregion

        #region event handlers

        private void PropertiesForm_Load(object sender, EventArgs e)
        {
            using (Image img = User.Picture.CreateObject())
            {
                lblName.Text = User.Name;

                MemoryStream imgStream = User.Picture.GetImageStream(picADUser.Size);
                // When no stream comes back, the picture box keeps no image, but the labels are
                // still filled.
                if (imgStream != null) picADUser.Image = Image.FromStream(imgStream);

                lblEmail.Text = User.LDE.Mail;

                // Title and department are multi-valued directory properties; only the first value
                // is shown, and a blank label is shown when there are none.
                if (User.LDE.PropertyValues["title"].Count > 0)
                    lblJobTitle.Text = User.LDE.PropertyValues["title"][0].ToString();
                else
                    lblJobTitle.Text = string.Empty;

                if (User.LDE.PropertyValues["department"].Count > 0)
                    lblDepartment.Text = User.LDE.PropertyValues["department"][0].ToString();
                else
                    lblDepartment.Text = string.Empty;

                lblSize.Text = User.Picture.DisplaySize;
                lblDimensions.Text = User.Picture.DisplayDimensions;

                ImageCodecInfo imageCodecInfo = ImageLoader.GetEncoder(img);
            }
        }

        private void btnChoosePicture_Click(object sender, EventArgs e)
        {
            // Cancelling the file dialog keeps the current preview, labels and any earlier pick.
            if (openFileDialog1.ShowDialog(this) == DialogResult.Cancel) return;

            PictureWrapper pickedPicture = new PictureWrapper(openFileDialog1.FileName);
            pickedPicture.SetADStatus(User.LDE);

            if (!pickedPicture.IsImageValid)
            {
                MelmetoMessageBox.Show("An error occurred when adding a photo to the browser", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            _newPicture = pickedPicture;

            if (_newPicture != null)
            {
                // Parms carries the preview size set in the constructor, so the new image is
                // scaled the same way as the current photo.
                MemoryStream imgStream = _newPicture.GetImageStream(Parms);

                if (imgStream != null)
                {
                    Image previousImage = picADUser.Image;
                    picADUser.Image = Image.FromStream(imgStream);
                    if (previousImage != null) previousImage.Dispose();

                    // The "Update" caption is the only signal btnClose_Click checks, so a default
                    // image leaves "Close" and the pick is not returned.
                    if (!_newPicture.IsDefaultImage) btnClose.Text = "Update";

                    lblSize.Text = _newPicture.DisplaySize;
                    lblDimensions.Text = _newPicture.DisplayDimensions;
                }

                else
                {
                    MelmetoMessageBox.Show("An error occurred when adding a photo to the browser", "Error", 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MelmetoMessageBox.Show(string.Format("The file {0} is not a photo.", openFileDialog1.FileName),
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // btnClose has DialogResult.Cancel and is the CancelButton, so the form closes either
            // way; callers tell an update apart by NewPicture being set.
            if (btnClose.Text.Equals("Update")) NewPicture = _newPicture;
        }

        #endregion

        #region designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            picADUser = new PictureBox();
            lblName = new Label();
            lblDepartment = new Label();
            lblJobTitle = new Label();
            lblSize = new Label();
            lblDimensions = new Label();
            btnClose = new ButtonX();
            panel1 = new Panel();
            btnChoosePicture = new ButtonX();
            openFileDialog1 = new OpenFileDialog();
            lblEmail = new Label();
            ((ISupportInitialize)picADUser).BeginInit();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // picADUser
            // 
            picADUser.Location = new Point(9, 33);
            picADUser.Name = "picADUser";
            picADUser.Size = new Size(96, 96);
            picADUser.TabIndex = 0;
            picADUser.TabStop = false;
            // 
            // lblName
            // 
            lblName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblName.AutoEllipsis = true;
            lblName.AutoSize = true;
            lblName.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblName.Location = new Point(9, 10);
            lblName.Name = "lblName";
            lblName.Size = new Size(246, 20);
            lblName.TabIndex = 1;
            lblName.Text = "<DisplayName set by application>";
            lblName.UseMnemonic = false;
            // 
            // lblDepartment
            // 
            lblDepartment.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblDepartment.AutoEllipsis = true;
            lblDepartment.AutoSize = true;
            lblDepartment.Location = new Point(111, 71);
            lblDepartment.Name = "lblDepartment";
            lblDepartment.Size = new Size(72, 13);
            lblDepartment.TabIndex = 2;
            lblDepartment.Text = "<department>";
            lblDepartment.UseMnemonic = false;
            // 
            // lblJobTitle
            // 
            lblJobTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblJobTitle.AutoEllipsis = true;
            lblJobTitle.AutoSize = true;
            lblJobTitle.Location = new Point(111, 52);
            lblJobTitle.Name = "lblJobTitle";
            lblJobTitle.Size = new Size(52, 13);
            lblJobTitle.TabIndex = 4;
            lblJobTitle.Text = "<job title>";
            lblJobTitle.UseMnemonic = false;
            // 
            // lblSize
            // 
            lblSize.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblSize.AutoEllipsis = true;
            lblSize.AutoSize = true;
            lblSize.Location = new Point(10, 136);
            lblSize.Name = "lblSize";
            lblSize.Size = new Size(39, 13);
            lblSize.TabIndex = 5;
            lblSize.Text = "<Size>";
            // 
            // lblDimensions
            // 
            lblDimensions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblDimensions.AutoEllipsis = true;
            lblDimensions.AutoSize = true;
            lblDimensions.Location = new Point(10, 158);
            lblDimensions.Name = "lblDimensions";
            lblDimensions.Size = new Size(71, 13);
            lblDimensions.TabIndex = 6;
            lblDimensions.Text = "<dimensions>";
            // 
            // btnClose
            // 
            btnClose.AccessibleRole = AccessibleRole.PushButton;
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.ColorTable = eButtonColor.OrangeWithBackground;
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(262, 180);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.TabIndex = 9;
            btnClose.Text = "Close";
            btnClose.Click += new EventHandler(btnClose_Click);
            // 
            // panel1
            // 
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel1.BackColor = Color.White;
            panel1.Controls.Add(lblEmail);
            panel1.Controls.Add(lblName);
            panel1.Controls.Add(lblDimensions);
            panel1.Controls.Add(picADUser);
            panel1.Controls.Add(lblSize);
            panel1.Controls.Add(lblDepartment);
            panel1.Controls.Add(lblJobTitle);
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(349, 175);
            panel1.TabIndex = 10;
            // 
            // btnChoosePicture
            // 
            btnChoosePicture.AccessibleRole = AccessibleRole.PushButton;
            btnChoosePicture.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnChoosePicture.ColorTable = eButtonColor.OrangeWithBackground;
            btnChoosePicture.Location = new Point(9, 181);
            btnChoosePicture.Name = "btnChoosePicture";
            btnChoosePicture.Size = new Size(107, 23);
            btnChoosePicture.TabIndex = 11;
            btnChoosePicture.Text = "Choose Picture...";
            btnChoosePicture.Click += new EventHandler(btnChoosePicture_Click);
            // 
            // openFileDialog1
            // 
            openFileDialog1.Filter = "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.bmp|JPEG (*.jpg, *.jpeg)|*.jpg;*.jpeg|PNG(*.png)|*.png|BMP(*.bmp)|*.bmp|All Files(*.*)|*.*";
            // 
            // lblEmail
            // 
            lblEmail.AutoSize = true;
            lblEmail.Location = new Point(111, 33);
            lblEmail.Name = "lblEmail";
            lblEmail.Size = new Size(43, 13);
            lblEmail.TabIndex = 7;
            lblEmail.Text = "<email>";
            lblEmail.UseMnemonic = false;
            // 
            // PropertiesForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnClose;
            ClientSize = new Size(349, 215);
            Controls.Add(btnChoosePicture);
            Controls.Add(btnClose);
            Controls.Add(panel1);
            MaximizeBox = false;
            MaximumSize = new Size(1000, 253);
            MinimizeBox = false;
            MinimumSize = new Size(300, 253);
            Name = "PropertiesForm";
            Text = "Properties";
            Load += new EventHandler(PropertiesForm_Load);
            ((ISupportInitialize)picADUser).EndInit();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        #region class members

        /// <summary>
        /// Holds the most recent picked picture that passed validation; it is exposed only through
        /// btnClose_Click.
        /// </summary>
        PictureWrapper _newPicture;

        private IContainer components;
        private PictureBox picADUser;
        private Label lblName;
        private Label lblDepartment;
        private Label lblJobTitle;
        private Label lblSize;
        private Label lblDimensions;
        private ButtonX btnClose;
        private Panel panel1;
        private ButtonX btnChoosePicture;
        private OpenFileDialog openFileDialog1;
        private Label lblEmail;

        #endregion
    }
}
