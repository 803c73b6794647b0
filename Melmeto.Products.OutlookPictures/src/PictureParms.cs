/*
 * Carries the options for one render of a picture (target size, fill or fit per orientation,
 * greyscale, disabled badge, output format) and derives an adjusted copy of them for the small
 * preview.
 */
using System.Drawing;

namespace Melmeto.Products.OutlookPictures
{
    public class PictureParms
    {
        public PictureParms()
        {
        }

        /// <summary>
        /// Copies every option, so the small-preview variant can change its copy without touching
        /// the settings it came from.
        /// </summary>
        public PictureParms(PictureParms other)
        {
            Size = other.Size;
            KeepSize = other.KeepSize;
            LandscapeMode = other.LandscapeMode;
            PortraitMode = other.PortraitMode;
            Greyscale = other.Greyscale;
            ApplyDisabledModifier = other.ApplyDisabledModifier;
            DisableAllPreprocessing = other.DisableAllPreprocessing;
            ImageFormat = other.ImageFormat;
        }

        public Size Size { get; set; }

        public bool KeepSize { get; set; }

        public LandscapeMode LandscapeMode { get; set; }

        public PortraitMode PortraitMode { get; set; }

        public bool Greyscale { get; set; }

        public bool ApplyDisabledModifier { get; set; }

        public bool DisableAllPreprocessing { get; set; }

        public ImageFormatsAvailiable ImageFormat { get; set; }

        /// <summary>
        /// As some settings cause issues with display in the small preview window,
        /// pass this function the size of the window and it will modify some of the 
        /// parameters to fit. Called by the control.
        /// </summary>
        public PictureParms CopyForTheSmallPreviewWindow(Size smallPreviewWindowSize)
        {
            var copy = new PictureParms(this);

            // disableAllProcessing override greyscale - we don't want to notify the user this has happened
            if (copy.DisableAllPreprocessing)
            {
                copy.Greyscale = false;
            }
            // Example: KeepSize with a 400 x 300 photo and a 96 x 96 window would otherwise render
            // at 400 x 300; here both orientations switch to Fit and the size becomes 96 x 96.
            if (copy.KeepSize || copy.DisableAllPreprocessing)
            {
                copy.KeepSize = false;
                copy.DisableAllPreprocessing = false;
                copy.LandscapeMode = LandscapeMode.Fit;
                copy.PortraitMode = PortraitMode.Fit;
            }
            // The preview always asks for the badge, so disabled accounts are marked there
            // whatever the saved settings say.
            copy.ApplyDisabledModifier = true;

            copy.Size = new Size(smallPreviewWindowSize.Width, smallPreviewWindowSize.Height);
            return copy;
        }
    }
}
