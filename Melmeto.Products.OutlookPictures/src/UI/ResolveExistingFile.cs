/*
 * Shows the operator a newly supplied photo beside the one a directory user already has, and turns
 * their choice into the form's DialogResult. The constructor makes two preview parameter copies,
 * one sized to each picture box. Load then calls SetupUser, which renders the new picture from
 * UnresolvedUser and reads the current photo from the user's directory entry through
 * TargetAttribute. Any failure there shows a message box, maps its answer onto DialogResult and
 * closes the form. Load reads UnresolvedUser, SkipAllMessageBox and CountOfRemainingStatus, so
 * they need to be set before the form is shown. The static OverwriteAll and IgnoreAll flags are
 * shared by every instance and are only ever set to true here.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Melmeto.Common;
using Melmeto.DirectoryServices;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;

namespace Melmeto.Products.OutlookPictures.UI
{
    /// <summary>
    /// Displays a message asking the user to confirm overwriting of files and other job wide values
    /// </summary>
    public partial class ResolveExistingFile : MelmetoForm
    {
        #region Properties

        /// <summary>
        /// Preview settings for the new picture, sized to picNewImage; OldPicPreviewParms does the
        /// same for picOldImage.
        /// </summary>
        PictureParms Parms { get; set; }
        PictureParms OldPicPreviewParms { get; set; }

        /// <summary>
        /// Attribute name handed to PictureWrapper when the current photo is read back from the
        /// directory entry.
        /// </summary>
        string TargetAttribute { get; set; }

        #endregion


        #region ctors


        /// <summary>
        /// InitializeComponent has to run first because both preview copies read the sizes of the
        /// picture boxes it creates, 96 x 96 for each in the designer.
        /// </summary>
        public ResolveExistingFile(PictureParms parms, string targetAttribute)
        {

            InitializeComponent();


            TargetAttribute = targetAttribute;

            Parms = parms.CopyForTheSmallPreviewWindow(picNewImage.Size);
            OldPicPreviewParms = parms.CopyForTheSmallPreviewWindow(picOldImage.Size);
        }
        #endregion


        #region Form Events
        private void ResolveConflict_Load(object sender, EventArgs e)
        {
            // The icon is built at 19 x 19 to match the arrow boxes, and each box gets its own
            // bitmap from a separate ToBitmap call.
            System.Drawing.Icon arrow = new System.Drawing.Icon(Icons.arrow_right_green, new  System.Drawing.Size(19, 19));
            picKeepArrow.Image = arrow.ToBitmap();
            picReplaceArrow.Image = arrow.ToBitmap();
            arrow.Dispose();
            
            // Runs from Load rather than the constructor so that properties the caller sets after
            // construction are already in place.
            SetupUser(TargetAttribute);
        }
        #endregion


        #region Methods
        private void SetDoForAllCheckbox()
        {
            // The checkbox is shown only when more than one conflict remains. For example, a count
            // of 3 gives "Do this for the next 3 conflicts", while 1 or 0 hides it and clears its
            // text.
            if (CountOfRemainingStatus > 1)
            {
                chkDoForAll.Visible = true;
                chkDoForAll.Text = "Do this for the next " + CountOfRemainingStatus + " conflicts";
            }
            else
            {
                chkDoForAll.Visible = false;
                chkDoForAll.Text = string.Empty;
            }
        }

        #endregion


        #region Properties
        /// <summary>
        /// Asked when a preview stream comes back null; OK becomes Ignore, Abort becomes Cancel and
        /// any other answer becomes the form's result as it is.
        /// </summary>
        public SkipAllMessageBox SkipAllMessageBox
        {
            get;
            set;
        }
        public UserWrapper UnresolvedUser
        {
            get;
            set;
        }

        public int CountOfRemainingStatus
        { 
            get;
            set;
        }

        /// <summary>
        /// Static, so the value carries over to every later dialog in the process; this class sets
        /// it only to true and never clears it.
        /// </summary>
        public static bool OverwriteAll
        {
            get;
            set;
        }

        public static bool IgnoreAll
        {
            get;
            set;
        }

        #endregion


        #region Code To Setup User

        /// <summary>
        /// Setup user information in the form.
        /// </summary>
        /// <param name="targetAttribute">The attribute the current photo is read from.</param>
        private void SetupUser(string targetAttribute)
        {

            // Uses the first value of the Name attribute; this line sits outside the try, so a
            // failure here escapes from Load.
            lblHeading.Text = "There is already a photo for " + UnresolvedUser.LDEResolved.PropertyValues[DirectoryAttributes.Name][0];

            PictureWrapper pictureNew = UnresolvedUser.Picture;
            pictureNew.ADAccountStatus = true;
            // Built once and shared by the three imaging exception handlers below.
            string photoErrorString = string.Format("Unable to update the photo {0}.\n\nThis may be because the image is too big for the thumbnailPhoto field.\n\nThe recommended size should not be larger than 96 x 96 pixels.", UnresolvedUser.FileName);


            try
            {
                 
                System.IO.MemoryStream imageStream = pictureNew.GetImageStream(Parms);
                // With no stream for the new picture, the form closes before the operator sees any
                // choice.
                if (imageStream == null)
                {
                    
                    System.Windows.Forms.DialogResult dialogResult = SkipAllMessageBox.Show("An error occurred when adding a photo to the browser", "Error");

                    switch (dialogResult)
                    {
                        case System.Windows.Forms.DialogResult.OK:
                            this.DialogResult = DialogResult.Ignore;
                            break;
                        case System.Windows.Forms.DialogResult.Abort:
                            this.DialogResult = DialogResult.Cancel;
                            break;
                        default:
                            this.DialogResult = dialogResult;
                            break;
                    }

                    Close();
                    return;
                }

                System.Drawing.Image imgNew = System.Drawing.Image.FromStream(imageStream);
                picNewImage.Image = imgNew;
                
                // An empty FileName means the picture was pasted, so the file details are blanked.
                if (string.IsNullOrEmpty(UnresolvedUser.FileName) == false)
                {

                    FileInfo fiNew = new FileInfo(UnresolvedUser.FileName);
                    lblReplaceName.Text = Path.GetFileName(UnresolvedUser.FileName);
                    lblReplacePath.Text = UnresolvedUser.FileName;
                    lblReplaceDate.Text = "Date modified: " + fiNew.LastWriteTime.ToString();
                    lblReplaceSize.Text = pictureNew.DisplaySize;
                    lblReplaceDimensions.Text = pictureNew.DisplayDimensions;
                }
                else
                {
                    lblReplaceName.Text = "Pasted contents";
                    lblReplacePath.Text = string.Empty;
                    lblReplaceDate.Text = string.Empty;
                    lblReplaceSize.Text = string.Empty;
                    lblReplaceDimensions.Text = string.Empty;
                }


                PictureWrapper picture = new PictureWrapper(UnresolvedUser.LDEResolved, targetAttribute);
                System.Drawing.Image img = null;
                // Any exception while reading the current photo puts an error icon in its place so
                // the dialog stays usable, but a null stream still closes the form.
                try
                {
                    System.IO.MemoryStream ms = picture.GetImageStream(OldPicPreviewParms);
                    if (ms == null)
                    {
                        System.Windows.Forms.DialogResult dialogResult = SkipAllMessageBox.Show("An error occurred when adding a photo to the browser", "Error");

                        switch (dialogResult)
                        {
                            case System.Windows.Forms.DialogResult.OK:
                                this.DialogResult = DialogResult.Ignore;
                                break;
                            case System.Windows.Forms.DialogResult.Abort:
                                this.DialogResult = DialogResult.Cancel;
                                break;
                            default:
                                this.DialogResult = dialogResult;
                                break;
                        }

                        Close();
                        return;
                    }
                    img = System.Drawing.Image.FromStream(ms);
                }
                catch
                {
                    img = new VistaIcon(Icons.error).ToBitmap(new System.Drawing.Size(picOldImage.Width, picOldImage.Height));
                }


                picOldImage.Image = img;

                // The current photo's size and dimensions are shown only when the new picture came
                // from a file.
                if (string.IsNullOrEmpty(UnresolvedUser.FileName) == false)
                {
                    lblKeepSize.Text = picture.DisplaySize;
                    lblKeepDimensions.Text = picture.DisplayDimensions;
                }
                else
                {
                    lblKeepSize.Text = string.Empty;
                    lblKeepDimensions.Text = string.Empty;
                }



            }
            catch (OutOfMemoryException)
            {
                this.DialogResult = ResolveExistingFileErrorMessage(photoErrorString);

                Close();
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                this.DialogResult = ResolveExistingFileErrorMessage(photoErrorString);

                Close();
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                this.DialogResult = ResolveExistingFileErrorMessage(photoErrorString);

                Close();
            }
            catch (MelmetoUserException uex)
            {

                DialogResult rtn = DialogResult.OK;
                // A missing file offers Abort, Retry or Ignore; any other user error offers only
                // OK, which maps to Ignore.
                if (uex.Message == "File Not Found")
                {
                    rtn = MelmetoMessageBox.Show(String.Format("File {0} can no longer be found.\n\nPlease ensure you can still access the file and it has not been deleted.", UnresolvedUser.FileName), "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
                }
                else
                {
                    rtn = MelmetoMessageBox.Show(uex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                switch (rtn)
                {
                    case System.Windows.Forms.DialogResult.OK:
                        this.DialogResult = DialogResult.Ignore;
                        break;
                    case System.Windows.Forms.DialogResult.Abort:
                        this.DialogResult = DialogResult.Cancel;
                        break;
                    default:
                        this.DialogResult = rtn;
                        break;
                }

                Close();
            }
            catch (Exception)
            {
                this.DialogResult = DialogResult.Ignore;
                Close();
                return;
            }




            // Also reached after the first four handlers close the form, since only the last
            // handler returns.
            SetDoForAllCheckbox();

        }

        /// <summary>
        /// Only Abort is rewritten, to Cancel; Retry and Ignore are passed through, so a Retry
        /// answer becomes the form's result.
        /// </summary>
        private DialogResult ResolveExistingFileErrorMessage(string photoErrorStringWithFilename)
        {
            //Show an Abort, Retry, Ignore
            DialogResult result = MelmetoMessageBox.Show(photoErrorStringWithFilename, "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
            if (result == System.Windows.Forms.DialogResult.Abort)
            {
                result = System.Windows.Forms.DialogResult.Cancel;
            }
            return result;
        }

        #endregion


        #region Event Handlers
        private void Ignore()
        {
            // IgnoreAll is set only when the operator ticks the checkbox.
            if (chkDoForAll.Checked == true)
            {
                IgnoreAll = true;
            }

            this.DialogResult = System.Windows.Forms.DialogResult.Ignore;

            Close();
        }

        private void SelectNewImage()
        {
            // The caller learns about the replacement from this flag on the user object, together
            // with DialogResult.OK.
            UnresolvedUser.OverwriteImage = true;
            if (chkDoForAll.Checked)
            {
                OverwriteAll = true;
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;

            Close();
        }




        private void btnIgnore_Click(object sender, EventArgs e)
        {
            Ignore();
        }

      

        /// <summary>
        /// Wired to every control inside the replace panel, so clicking its picture, arrow or any
        /// label chooses the new photo.
        /// </summary>
        private void cbReplaceHighlight_Click(object sender, EventArgs e)
        {
            SelectNewImage();
        }

        /// <summary>
        /// Keeping the current photo takes the same path as the Ignore button, so both return
        /// Ignore.
        /// </summary>
        private void cbKeepHighlight_Click(object sender, EventArgs e)
        {
            Ignore();
        }



       


        #endregion

    }
}
