/*
 * Shows one photo that the import could not match to a user, or matched to several, and lets the
 * operator choose a directory entry, skip it, skip the rest of that kind, or cancel. The caller
 * sets UnresolvedUser, ImportToAttribute, SkipAllMessageBox and CountOfRemainingStatus before
 * showing the form, because the Load handler reads all of them. Load decodes the picture through
 * SetupUser; on failure the dialog closes at once with a mapped DialogResult. Otherwise SetButtons
 * keeps OK enabled only while the resolver or the list holds a candidate. The static flags report
 * choices that apply to later photos.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.DirectoryServices;
using DevComponents.DotNetBar;
using Melmeto.Common;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.Common.UI;
using Melmeto.Common.Win32;

namespace Melmeto.Products.OutlookPictures.UI
{
    public class ResolveName : MelmetoForm
    {
        private System.ComponentModel.IContainer components;
        private ButtonX btnCancel;
        private ButtonX btnIgnoreAll;
        private ButtonX btnIgnore;
        private DirectoryEntryResolver derUsername;
        private Label lblHeading;
        private PictureBox picPicture;
        private Label lblInstructions;
        private Label lblFileName;
        private Panel panel1;
        private ButtonX btnOK;
        private Label lblFilePath;
        private ListView lstAmbiguousUsers;
        private ColumnHeader colName;
        private ColumnHeader colEmail;

        PictureParms Parms { get; set; }
        public SkipAllMessageBox SkipAllMessageBox { get; set; }
        public string ImportToAttribute { get; set; }

        public ResolveName(PictureParms parms)
        {
            InitializeComponent();
            // Set after InitializeComponent, which assigns false; in the other order the designer
            // value would win.
            derUsername.DisableScope = true;
            derUsername.DirectoryEntryResolution.ResolutionStatusChange += new DirectoryEntryResolution.ResolutionStatusChangeHandler(DirectoryEntryResolution_ResolutionStatusChange);
            derUsername.DirectoryEntryResolution.Filter = UserWrapper.UsersContactsGroupsAndInetOrgPerson;
            // The picture parameters are copied at the picture box size (96 x 96), so the preview
            // is produced at the size it is shown.
            Parms = parms.CopyForTheSmallPreviewWindow(picPicture.Size);
        }

        void DirectoryEntryResolution_ResolutionStatusChange(object sender, EventArgs args)
        {
            SetButtons();
        }

        private void ResolveName_Load(object sender, EventArgs e)
        {
            // The search root is read when the form loads rather than when it is built, so each
            // dialog takes the root that is current at that moment.
            derUsername.DirectoryEntryResolution.SearchRoot = ADBrowser.LDESearchRoot;
            if (Ambiguous)
            {
                this.Text = "Ambiguous User";
                // With CountOfRemainingStatus at 3, the tooltip reads "Ignore remaining 3
                // ambiguous user(s)".
                btnIgnoreAll.Tooltip = string.Format("Ignore remaining {0} ambiguous user(s)", CountOfRemainingStatus);
            }
            else
            {
                this.Text = "Unmatched User";
                btnIgnoreAll.Tooltip = string.Format("Ignore remaining {0} unmatched users", CountOfRemainingStatus);
            }

            // When SetupUser returns false, the form is already closing with its result set, so
            // the controls are not prepared.
            if (SetupUser())
            {
                SetButtons();
                SelectText();
            }
        }

        /// <summary>
        /// These flags are static, so they are shared by every instance and keep their values after
        /// this dialog closes; nothing in this class resets them.
        /// </summary>
        public static bool IgnoreAllAmbiguous { get; set; }
        public static bool IgnoreAllNotResolved { get; set; }
        public static bool ResolvedManually { get; set; }
        public UserWrapper UnresolvedUser { get; set; }
        public int CountOfRemainingStatus { get; set; }

        bool Ambiguous
        {
            get
            {
                // This needs UnresolvedUser to be non-null, so it cannot be used before the caller
                // assigns it.
                return UnresolvedUser.ResolutionType == ResolutionStatus.Ambiguous;
            }
        }

        /// <summary>
        /// Picture loaded - returns true,
        /// otherwise sets DialogResult, closes the form and returns false
        /// </summary>
        bool SetupUser()
        {
            Image image = null;
            string errorMessageUnableToUpdateThePhotoBlahBlah = string.Format("Unable to update the photo {0}.\n\nThis may be because the image is too big for the {1} field.\n\nThe recommended size should not be larger than 96 x 96 pixels.", UnresolvedUser.FileName, ImportToAttribute);
            try
            {
                MemoryStream s = UnresolvedUser.Picture.GetImageStream(Parms);
                if (s == null)
                {
                    // When the box is skipping it returns Ignore without showing anything, and the
                    // default branch passes that value on unchanged.
                    DialogResult res = SkipAllMessageBox.Show("An error occurred when adding a photo to the browser", "Error");
                    switch (res)
                    {
                        // OK on the message box means skip this photo, and Abort means cancel the
                        // whole run; Cancel and any other result pass through as they are.
                        case DialogResult.OK: DialogResult = DialogResult.Ignore; break;
                        case DialogResult.Abort: DialogResult = DialogResult.Cancel; break;
                        default: DialogResult = res; break;
                    }
                    Close();
                    return false;
                }
                image = Image.FromStream(s);
            }
            catch (OutOfMemoryException)
            {
                // All three decoding and COM failures share one message and one mapping, so Retry
                // and Ignore return to the caller unchanged.
                DialogResult = ResolveNameErrorMessage(errorMessageUnableToUpdateThePhotoBlahBlah);
                Close();
                return false;
            }
            catch (COMException)
            {
                DialogResult = ResolveNameErrorMessage(errorMessageUnableToUpdateThePhotoBlahBlah);
                Close();
                return false;
            }
            catch (ExternalException)
            {
                DialogResult = ResolveNameErrorMessage(errorMessageUnableToUpdateThePhotoBlahBlah);
                Close();
                return false;
            }
            catch (MelmetoUserException re)
            {
                DialogResult dialogResult = DialogResult.OK;
                // Only this exact message offers Abort, Retry and Ignore; any other message offers
                // only OK, which becomes Ignore.
                if (re.Message == "File Not Found")
                {
                    dialogResult = MelmetoMessageBox.Show(string.Format("File {0} can no longer be found.\n\nPlease ensure you can still access the file and it has not been deleted.", UnresolvedUser.FileName), "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
                }
                else
                {
                    dialogResult = MelmetoMessageBox.Show(re.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                if (dialogResult == DialogResult.OK) { DialogResult = DialogResult.Ignore; }
                else
                    if (dialogResult == DialogResult.Abort) { DialogResult = DialogResult.Cancel; }
                    else { DialogResult = dialogResult; }
                Close();

                return false;
            }
            catch (Exception ex)
            {
                // Any other failure shows its message and skips this photo.
                MelmetoMessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Ignore;
                Close();
                return false;
            }

            picPicture.Image = image;

            if (!string.IsNullOrEmpty(UnresolvedUser.FileName))
            {
                lblFileName.Text = System.IO.Path.GetFileName(UnresolvedUser.FileName);
                lblFilePath.Text = UnresolvedUser.FileName;
                // For "C:\pics\jsmith.jpg" the resolver starts with "jsmith" selected, so the
                // operator can type over it straight away.
                derUsername.Text = Path.GetFileNameWithoutExtension(UnresolvedUser.FileName);
                SelectText();
            }
            else
            {
                // When there is no file name the picture was pasted, so no path is shown and there
                // is nothing to suggest in the resolver.
                lblFileName.Text = "[Pasted contents]";
                lblFilePath.Text = string.Empty;
                derUsername.Text = string.Empty;
            }
            try
            {
                // Errors from filling the list are discarded, so the dialog still opens with the
                // picture and the name box.
                FillAmbiguousList();
            }
            catch
            {
            }

            return true;
        }

        DialogResult ResolveNameErrorMessage(string errorMessageUnableToUpdateThePhotoBlahBlah)
        {
            // Abort is mapped to Cancel so that the caller treats it the same way as the form's
            // Cancel button; Retry and Ignore are returned unchanged.
            DialogResult dialogResult = MelmetoMessageBox.Show(errorMessageUnableToUpdateThePhotoBlahBlah, "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
            if (dialogResult == DialogResult.Abort)
            {
                dialogResult = DialogResult.Cancel;
            }
            return dialogResult;
        }

        void SelectText() { this.derUsername.SelectAll(); }

        void FillAmbiguousList()
        {
            lstAmbiguousUsers.Items.Clear();
            if (UnresolvedUser.AmbiguousSet != null)
            {
                // The list starts out visible from the designer, so the height change runs only
                // when an earlier call hid it.
                if (!lstAmbiguousUsers.Visible)
                {
                    lstAmbiguousUsers.Visible = true;
                    MinimumSize = new Size(MinimumSize.Width, 480);
                    Height = 480;
                }
                foreach (LocalDirectoryEntry entry in UnresolvedUser.AmbiguousSet)
                {
                    ListViewItem item = new ListViewItem(new LocalDirectoryEntryPresentation(entry).Name);
                    // The distinguished name is kept on the row so that a selection can be passed
                    // to the resolver without another search.
                    item.Tag = entry.DistinguishedName;
                    item.SubItems.Add(entry.Mail);
                    lstAmbiguousUsers.Items.Add(item);
                }
                lstAmbiguousUsers.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                // If autosizing makes the Name column at least as wide as the 391-pixel list, it
                // is halved, for example from 420 to 210, so the E-mail column stays in view.
                if (lstAmbiguousUsers.Columns[0].Width >= lstAmbiguousUsers.Width)
                {
                    lstAmbiguousUsers.Columns[0].Width = lstAmbiguousUsers.Columns[0].Width / 2;
                }
            }
            else
            {
                if (lstAmbiguousUsers.Visible)
                {
                    lstAmbiguousUsers.Visible = false;
                    // The minimum height is lowered before the height itself, so the smaller size
                    // is allowed; for example, a 480-pixel form drops to 307 when the 173-pixel
                    // list is hidden.
                    MinimumSize = new Size(MinimumSize.Width, this.Height - lstAmbiguousUsers.Height);
                    Height -= lstAmbiguousUsers.Height;
                }
            }
        }
        bool SetButtons()
        {
            // A row that is selected in the list counts as a match even before the resolver
            // reports a status.
            bool matched = (derUsername.DirectoryEntryResolution.ResolutionStatus == Melmeto.DirectoryServices.UI.ResolutionStatus.Resolved)
                || (derUsername.DirectoryEntryResolution.ResolutionStatus == Melmeto.DirectoryServices.UI.ResolutionStatus.Ambiguous)
                || (lstAmbiguousUsers.SelectedItems.Count > 0);

            btnOK.Enabled = matched;
            // Ignore All is offered only while later photos remain to be skipped.
            btnIgnoreAll.Enabled = CountOfRemainingStatus > 0;
            return btnOK.Enabled;
        }
        #region Events

        private void derUsername_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // Enter acts as OK only when OK is enabled, so a name that has not been resolved
                // cannot be accepted this way.
                if (btnOK.Enabled)
                    btnOK_Click(sender, e);
            }
        }

        private void lstAmbiguousUsers_DoubleClick(object sender, EventArgs e)
        {
            if (btnOK.Enabled)
                btnOK_Click(sender, e);
        }

        private void lstAmbiguousUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection selected = lstAmbiguousUsers.SelectedItems;
            if (selected.Count > 0)
            {
                // Setting the distinguished name makes the resolver look up that entry, which
                // raises the status change that calls SetButtons again.
                derUsername.DirectoryEntryResolution.DistinguishedName = selected[0].Tag.ToString();
            }
            SetButtons();
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            // This needs the resolver to have a selected item, which SetButtons ensures by
            // enabling OK only for a Singular or ambiguous status or a selected row.
            UnresolvedUser.DistinguishedName = new DirectoryEntry(derUsername.DirectoryEntryResolution.SelectedItem.LDAPPath);

            ResolvedManually = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnIgnoreAll_Click(object sender, EventArgs e)
        {
            // Only the flag for the current kind of failure is set, so skipping ambiguous photos
            // leaves unmatched ones still prompting, and the other way round.
            if (Ambiguous)
            {
                IgnoreAllAmbiguous = true;
            }
            else
            {
                IgnoreAllNotResolved = true;
            }
            DialogResult = DialogResult.Ignore;
            Close();
        }

        private void btnIgnore_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Ignore;
            Close();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The Cancel button has no click handler; its DialogResult and the form's CancelButton
        /// close the dialog with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new ButtonX();
            this.btnIgnoreAll = new ButtonX();
            this.btnIgnore = new ButtonX();
            this.derUsername = new DirectoryEntryResolver();
            this.lblHeading = new Label();
            this.picPicture = new PictureBox();
            this.lblInstructions = new Label();
            this.lblFileName = new Label();
            this.panel1 = new Panel();
            this.btnOK = new ButtonX();
            this.lblFilePath = new Label();
            this.lstAmbiguousUsers = new ListView();
            this.colName = new ColumnHeader();
            this.colEmail = new ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.picPicture)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(361, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Tooltip = "Cancel and do NOT update the AD";
            // 
            // btnIgnoreAll
            // 
            this.btnIgnoreAll.AccessibleRole = AccessibleRole.PushButton;
            this.btnIgnoreAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnIgnoreAll.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnIgnoreAll.Location = new Point(199, 9);
            this.btnIgnoreAll.Name = "btnIgnoreAll";
            this.btnIgnoreAll.Size = new Size(75, 23);
            this.btnIgnoreAll.TabIndex = 5;
            this.btnIgnoreAll.Text = "Ignore All";
            this.btnIgnoreAll.Tooltip = "Ignore remaining conflicting pictures";
            this.btnIgnoreAll.Click += new EventHandler(this.btnIgnoreAll_Click);
            // 
            // btnIgnore
            // 
            this.btnIgnore.AccessibleRole = AccessibleRole.PushButton;
            this.btnIgnore.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnIgnore.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnIgnore.Location = new Point(118, 9);
            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.Size = new Size(75, 23);
            this.btnIgnore.TabIndex = 3;
            this.btnIgnore.Text = "Ignore";
            this.btnIgnore.Tooltip = "Skip this one picture";
            this.btnIgnore.Click += new EventHandler(this.btnIgnore_Click);
            // 
            // derUsername
            // 
            this.derUsername.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.derUsername.Border.Class = "TextBoxBorder";
            this.derUsername.ButtonCustom.Visible = true;
            this.derUsername.DisableScope = false;
            this.derUsername.HideSelection = false;
            this.derUsername.Location = new Point(30, 197);
            this.derUsername.Name = "derUsername";
            this.derUsername.Size = new Size(391, 20);
            this.derUsername.TabIndex = 0;
            this.derUsername.KeyPress += new KeyPressEventHandler(this.derUsername_KeyPress);
            // 
            // lblHeading
            // 
            this.lblHeading.AutoEllipsis = true;
            this.lblHeading.AutoSize = true;
            this.lblHeading.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblHeading.ForeColor = Color.DarkSlateBlue;
            this.lblHeading.Location = new Point(12, 15);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new Size(134, 20);
            this.lblHeading.TabIndex = 4;
            this.lblHeading.Text = "Find Correct User";
            // 
            // picPicture
            // 
            this.picPicture.Location = new Point(30, 55);
            this.picPicture.Name = "picPicture";
            this.picPicture.Size = new Size(96, 96);
            this.picPicture.TabIndex = 5;
            this.picPicture.TabStop = false;
            // 
            // lblInstructions
            // 
            this.lblInstructions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblInstructions.AutoEllipsis = true;
            this.lblInstructions.Location = new Point(132, 55);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new Size(289, 96);
            this.lblInstructions.TabIndex = 6;
            this.lblInstructions.Text = "This photo could not be matched to any user in the AD.\r\n\r\nEnter a valid user's name in the box below.\r\n";
            this.lblInstructions.UseMnemonic = false;
            // 
            // lblFileName
            // 
            this.lblFileName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblFileName.AutoEllipsis = true;
            this.lblFileName.AutoSize = true;
            this.lblFileName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblFileName.Location = new Point(30, 158);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new Size(114, 13);
            this.lblFileName.TabIndex = 7;
            this.lblFileName.Text = "filename goes here";
            this.lblFileName.UseMnemonic = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.FromArgb(194, 217, 247);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.btnIgnoreAll);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnIgnore);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 402);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(449, 40);
            this.panel1.TabIndex = 16;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = AccessibleRole.PushButton;
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnOK.Location = new Point(280, 9);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.Tooltip = "Resolve the next picture";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // lblFilePath
            // 
            this.lblFilePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblFilePath.AutoEllipsis = true;
            this.lblFilePath.AutoSize = true;
            this.lblFilePath.ForeColor = Color.DarkSlateBlue;
            this.lblFilePath.Location = new Point(30, 171);
            this.lblFilePath.Name = "lblFilePath";
            this.lblFilePath.Size = new Size(96, 13);
            this.lblFilePath.TabIndex = 17;
            this.lblFilePath.Text = "filename goes here";
            this.lblFilePath.UseMnemonic = false;
            // 
            // lstAmbiguousUsers
            // 
            this.lstAmbiguousUsers.Columns.AddRange(new ColumnHeader[] {
            this.colName,
            this.colEmail});
            this.lstAmbiguousUsers.Location = new Point(30, 223);
            this.lstAmbiguousUsers.MultiSelect = false;
            this.lstAmbiguousUsers.Name = "lstAmbiguousUsers";
            this.lstAmbiguousUsers.Size = new Size(391, 173);
            this.lstAmbiguousUsers.TabIndex = 1;
            this.lstAmbiguousUsers.UseCompatibleStateImageBehavior = false;
            this.lstAmbiguousUsers.View = View.Details;
            this.lstAmbiguousUsers.SelectedIndexChanged += new EventHandler(this.lstAmbiguousUsers_SelectedIndexChanged);
            this.lstAmbiguousUsers.DoubleClick += new EventHandler(this.lstAmbiguousUsers_DoubleClick);
            // 
            // colName
            // 
            this.colName.Text = "Name";
            // 
            // colEmail
            // 
            this.colEmail.Text = "E-mail Address";
            this.colEmail.Width = 90;
            // 
            // ResolveName
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(449, 442);
            this.Controls.Add(this.lstAmbiguousUsers);
            this.Controls.Add(this.lblFilePath);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.picPicture);
            this.Controls.Add(this.lblHeading);
            this.Controls.Add(this.derUsername);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new Size(465, 480);
            this.MinimizeBox = false;
            this.Name = "ResolveName";
            this.ShowInTaskbar = false;
            this.Text = "Copy File (Resolve User)";
            this.Load += new EventHandler(this.ResolveName_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picPicture)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
