/*
 * Shows a logo image, reduces it to sixteen representative colours with an octree quantizer, and
 * lists them as named swatches in colorsBest. On construction it loads the file path stored in the
 * current user's registry if that file still exists, otherwise the built-in logo. Choosing a file
 * through the editor's button stores the new path and reloads. The zoom menu and the picture box's
 * own zoom changes keep one zoom item checked, with isUpdating stopping the echo between them. The
 * eyedropper adds picked colours to the swatches, and every selection change is raised again with
 * its nearest web colour name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Melmeto.Common.Imaging;
using DevComponents.DotNetBar;
using Melmeto.Common.UI.Resources;

namespace Melmeto.Common.UI.Toolbar.ColorPickers
{
    [ToolboxItem(false)]
    internal partial class LogoColorPicker : UserControl
    {
        #region Nested Classes

        /// <summary>
        /// Each value is the percentage passed straight to SetZoomScale; Fit is 0 so the zoomToFit
        /// item's Tag "0" parses to it.
        /// </summary>
        private enum ZoomMode
        {
            Fit = 0,
            Percent100 = 100,
            Percent200 = 200,
            Percent400 = 400,
            Percent800 = 800
        }

        #endregion

        #region Fields

        /// <summary>
        /// True only while toolZoom_Click applies a zoom, so the ZoomRateChanged it causes does not
        /// re-check menu items.
        /// </summary>
        private bool isUpdating;

        /// <summary>
        /// The picture last loaded from a file, released when another file replaces it.
        /// </summary>
        private Image fileImage;

        #endregion

        #region Properties

        /// <summary>
        /// Any registry failure reads as an empty string, which LoadImage(Image) treats as no saved
        /// file; a failed write is ignored, so the chosen file still loads but is not remembered.
        /// </summary>
        private string LogoPickerFileLocation
        {
            get
            {
                try
                {
                    return Convert.ToString(Information.ReadOnlyCurrentUserRegistryCommon.GetValue("LogoPickerFileLocation"));
                }
                catch
                {
                    return string.Empty;
                }
            }

            set
            {
                try
                {
                    Information.CurrentUserRegistryRootCommon.SetValue("LogoPickerFileLocation", value);
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// Reads and writes the swatch row's selection directly; null means nothing is selected.
        /// </summary>
        public Color? SelectedColor
        {
            get { return colorsBest.SelectedColor; }
            set { colorsBest.SelectedColor = value; }
        }

        #endregion

        #region Event Signatures

        public event SelectedColorChangedEvent SelectedColorChanged;

        /// <summary>
        /// The sender is passed on unchanged, so handlers receive the source that raised the
        /// original change.
        /// </summary>
        protected virtual void OnSelectedColorChanged(object sender, ColorChangedEventArgs e)
        {
            if (SelectedColorChanged != null)
            {
                SelectedColorChanged(sender, e);
            }
        }

        #endregion

        #region Constructor

        public LogoColorPicker()
        {
            InitializeComponent();

            // The built-in logo is shown only when no saved path points to an existing file.
            LoadImage(Icons.MelmetoLogo);

            eyeDropper.Image = Icons.EyeDropper.ToSmallBitmap();
            toolZoom.Image = Icons.Zoom.ToSmallBitmap();

            // Read-only so the path can change only through the file dialog.
            editor.TextBox.ReadOnly = true;
            editor.TextBox.BackColor = SystemColors.Window;
        }

        #endregion

        #region Event Handlers

        private void fileNameEditor_ButtonClick(object sender, EventArgs e)
        {
            // Starts the dialog at the current file when there is one.
            if (!string.IsNullOrEmpty(editor.ControlText))
            {
                openFile.FileName = editor.ControlText;
            }

            if (openFile.ShowDialog() == DialogResult.OK)
            {
                editor.ControlText = openFile.FileName;
                // The path is stored before loading is tried, so it is remembered even if loading
                // then fails.
                LogoPickerFileLocation = openFile.FileName;
                LoadImage(openFile.FileName);
            }
        }

        /// <summary>
        /// When a saved file exists, the image argument is ignored and the saved file is shown and
        /// loaded instead.
        /// </summary>
        private void LoadImage(Image image)
        {
            if (string.IsNullOrEmpty(LogoPickerFileLocation) || !File.Exists(LogoPickerFileLocation))
            {
                using (new ControlWaitCursor(this))
                {
                    pictureImage.Picture = image;
                    ProcessImage(image);
                }
            }
            else
            {
                editor.ControlText = LogoPickerFileLocation;
                LoadImage(editor.ControlText);
            }
        }

        /// <summary>
        /// If Image.FromFile throws, the previous picture and swatches stay as they were and only
        /// the message is shown.
        /// </summary>
        private void LoadImage(string fileName)
        {
            using (new ControlWaitCursor(this))
            {
                try
                {
                    Image loaded = Image.FromFile(fileName);
                    pictureImage.Picture = loaded;
                    if (fileImage != null && fileImage != loaded)
                    {
                        fileImage.Dispose();
                    }
                    fileImage = loaded;

                    ProcessImage(pictureImage.Picture);
                }
                catch
                {
                    MessageBox.Show("There was an error loading the specified file. Please check that the file is available and try again.", "File loading error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        private void ProcessImage(Image image)
        {
            OctreeQuantizer quantizer = new OctreeQuantizer(255, 8);
            // Asks the quantizer for sixteen colours from the whole image.
            var colorList = quantizer.GetOptimumColors(image, 16);

            ColorSet colorsBestColorSet = new ColorSet();

            foreach (OctreeQuantizer.ColorInformation color in colorList)
            {
                // Each swatch is labelled with the nearest name from the web and system colour
                // lists.
                colorsBestColorSet.Add(color.Color, ColorModel.GetNearestColorName(color.Color, ColorModel.ColorNameGuides.Web | ColorModel.ColorNameGuides.System));
            }                

            // Replaces the whole set, so colours added earlier with the eyedropper are dropped.
            colorsBest.Colors = colorsBestColorSet;

            // The swatch count may have changed, so the row height is recalculated.
            DoResize(this, new EventArgs());
        }

        private void colorsBest_SelectedColorChanged(object sender, ColorChangedEventArgs e)
        {
            // The reported name uses only the web list, so it can differ from the swatch label,
            // which also searches system colours.
            OnSelectedColorChanged(sender, new ColorChangedEventArgs(e.SelectedColor, ColorModel.GetNearestColorName(e.SelectedColor, ColorModel.ColorNameGuides.Web)));
        }
        
        private void LogoColorPicker_Resize(object sender, EventArgs e)
        {
            DoResize(sender, e);
        }

        protected virtual void DoResize(object sender, EventArgs e)
        {
            // Sizes the swatch row to its preferred height so every swatch shows; the picture row,
            // set to 100 percent, takes the rest.
            layoutPanel.RowStyles[layoutPanel.GetRow(colorsBest)].Height = colorsBest.GetPreferredSize().Height;
        }

        #endregion

        #region Methods

        private void ZoomImage(ZoomMode zoomMode)
        {
            if (zoomMode == ZoomMode.Fit)
            {
                pictureImage.SetZoomToFit();
            }
            else
            {
                // For example, Percent200 calls SetZoomScale(200).
                pictureImage.SetZoomScale((int) zoomMode);
            }
        }

        #endregion

        #region Implements

        #region Primary Control Events

        private void pictureImage_ZoomRateChanged(int zoomRate, bool isFullPictureShown)
        {
            if (isUpdating)
            {
                return;
            }

            // Every item is unchecked, then Fit is checked when the whole picture shows, otherwise
            // the item whose tag equals zoomRate; a rate of 300 leaves none checked.
            foreach (ButtonItem actionObject in toolZoom.SubItems)
            {
                actionObject.Checked = false;

                if (isFullPictureShown && (ZoomMode) Enum.Parse(typeof (ZoomMode), Convert.ToString(actionObject.Tag)) == ZoomMode.Fit)
                {
                    actionObject.Checked = true;
                }
                else if (!isFullPictureShown && Convert.ToUInt32(actionObject.Tag) == zoomRate)
                {
                    actionObject.Checked = true;
                }
            }
        }

        #endregion

        #region Main Menu Events

        private void toolZoom_Click(object sender, EventArgs e)
        {
            // Suppresses pictureImage_ZoomRateChanged while the clicked item is checked and the
            // zoom applied.
            isUpdating = true;
            try
            {
                foreach (ButtonItem actionObject in toolZoom.SubItems)
                {
                    if (actionObject != sender)
                    {
                        actionObject.Checked = false;
                        continue;
                    }

                    actionObject.Checked = true;
                    ZoomImage((ZoomMode) Enum.Parse(typeof (ZoomMode), Convert.ToString(actionObject.Tag)));
                }
            }
            finally
            {
                // Reset in finally so a failed zoom cannot leave menu syncing switched off.
                isUpdating = false;
            }
        }

        private void toolEyeDropper_Click(object sender, EventArgs e)
        {
            // Toggles picker mode and mirrors it on the button.
            pictureImage.InColorPickerMode = !pictureImage.InColorPickerMode;
            eyeDropper.Checked = pictureImage.InColorPickerMode;
        }

        #endregion

        #region Color Picker Events

        private void pictureImage_ColorPicked(object sender, ColorChangedEventArgs e)
        {
            // Picker mode is turned off after a pick, so each eyedropper use adds one colour.
            pictureImage.InColorPickerMode = !pictureImage.InColorPickerMode;
            eyeDropper.Checked = pictureImage.InColorPickerMode;

            AddColorToList(e.SelectedColor);
        }

        #endregion

        #region AddColorToList

        private void AddColorToList(Color color)
        {
            // A colour already in the set is not added twice; it is only selected.
            if (!colorsBest.Colors.ContainsKey(color))
            {
                colorsBest.Colors.Add(color, ColorModel.GetNearestColorName(color, ColorModel.ColorNameGuides.Web | ColorModel.ColorNameGuides.System));
                colorsBest.SelectedColor = color;
            }
            else
            {
                colorsBest.SelectedColor = color;
            }

            // An added swatch can wrap the row, so its height is recalculated.
            DoResize(this, new EventArgs());
        }

        #endregion

        #endregion
    }
}
