using System;
using System.Globalization;
using System.IO;
using System.Linq;

using Melmeto.QRCode.Windows.Arty;
using Melmeto.QRCode.Windows.Arty.Cells;
using Melmeto.QRCode.Windows.Arty.QrLoCoding;
using Melmeto.QRCode.Windows.Render;
using Image = System.Drawing.Image;
using Size = System.Drawing.Size;
using Bitmap = System.Drawing.Bitmap;
using Point = System.Drawing.Point;
using System.Drawing;
using Melmeto.QRCode.Windows.Forms;

namespace Melmeto.QRCode.Windows.Arty.QrLoCoding
{
    /// <summary>
    /// Encapsulates a scannable, light and dark cell-based image splashed with a logo graphic in the 
    /// centre of the image composition. This class works with codes based on the QR format.
    /// 
    /// 
    /// The logo image is positioned in the spaces afforded by the error correction mechanism built into the 
    /// QR code format specification.
    /// 
    /// 
    /// The code image is created by compositing layers of images using System.Drawing.Image classes 
    /// and methods, and the mechanism that looks after the light and dark cell 'appearance' is manipulated to 
    /// layer each cell with style enhanced by anti-aliasing provided by the os rendering system.
    /// </summary>
    public sealed class QrLoCode
    {
        //
        /// <summary>
        /// The maximum number of characters to provide as the source for code cells.
        /// </summary>
        public const int StringCharCountLimit = 1024;
        // 
        #region Declarations

        private Point _codeLocation;
        private CombiningMode _combiningMode;
        private Point _logoLocation;
        private Bitmap _originalLogo;
        private string _originalLogoFilePath;
        private Point _savedCodeLocation;
        private int _sizeCodeWidthTo;
        private int _sizeLogoWidthTo;

        #endregion
        // 
        #region Construction and Initialisation

        /// <summary>
        /// Constructs a new instance of QrLoCode.
        /// </summary>
        /// <param name="cellAppearance">
        /// The CellAppearance instance that contains the presentation aspects of the light and dark 
        /// code quanta.
        /// </param>
        public QrLoCode(CellAppearance cellAppearance) {
            // The subscription is made before the properties below are set, but no one can have
            // subscribed to this instance's event yet, so the setters in the constructor notify
            // nobody.
            ArtyQrCode = new ArtyQrCode(cellAppearance);
            ArtyQrCode.ImageNeedsUpdate += ImageNeedsUpdatePassThrough;
            _codeLocation = new Point(0, 0);
            _logoLocation = new Point(0, 0);
            _savedCodeLocation = new Point(0, 0);
            // The property is used rather than the field, so the event is raised, which is
            // harmless here because there are no subscribers yet.
            CombiningMode = CombiningMode.NoLogo;
            // Both widths start at 400 pixels; zero is allowed later and means no resizing of the
            // code.
            _sizeCodeWidthTo = 400;
            _sizeLogoWidthTo = 400;
        }

        /// <summary>
        /// Constructs a new instance of QrLoCode.
        /// </summary>
        /// <param name="cellAppearance">
        /// The CellAppearance instance that contains the presentation aspects of the light and dark 
        /// code quanta.
        /// </param>
        /// <param name="qrLoCodeSpecification">The bundle of data describing code content and positioning.</param>
        public QrLoCode(CellAppearance cellAppearance, QrLoCodeSpecification qrLoCodeSpecification)
            : this(cellAppearance) {
            // Runs after the default constructor, so any field the specification leaves at its
            // default value overrides the defaults set above.
            SetSpecification(qrLoCodeSpecification);
        }

        #endregion
        // 
        #region Pass-through Event Support

        /// <summary>
        /// This event is raised when something has happened that alters the appearance of the code.
        /// </summary>
        public event EventHandler ImageNeedsUpdate;

        /// <summary>
        /// This event is raised when something has happened to the logo image set as the code over-splash.
        /// </summary>
        public event EventHandler LogoImageChanged;

        #endregion
        // 
        #region Properties

        /// <summary>
        /// The position of the code's location in the destination image. This is meaningful mostly when 
        /// combining mode is FloatOver.
        /// </summary>
        public Point CodeLocation {
            get {
                return _codeLocation;
            }
            set {
                _codeLocation = value;
                OnImageNeedsUpdate();
            }
        }

        /// <summary>
        /// Provides the width and height (in pixels) of the code image, after it has been sized according 
        /// to the value of SizeCodeWidthTo.
        /// </summary>
        public Size CodeSize { get; private set; }

        /// <summary>
        /// The method of combining the code and logo images (e.g. Inset, Float over, Interleave).
        /// </summary>
        public CombiningMode CombiningMode {
            get {
                return _combiningMode;
            }
            set {
                _combiningMode = value;
                OnImageNeedsUpdate();
            }
        }

        /// <summary>
        /// If true the light cells are not drawn; this is useful when the background is not going to 
        /// be a uniform or single-colour array of pixels (e.g. if overlayed onto a photo).
        /// </summary>
        public bool LightCellsInvisibleOnBackground { get; set; }

        /// <summary>
        /// The position of the logo within the code image. This property is useful only when combining mode 
        /// is set to FloatOver.
        /// </summary>
        public Point LogoLocation {
            get {
                return _logoLocation;
            }
            set {
                _logoLocation = value;
                OnImageNeedsUpdate();
            }
        }

        /// <summary>
        /// The scaled width and height of the logo picture in the current code image.
        /// </summary>
        public Size LogoSize { get; set; }

        /// <summary>
        /// Positive values indicate the width of the code image. If zero, the code 
        /// image is not resized. Negative values are rejected.
        /// </summary>
        public int SizeCodeWidthTo {
            get {
                return _sizeCodeWidthTo;
            }
            set {
                // Zero passes this check and makes CreateCodeImage keep the rendered size by
                // cloning instead of resizing.
                if (0 > value) {
                    throw new ArgumentException("SizeCodeWidthTo cannot be negative");
                }
                _sizeCodeWidthTo = value;
                OnImageNeedsUpdate();
            }
        }

        /// <summary>
        /// Positive values indicate the maximum width of the logo image. Negative values are rejected.
        /// </summary>
        public int SizeLogoWidthTo {
            get {
                return _sizeLogoWidthTo;
            }
            set {
                if (0 > value) {
                    throw new ArgumentException("SizeLogoWidthTo cannot be negative");
                }
                _sizeLogoWidthTo = value;
                OnImageNeedsUpdate();
            }
        }

        /// <summary>
        /// The string to encode into the code as an image.
        /// </summary>
        public string String {
            get {
                return ArtyQrCode.String;
            }
            set {
                // Null skips the length check and is passed on to ArtyQrCode unchanged.
                if (value != null && value.Length > StringCharCountLimit) {
                    throw new ArgumentException("Excessive string length: length may not exceed " +
                        StringCharCountLimit.ToString(CultureInfo.InvariantCulture) + ".", "value");
                }
                // No event is raised here; any redraw notification comes from ArtyQrCode through
                // ImageNeedsUpdatePassThrough.
                ArtyQrCode.String = value;
            }
        }

        private ArtyQrCode ArtyQrCode { get; set; }

        #endregion
        // 
        #region Statics

        /// <summary>
        /// Calculates the maximum ratio available for the overwriting of the code by the logo, by calculating 
        /// the number of remaining cells once the error correcting mechanism has been given its allocation, 
        /// and deriving the ratio of that to the cell count across the width of the image.
        /// 
        /// 
        /// Assumptions: the proportion obscuring the centre of the code, around where the logo is placed, 
        /// is 0.5 percent per unit of redundancy at the H ECL. The grid of cells 
        /// is treated as though it is square - clipping ignored.
        /// 
        /// 
        /// A fixed allowance of 268 cells is subtracted from the total number of cells, leaving the 
        /// number of data cells. The ratio of data cells to all cells scales the overwritable proportion.
        /// 
        /// 
        /// Hints for those who want to tweak this: 
        /// 
        /// Having a more nuanced function calculating the phi:pi ratio may be of great use - the margin is 
        /// actually greater when the ECL(Error Correcting Level) is lower. Also above v6, 
        /// in a code with a quiet zone six cells wide, there is the empty cell up and right of the 
        /// upper left vignette, empty cell down and left of the lower right vignette, and empty cell up 
        /// and right of the lower left vignette - these increase ratio of logo to code whilst remaining unmarked.
        /// </summary>
        /// <param name="widthInCells">The width of the code in terms of 'modules' (cells).</param>
        /// <returns>The proportion of the code which may be written over by the logo.</returns>
        public static float MaxProportionOverwritable(int widthInCells) {
            // Widths of 20 or less would leave the cell count at or below the fixed 268 allowance,
            // giving a zero or negative proportion.
            if (widthInCells <= 20) {
                throw new ArgumentException("widthInCells must be greater than 20");
            }
            // The proportion is half a percent per unit of H-level redundancy, whatever the level
            // actually in use.
            var phiRatio = 0.005f * ErrorCorrectionLevelRedundancy.Redundancy(ErrorCorrectionLevel.H);

            const int cellCount = 268;

            // estimate the number of cells available for interacting with the logo
            var dataCellCount = widthInCells * widthInCells - cellCount;
            
            // For width 21 this gives 441 cells, 173 of them counted as data, so the result is the
            // phi ratio times 173 / 441, about 0.39 of it; the fraction tends towards 1 as the
            // width grows.
            return phiRatio * dataCellCount / (cellCount + dataCellCount);
        }

        #endregion
        // 
        #region Public Interface

        /// <summary>
        /// Invokes the ArtyQrCode to calculate the string value into cell image data, it then 
        /// sets up a destination image and layers the cell images into this image object.
        /// 
        /// 
        /// The sized code image is then combined with the logo according to the combining mode.
        /// </summary>
        /// <returns>An instance of a class derived from image, containing the bitmap for the code or the code over the logo.</returns>
        public Bitmap CreateCodeImage() {
            Bitmap result = null;
            var quietZone = new FixedCellSize(20, QuietZoneCellCount.Zero);

            // The flag lives on the shared CellAppearance, so it is reset on every call to keep
            // one call's choice from carrying into the next.
            ArtyQrCode.CellAppearance.DontDrawLightCells = false;
            if (LightCellsInvisibleOnBackground) {
                // In the inset and no-logo modes the light cells are hidden; in Interleave and
                // FloatOver they are only hidden when there is no logo.
                if (CombiningMode == CombiningMode.NoLogo || 
                    CombiningMode.InsetCutOut == CombiningMode ||
                    CombiningMode.Inset == CombiningMode) {
                    ArtyQrCode.CellAppearance.DontDrawLightCells = true;
                }
                // If the background will be transparent and there is no over-splash logo, 
                // don't spend time drawing the light cells.
                if (_originalLogo == null) {
                    ArtyQrCode.CellAppearance.DontDrawLightCells = true;
                }
            }
            // The rendered cell bitmap is disposed when this block ends, so everything returned is
            // a new bitmap that the caller must dispose.
            using (Bitmap cellImage = ArtyQrCode.RenderImage()) {
                // A null render produces a null result without touching CodeSize or LogoSize.
                if (cellImage == null) {
                    return null;
                }

                var codeSide = cellImage.Width;

                // Resizing always gives a square of SizeCodeWidthTo pixels; at zero a clone is
                // used so that disposing it does not dispose the rendered image.
                using (var sizedCodeImage = (SizeCodeWidthTo > 0) ?
                     cellImage.HighQualityResize(new Size(SizeCodeWidthTo, SizeCodeWidthTo)) : (Bitmap)cellImage.Clone()) {
                    // CodeSize is updated before compositing, so it reflects this call even when
                    // the compositor fails afterwards.
                    CodeSize = sizedCodeImage.Size;
                    var widthOfCodeMatrixInCells = sizedCodeImage.Width;

                    switch (CombiningMode) {
                        case CombiningMode.Interleave:
                            return LogoCodeCompositor.InterleaveLogoWithCode(
                                sizedCodeImage, 
                                _originalLogo,
                                ArtyQrCode.CellAppearance.BackgroundColor);
                        case CombiningMode.NoLogo:
                        case CombiningMode.Inset:
                        case CombiningMode.InsetCutOut:
                            {
                                var noLogo = CombiningMode == CombiningMode.NoLogo;
                                // The no-logo case skips the call because
                                // MaxProportionOverwritable throws for widths of 20 or less and
                                // has nothing to bound here.
                                var phi = noLogo ? 0.0f : MaxProportionOverwritable(ArtyQrCode.WidthInCells);
                                // This is the ratio of sized to rendered width; for example a 400
                                // pixel result from an 840 pixel render gives about 0.476.
                                var phiCode = widthOfCodeMatrixInCells / (float)codeSide;

                                return LogoCodeCompositor.InsetLogoIntoCode(
                                    sizedCodeImage, 
                                    noLogo ? null : _originalLogo,
                                    ArtyQrCode.CellAppearance.BackgroundColor, 
                                    quietZone, 
                                    CombiningMode == CombiningMode.InsetCutOut, 
                                    phi, 
                                    phiCode);
                            }
                        case CombiningMode.FloatOver:
                            {
                                // The logo's natural size goes in and the compositor can replace
                                // it through the ref argument, so LogoSize reports the size it
                                // actually used; with no logo it stays 0 by 0.
                                var logoSize = new Size(0, 0);

                                if (_originalLogo != null) {
                                    logoSize = _originalLogo.Size;
                                }
                                result = LogoCodeCompositor.FloatCodeOverLogo(
                                    sizedCodeImage,
                                    _originalLogo,
                                    CodeLocation,
                                    LogoLocation,
                                    SizeLogoWidthTo,
                                    ArtyQrCode.CellAppearance.BackgroundColor,
                                    ref logoSize);
                                LogoSize = logoSize;
                                return result;
                            }
                        default:
                            // Modes not listed above get the sized code unchanged, cloned because
                            // sizedCodeImage is disposed when the block ends.
                            result = (Bitmap)sizedCodeImage.Clone();
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Collects eminent properties into a struct and returns the filled out struct.
        /// </summary>
        /// <returns>An illustrative collection of property values, in a raw and basic object.</returns>
        public QrLoCodeSpecification GetSpecification() {
            // The logo bitmap is handed over as the same reference, not a copy, so the
            // specification and this instance share it.
            return new QrLoCodeSpecification {
                String = String,
                CombiningMode = CombiningMode,
                CodeLocation = CodeLocation,
                SizeCodeWidthTo = SizeCodeWidthTo,
                LogoLocation = LogoLocation,
                SizeLogoWidthTo = SizeLogoWidthTo,
                OriginalLogo = _originalLogo,
                OriginalLogoPath = _originalLogoFilePath
            };
        }

        /// <summary>
        /// Provides a switch to detect if the image of the logo has been loaded.
        /// </summary>
        /// <returns>True if the logo image has been loaded.</returns>
        public bool HasOriginalLogo() {
            return _originalLogo != null;
        }

        /// <summary>
        /// Causes the current code location property, if altered, to revert to the previously saved 
        /// code location.
        /// </summary>
        public void RestoreCodeLocation() {
            // No event is raised, so a caller that restores the location must ask for a redraw
            // itself.
            _codeLocation = _savedCodeLocation;
        }

        /// <summary>
        /// Saves the current code location property, for later restoration.
        /// </summary>
        public void SaveCodeLocation() {
            _savedCodeLocation = _codeLocation;
        }

        /// <summary>
        /// Changes the source image of the over-splash logo.
        /// </summary>
        /// <param name="inLogoBitmap">The bitmap to use as the logo image.</param>
        public void SetOriginalLogo(Bitmap inLogoBitmap) {
            // Setting a bitmap directly clears any remembered path, so a later GetSpecification
            // does not point at a file unrelated to this image.
            _originalLogoFilePath = string.Empty;
            _originalLogo = inLogoBitmap;
            OnImageNeedsUpdate();
            OnLogoImageChanged();
        }

        /// <summary>
        /// Changes the source image of the over-splash logo.
        /// </summary>
        /// <param name="inLogoFilepath">The filepath of the image to use as the logo source.</param>
        public void SetOriginalLogo(string inLogoFilepath) {
            _originalLogoFilePath = inLogoFilepath;
            try {
                // GDI+ keeps the source file open for the life of a Bitmap built from a path.
                _originalLogo = new Bitmap(inLogoFilepath);
            } catch (FileNotFoundException) {
                _originalLogo = null;
                _originalLogoFilePath = string.Empty;
            } catch (ArgumentException) {
                _originalLogo = null;
                _originalLogoFilePath = string.Empty;
            }
            // Both events are raised even on failure, so listeners also see a logo being cleared.
            OnImageNeedsUpdate();
            OnLogoImageChanged();
        }

        /// <summary>
        /// Raises the property change notifications and side-effects of the properties, by assigning
        /// the values within the parameter to this instance's mutable properties.
        /// </summary>
        /// <param name="specification">A container of values of properties - data required to render a QrLoCode-format code and composite image.</param>
        public void SetSpecification(QrLoCodeSpecification specification) {
            // The String setter runs first, so an over-long string throws before anything else is
            // changed.
            String = specification.String;
            CodeLocation = specification.CodeLocation;
            SizeCodeWidthTo = specification.SizeCodeWidthTo;
            LogoLocation = specification.LogoLocation;
            SizeLogoWidthTo = specification.SizeLogoWidthTo;
            // The logo fields are assigned directly, so LogoImageChanged is not raised when a
            // specification is applied.
            _originalLogo = specification.OriginalLogo;
            _originalLogoFilePath = specification.OriginalLogoPath;
            // CombiningMode is set last so the final ImageNeedsUpdate comes after every other
            // value is in place.
            CombiningMode = specification.CombiningMode;
        }

        #endregion
        // 
        #region Event Handling

        private void ImageNeedsUpdatePassThrough(object sender, EventArgs e) {
            OnImageNeedsUpdate();
        }

        private void OnImageNeedsUpdate() {
            // The handler is read twice, so a subscriber removed on another thread between the two
            // reads can still cause a null call, unlike the copy used in CellAppearance.
            if (ImageNeedsUpdate != null) {
                ImageNeedsUpdate(this, new EventArgs());
            }
        }

        private void OnLogoImageChanged() {
            if (LogoImageChanged != null) {
                LogoImageChanged(this, new EventArgs());
            }
        }

        #endregion
    }

    /// <summary>
    /// This class serves to carry a number of properties pertinent to defining the contents 
    /// and appearance of a QrLoCode instance at a particular instant in time. This class is 
    /// Serializable and may be exchanged among processes or held as persistent data.
    /// </summary>
    [Serializable]
    public sealed class QrLoCodeSpecification {
        #region Public Interface

        /// <summary>
        /// The location of the code image within the image encapsulated by a QrLoCode.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public Point CodeLocation { get; set; }

        /// <summary>
        /// The code/logo compositing mode (e.g. Inset, FloatOver, Interleave).
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public CombiningMode CombiningMode { get; set; }

        /// <summary>
        /// The location of the logo within the code image.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public Point LogoLocation { get; set; }

        /// <summary>
        /// The image to be overlaid on the code image just before the final encapsulation 
        /// of the code image as a QrLoCode and all child items.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public Bitmap OriginalLogo { get; set; }

        /// <summary>
        /// The (logo image) path of the system file, where relevant.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public string OriginalLogoPath { get; set; }
        
        /// <summary>
        /// The target size in pixels for the width of the code-only image.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public int SizeCodeWidthTo { get; set; }

        /// <summary>
        /// The target size in pixels for the width of the logo-only image.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public int SizeLogoWidthTo { get; set; }

        /// <summary>
        /// The string of unicode characters to encode into the QR Code format, composites of which will be 
        /// resized, located and optionally interleaved or splashed with the OriginalLogo image.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public string String { get; set; }

        #endregion
    }
}
