using System;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.QRCode.Windows.Render;

namespace Melmeto.QRCode.Windows.Arty.Cells
{
	/// <summary>
	/// Wraps the essential parameters and provides behaviour for resizing or re-evaluating the cell image.
	/// </summary>
    public sealed class CellAppearance
    {
        #region Declarations

        /// <summary>
        /// A class invariant, this is the pixel size of the cell image.
        /// </summary>
        public const int CellSize = 20;

        /// <summary>
        /// This const forces the maximum value of the Coverage property, which relates to the level of 
        /// anti-aliasing or gaussian blur. The 'cell image' is a bitmap image matching the dark or light 
        /// colour in which each of the cells in the QR Code will be rendered.
        /// </summary>
        public const int MaxCoverage = 6;

        /// <summary>
        /// This const forces the maximum value of the Softness property, which relates to the level of 
        /// anti-aliasing or gaussian blur. The 'cell image' is a bitmap image matching the dark or light 
        /// colour in which each of the cells in the QR Code will be rendered.
        /// </summary>
        public const int MaxSoftness = 6;

        /// <summary>
        /// This const forces the minimum value of the Coverage property, which relates to the level of 
        /// anti-aliasing or gaussian blur. The 'cell image' is a bitmap image matching the dark or light 
        /// colour in which each of the cells in the QR Code will be rendered.
        /// </summary>
        public const int MinCoverage = 1;

        /// <summary>
        /// This const forces the minimum value of the Softness property, which relates to the level of 
        /// anti-aliasing or gaussian blur. The 'cell image' is a bitmap image matching the dark or light 
        /// colour in which each of the cells in the QR Code will be rendered.
        /// </summary>
        public const int MinSoftness = 1;

        /// <summary>
        /// A class invariant, this is the pixel size of the viewport when rendering the 'cell image'.
        /// </summary>
        public const int PatternSize = 20;

        /// <summary>
        /// 208 of 255 is about 81.6% opacity, so the critical masks keep roughly a fifth of what
        /// lies beneath showing through.
        /// </summary>
        private const int CriticalTransparency = 208;  // gives result near 80%. 255 = 100%, 0 = 0%.
        /// <summary>
        /// The absolute brightness difference must be strictly greater than this for
        /// TrySetDarkColor and TrySetLightColor to apply a colour, so a difference of exactly 64 is
        /// rejected.
        /// </summary>
        private const int FlexibleColorDiff = 64;  // Smallest accepted brightness difference between the light and dark colours.
        private readonly CellMask _darkCellMask;
        private readonly CellMask _darkCriticalCellMask;
        private readonly CellMask _lightCellMask;
        private readonly CellMask _lightCriticalCellMask;
        private int _coverage;
        private int _softness;

        #endregion
        // 
        #region Construction and Initialisation

        /// <summary>
		/// Constructs an instance of CellAppearance with a specification.
		/// </summary>
		/// <param name="cellAppearanceSpecification">Rich dataset describing a snapshot of the appearance of a CellAppearance instance.</param>
		public CellAppearance(CellAppearanceSpecification cellAppearanceSpecification)
			: this() {
			SetSpecification(cellAppearanceSpecification);
		}

		/// <summary>
		/// Constructs an instance of CellAppearance
		/// </summary>
		public CellAppearance() {
            BackgroundColor = Color.White;
			var inDarkColor = Color.Black;
			var inLightColor = Color.White;

			// These seed values are not passed through the Coverage and Softness setters, so the
			// masks below are built from their own constructor arguments rather than from these
			// fields.
			_coverage = 6;
            _softness = MaxSoftness;
            _darkCellMask = new CellMask(CellMaskShape.Circle, MaxCoverage, MaxSoftness, inDarkColor);
            // Critical masks are always square, at maximum coverage and softness 1, and only their
            // colour follows later changes; Coverage, Softness and the shape setters leave them
            // alone.
            _darkCriticalCellMask = new CellMask(CellMaskShape.Square, MaxCoverage, 1, Color.FromArgb(CriticalTransparency, inDarkColor.R, inDarkColor.G, inDarkColor.B));
            _lightCellMask = new CellMask(CellMaskShape.Circle, MaxCoverage, MaxSoftness, inLightColor);
            _lightCriticalCellMask = new CellMask(CellMaskShape.Square, MaxCoverage, 1, Color.FromArgb(CriticalTransparency, inLightColor.R, inLightColor.G, inLightColor.B));

            // Subscribing to every mask means any colour, shape, coverage or softness change
            // inside a mask reaches ImageNeedsUpdate, even where the setter here raises nothing
            // itself.
            _darkCellMask.ImageNeedsUpdate += MaskReportsImageNeedsUpdate;
            _lightCellMask.ImageNeedsUpdate += MaskReportsImageNeedsUpdate;
            _darkCriticalCellMask.ImageNeedsUpdate += MaskReportsImageNeedsUpdate;
            _lightCriticalCellMask.ImageNeedsUpdate += MaskReportsImageNeedsUpdate;
		}

        #endregion
        // 
        #region Pass-through Event Support

        /// <summary>
        /// Raised when the appearance of the light or dark cell images has been altered, so that the 
        /// object is inconsistent with its intended appearance.
        /// </summary>
        public event EventHandler ImageNeedsUpdate;

        #endregion
        // 
        #region Properties

        /// <summary>
        /// This property does not write through to light of dark cell images, but it can be read.
        /// </summary>
	    public Color BackgroundColor { get; private set; }

        /// <summary>
        /// This property can be used to adjust the goodness of the visual effect of the soft, 
        /// light and dark cell appearance. Expect to see high quality rendering around 6 (the default).
        /// </summary>
	    public int Coverage {
            // The getter is internal, so outside the assembly the current value can only be read
            // through GetSpecification.
            internal get {
			    return _coverage;
		    } 
			set {
			    // The field is stored before the masks rebuild, and a mask rebuild throws for
			    // values outside MinCoverage to MaxCoverage, so an out-of-range value is still
			    // held here after the exception.
			    _coverage = value;
                _darkCellMask.Coverage = _coverage;
                _lightCellMask.Coverage = _coverage;
                // Listeners hear this once per mask rebuild and once more here, so a single set
                // raises the event three times.
                OnImageNeedsUpdate();
            }
        }

        /// <summary>
        /// Provides access to the image of a dark cell, properly mixed to provide an anti-aliasing effect.
        /// </summary>
	    public Bitmap DarkCellImage {
            get { return _darkCellMask.Bitmap; }
        }

        /// <summary>
        /// Provides direct access to the colour of the dark cells. Setting it also updates the 
        /// colour of the critical dark cells.
        /// </summary>
	    public Color DarkColor {
            get { 
                return _darkCellMask.Color;
            }
            set {
                _darkCellMask.Color = value;
                // Each critical colour is rebuilt from the RGB of the new value at
                // CriticalTransparency, so any alpha in the value is dropped from the critical
                // cells.
                _darkCriticalCellMask.Color = Color.FromArgb(
                    CriticalTransparency, value.R, value.G, value.B);
                OnImageNeedsUpdate();
            }
        }

        /// <summary>
        /// Provides access to the image of a critical dark cell, properly mixed to provide an anti-aliasing effect.
        /// </summary>
	    public Bitmap DarkCriticalCellImage {
            get { return _darkCriticalCellMask.Bitmap; }
        }

        /// <summary>
        /// Controls the appearance of the light and dark cells, which can be circular, square or other shapes.
        /// </summary>
        public CellMaskShape DarkShape {
            internal get { 
                return _darkCellMask.MaskShape;
            } 
            set {
                // No direct notification is raised here, because the mask's own ImageNeedsUpdate
                // already reaches listeners through MaskReportsImageNeedsUpdate.
                _darkCellMask.MaskShape = value;
            } 
        }

        /// <summary>
        /// Gets/Sets the light cell appearance enable switch: If true, the CellImage will be transparent. 
        /// Necessary for the correct display of the logo and code when combining mode is Interleave, and it 
        /// should be set true also for the InsetCutOut and Inset combining modes.
        /// </summary>
	    public bool DontDrawLightCells { get; set; }

        /// <summary>
        /// Provides access to the image of a light cell, properly mixed to provide an anti-aliasing effect.
        /// </summary>
		public Bitmap LightCellImage {
            get { return _lightCellMask.Bitmap; }
        }

        /// <summary>
        /// Provides direct access to the colour of the light cells, which is also used as the background colour.
        /// </summary>
        public Color LightColor {
            get { 
                return _lightCellMask.Color;
            }
            set {
                // Setting the light colour always moves the background with it, so BackgroundColor
                // and LightColor only differ if BackgroundColor is set privately afterwards.
                BackgroundColor = value;
                _lightCellMask.Color = value;
                _lightCriticalCellMask.Color = Color.FromArgb(
                    CriticalTransparency, value.R, value.G, value.B);
                OnImageNeedsUpdate();
            }
        }

        /// <summary>
        /// Provides access to the image of a critical light cell, properly mixed to provide an anti-aliasing effect.
        /// </summary>
		public Bitmap LightCriticalCellImage {
            get { return _lightCriticalCellMask.Bitmap; }
        }

        /// <summary>
        /// Controls the appearance of the light and dark cells, which can be circular, square or other shapes.
        /// </summary>
	    public CellMaskShape LightShape {
            internal get { 
                return _lightCellMask.MaskShape;
            } 
            set {
                _lightCellMask.MaskShape = value;
            } 
        }

        /// <summary>
        /// This value sets the gaussian blur and mix described by the differential transparency of 
        /// overlapping layers. 
        /// </summary>
        public int Softness {
            internal get {
                return _softness;
            } 
			set {
                _softness = value;
                _darkCellMask.Softness = _softness;
                _lightCellMask.Softness = _softness;
                OnImageNeedsUpdate();
            }
        }

        #endregion
        // 
        #region Public Interface

        /// <summary>
        /// Reports whether cells of the given tone risk bleeding into their neighbours, which is the 
        /// case when the cell's mask is square and the coverage is at its maximum.
        /// </summary>
        /// <param name="isCellDark">True indicates that the cell is a dark colour.</param>
        public bool BleedRisk(bool isCellDark) {
            // Only the ordinary masks are consulted, never the critical ones, since critical cells
            // are always drawn with low interpolation.
            return !isCellDark ? _lightCellMask.BleedRisk : _darkCellMask.BleedRisk;
        }

        /// <summary>
        /// Collects eminent properties into a struct and returns the filled out struct.
        /// </summary>
        /// <returns>An illustrative collection of property values, in a raw and basic object.</returns>
        public CellAppearanceSpecification GetSpecification() {
            return new CellAppearanceSpecification {
                DarkColor = DarkColor,
                DarkShape = DarkShape,
                LightColor = LightColor,
                LightShape = LightShape,
                Coverage = Coverage,
                Softness = Softness
            };
        }

        /// <summary>
        /// Intended for setting and storing appearance parameters, it also raises notifications, 
        /// due to side-effects, that the rendered image would be affected.
        /// </summary>
        /// <param name="specification">A bunch of data useful for rendering a dual colour code matrix image.</param>
        public void SetSpecification(CellAppearanceSpecification specification) {
            DarkColor = specification.DarkColor;
            DarkShape = specification.DarkShape;
            // This is overwritten by the LightColor assignment on the next line, which sets
            // BackgroundColor too.
            BackgroundColor = specification.LightColor;
            // The colours are assigned directly, bypassing the contrast check in TrySetDarkColor
            // and TrySetLightColor, so a restored specification can hold colours that those
            // methods would reject.
            LightColor = specification.LightColor;
            LightShape = specification.LightShape;
            // Coverage and Softness are validated by the mask factory and throw outside 1 to 6,
            // and by then the colours and shapes above have already been applied.
            Coverage = specification.Coverage;
            Softness = specification.Softness;
        }

        /// <summary>
        /// The dark inColor is applied to the dark cells - but the colours must not be too close, 
        /// or they will interleave and become practically unreadable, as well as the colours 
        /// determining the images of the vignettes, or alignment marks in the codes.
        /// 
        /// Contrast for the colours must be sufficiently different either way up. This method is used 
        /// by a client to check a proposed change in colour they would like to deploy before doing so.
        /// </summary>
        /// <param name="inColor">The color for which probity is to be enquired.</param>
        /// <returns>True if the color change passes the threshold test for difference.</returns>
        public bool TrySetDarkColor(Color inColor) {
            // The test is against the current light colour, so when both colours change, the order
            // of the two TrySet calls decides which combinations are accepted.
            if (Math.Abs(ColorContrast.GetSimpleMachineBrightnessDifference(_lightCellMask.Color, inColor)) <= FlexibleColorDiff) {
                return false;
            }
            DarkColor = inColor;
            return true;
        }

        /// <summary>
        /// The light cell colour is applied only if it differs enough in brightness from the dark 
        /// colour. The colours must be dissimilar enough to ensure that the dark cells are not dissolved, 
        /// blurring the QR Codes, codeword markers and vignettes, so that 
        /// error correction processing will not be readily achieved.
        /// </summary>
        /// <param name="inColor">The prospective new light colour.</param>
        /// <returns>True if the color change passes the threshold test for difference and was applied.</returns>
        public bool TrySetLightColor(Color inColor) {
            if (Math.Abs(ColorContrast.GetSimpleMachineBrightnessDifference(inColor, _darkCellMask.Color)) <= FlexibleColorDiff) {
                return false;
            }
            LightColor = inColor;
            return true;
        }

        #endregion
        // 
        #region Private Members

        private void MaskReportsImageNeedsUpdate(object sender, EventArgs e) {
            OnImageNeedsUpdate();
        }

        private void OnImageNeedsUpdate() {
            // copy to a temporary variable to be thread-safe.
            EventHandler temp = ImageNeedsUpdate;
            // A null copy means there are no subscribers, and the copy keeps a handler removed on
            // another thread from causing a null call.
            if (temp != null) {
                temp(this, new EventArgs());
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents a snapshot of the colours, shape, coverage and softness aspects of an instance 
    /// of CellAppearance at an instant in time. Only public properties will be serialised. This class 
    /// supports the implementation of the prototype or factory design pattern.
    /// </summary>
    [Serializable]
    public sealed class CellAppearanceSpecification {
        #region Public Interface

        /// <summary>
        /// The level of density of the light and dark colours towards the cell edges. 
        /// The maximum possible setting is six.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public int Coverage { get; set; }

        /// <summary>
        /// The color used for the opaque colour of the dark cells.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [XmlIgnore]
        public Color DarkColor { get; set; }

        /// <summary>
        /// This property converts the DarkColor value into an ARGB integer, and back again, when the 
        /// property accessors are called. Provides a serialisable alternative by shunning the properties 
        /// which contain colour structures. Also see LightColorAsArgb.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [XmlElement(ElementName = "DarkColorAsArgb")]
        public int DarkColorAsArgb {
            get {
                // ToArgb packs alpha, red, green and blue into one int, and Color.FromArgb on the
                // setter unpacks it, so a round trip loses the colour's name but keeps its
                // components.
                return DarkColor.ToArgb();
            } set {
                DarkColor = Color.FromArgb(value);
            }
        }

        /// <summary>
        /// Controls the appearance of the light and dark cells, which can be circular, square or other shapes.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public CellMaskShape DarkShape { get; set; }

        /// <summary>
        /// The color used for the light cells and the background.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [XmlIgnore]
        public Color LightColor { get; set; }

        /// <summary>
        /// This property converts the LightColor value into an ARGB integer, and back again, when the 
        /// property accessors are called. Provides a serialisable alternative by shunning the properties 
        /// which contain colour structures. Also see DarkColorAsArgb.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [XmlElement(ElementName = "LightColorAsArgb")]
        public int LightColorAsArgb {
            get {
                return LightColor.ToArgb();
            }
            set {
                LightColor = Color.FromArgb(value);
            }
        }

		/// <summary>
		/// Controls the appearance of the light and dark cells, which can be circular, square or other shapes.
		/// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public CellMaskShape LightShape { get; set; }

        /// <summary>
        /// The number of layers with increasing opacity drawn for each cell; high values give 
        /// softer cell edges.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public int Softness { get; set; }

        #endregion
    }
}
