using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Melmeto.QRCode.Windows.Arty.Cells
{
    /// <summary>
    /// This factory produces the Bitmap content for a cell mask from a set of parameters that 
    /// specify colour, coverage, softness and shape.
    /// </summary>
    public sealed class CellMaskFactory {
        #region Declarations

        /// <summary>
        /// CoreSize is not used by the mask drawing below.
        /// </summary>
        private const int CoreSize = 8; 
        /// <summary>
        /// Masks are drawn on a 50 by 50 working bitmap, and the margins in GetMask are measured in
        /// these pixels, so the widest margin of 25 reaches the centre.
        /// </summary>
        private const int FullCoverageSize = 50; 

        #endregion // 
        #region Construction and Initialisation

        /// <summary>
        /// Each factory keeps its own bitmap and Graphics for the life of the instance, and every
        /// CellMask owns its own factory.
        /// </summary>
        internal CellMaskFactory () {
            WorkingBitmap = new Bitmap(FullCoverageSize, FullCoverageSize);
            WorkingGraphics = Graphics.FromImage(WorkingBitmap);
        }
        #endregion
        // 
        #region Private Interface

        private Bitmap WorkingBitmap { get; set; }

        private Graphics WorkingGraphics { get; set; }

        #endregion
        // 
        #region Public Interface

        /// <summary>
        /// Used by an instance of CellAppearance, this method provides the correct cell bitmap 
        /// for the image creation mechanism.
        /// </summary>
        /// <param name="color">The color of the cell image drawn at minimum transparency.</param>
        /// <param name="shape">The outline shape to draw (circle or square).</param>
        /// <param name="coverage">Cell coverage is the extent of the shape in cell-size terms.</param>
        /// <param name="softness">Cell softness is the number of times the shape is drawn with increasing cell opacity.</param>
        /// <returns>A bitmap representing the rendered cell.</returns>
        internal Bitmap GetCoverageMask(Color color, CellMaskShape shape, int coverage, int softness) {
            // The CellAppearance limits are enforced here, at bitmap creation, rather than by the
            // CellAppearance or CellMask setters.
            if (coverage < CellAppearance.MinCoverage || coverage > CellAppearance.MaxCoverage) {
                throw new ArgumentException(
                    "coverage must be between " + CellAppearance.MinCoverage + " and " +
                    CellAppearance.MaxCoverage + " inclusive");
            }

            if (softness < CellAppearance.MinSoftness || softness > CellAppearance.MaxSoftness) {
                throw new ArgumentException(
                    "softness must be between " + CellAppearance.MinSoftness + " and " +
                        CellAppearance.MaxSoftness + " inclusive");
            }

            GetMask(color, shape, coverage, softness);
            // A clone is returned because the working bitmap is cleared and redrawn on the next
            // call.
            return (Bitmap)WorkingBitmap.Clone();
        }

        #endregion
        #region Mask Creation Methods

        private void GetMask(Color cellColor, CellMaskShape cellMaskShape, int coverage, int softness) {
			// Clearing to transparent means only the drawn shapes carry colour and the corners of
			// a circle stay see-through.
			WorkingGraphics.Clear(Color.Transparent);

			int shrinkMargin = softness;

			// Coverage sets the outer margin; 6 gives 0, so the shape fills the bitmap, and 3
			// gives 10.5, leaving a shape 29 pixels across.
			float maxMargin = 21.0f * (1.0f - (coverage / 6.0f));

			// With softness 1 there is a single layer and no step; otherwise the remaining
			// distance to 25 is split into softness steps, for example coverage 6 and softness 3
			// step by 25 / 3, about 8.33.
			float minMargin = (softness != 1) ? 25.0f - maxMargin : 0.0f;
			minMargin *= 1.0f / (float)softness;

			// Each later layer is smaller and more opaque: with coverage 6 and softness 3 the
			// layers sit at margins 0, 8.33 and 16.67 with alpha 1/3, 2/3 and 1, so the centre
			// builds to full colour and the edge fades out.
			for (var i = 1; i <= shrinkMargin; i++) {
				// The alpha scales the colour's own alpha, so a colour that is already partly
				// transparent stays proportionally lighter in every layer.
				float alpha = (float)i * (1.0f / (float)shrinkMargin);
				using (var cellBrush = new SolidBrush(Color.FromArgb(
					(int)(cellColor.A * alpha), 
					(int)cellColor.R, (int)cellColor.G, (int)cellColor.B))) {
					// The largest margin is always below 25, so the last layer always keeps a
					// positive width; coverage 6 and softness 6 give a last margin of about 20.8
					// and a width of about 8.3.
					float bracket = maxMargin + minMargin * (i - 1);
					WorkingGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					WorkingGraphics.SmoothingMode = SmoothingMode.HighQuality;
					WorkingGraphics.PixelOffsetMode = PixelOffsetMode.Half;
					switch (cellMaskShape) {
						case CellMaskShape.Circle:
							WorkingGraphics.FillEllipse(cellBrush, bracket, bracket,
								FullCoverageSize - 2.0f * bracket, FullCoverageSize - 2.0f * bracket);
							break;
						case CellMaskShape.Square:
							WorkingGraphics.FillRectangle(cellBrush, bracket, bracket,
								FullCoverageSize - 2.0f * bracket, FullCoverageSize - 2.0f * bracket);
							break;
						case CellMaskShape.SoftCorners:
							using (var path = RoundedSquare(bracket, FullCoverageSize - 2.0f * bracket)) {
								WorkingGraphics.FillPath(cellBrush, path);
							}
							break;
					}
				}
			}
        }

        /// <summary>
        /// A square whose corners are rounded with a radius of a quarter of its side.
        /// </summary>
        private static GraphicsPath RoundedSquare(float offset, float side) {
            var diameter = side / 2.0f;
            var path = new GraphicsPath();
            path.AddArc(offset, offset, diameter, diameter, 180, 90);
            path.AddArc(offset + side - diameter, offset, diameter, diameter, 270, 90);
            path.AddArc(offset + side - diameter, offset + side - diameter, diameter, diameter, 0, 90);
            path.AddArc(offset, offset + side - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }

        #endregion
    }

    /// <summary>
    /// Mostly this class serves to tidy up the code that implements CellAppearance already.
    /// CellAppearance objects are composites of CellMask objects.
    /// </summary>
    public sealed class CellMask {
        #region Declarations

        private readonly CellMaskFactory _cellMaskFactory = new CellMaskFactory();
        private Color _color;
        private int _coverage;
        private CellMaskShape _maskShape;
        private int _softness;

        #endregion
        // 
        #region Construction and Initialisation

        /// <summary>
        /// Constructs an instance of CellMask.
        /// </summary>
        /// <param name="cellMaskShape">The shape of the cell.</param>
        /// <param name="coverage">The volume option that is mapped to a scale.</param>
        /// <param name="softness">The luminosity and blur option that is mapped to a scale.</param>
        /// <param name="color">The colour of the cell.</param>
        public CellMask(CellMaskShape cellMaskShape, int coverage, int softness, Color color)
        {
            _maskShape = cellMaskShape;
            _coverage = coverage;
            _softness = softness;
            _color = color;
            CreateBitmap();
        }

        #endregion
        // 
        #region Pass-through Event Handling

        /// <summary>
        /// This event is raised when the cell mask image (of the cell as it will be rendered) has 
        /// been updated.
        /// </summary>
        public event EventHandler ImageNeedsUpdate;

        #endregion
        // 
        #region Properties

        /// <summary>
        /// The cell image as set by this CellMask.
        /// </summary>
        public Bitmap Bitmap { get; private set; }

        /// <summary>
        /// This property is true if there is a risk of colour bleeding between adjacent cells, 
        /// which is the case for square masks at maximum coverage.
        /// </summary>
        public bool BleedRisk {
            get {
                // Only a square at coverage 6 reaches the bitmap edge everywhere, which is why the
                // renderer switches that case to low interpolation.
                return (Coverage == CellAppearance.MaxCoverage) && (MaskShape == CellMaskShape.Square);
            }
        }

        /// <summary>
        /// The color to be applied to the cell image.
        /// </summary>
        public Color Color {
            get { 
                return _color;
            } 
            set { 
                _color = value;
                CreateBitmap();
            }
        }

		/// <summary>
		/// The Coverage of the cell
		/// </summary>
        public int Coverage {
            get { 
                return _coverage;
            } 
            set {
                _coverage = value;
                CreateBitmap();
            }
        }

		/// <summary>
		/// Gets and sets the shape for the cell, circle or square
		/// </summary>
        public CellMaskShape MaskShape {
            get { 
                return _maskShape;
            } 
            set {
                _maskShape = value;
                CreateBitmap();
            }
        }

		/// <summary>
		/// The cell softness, the greater the soft the smoother the edge of the cell produced 
		/// during the creation of the code. The blend between the colours when creating the cells will be smoother. 
		/// </summary>
        public int Softness {
            get { 
                return _softness;
            } 
			set {
				_softness = value;
				CreateBitmap();
			} 
        }

        #endregion
        // 
        #region Private Members

        private void CreateBitmap()
        {
            // The previous bitmap is disposed, so references to it taken earlier from Bitmap, or
            // through the CellAppearance image properties, are not usable after any property
            // change here.
            if (Bitmap != null) {
                Bitmap.Dispose();
            }
            // Every setter rebuilds the whole bitmap, so setting several properties in a row costs
            // one rebuild and one notification each.
            Bitmap = _cellMaskFactory.GetCoverageMask(Color, MaskShape, Coverage, Softness);
            OnImageNeedsUpdate();
        }

        private void OnImageNeedsUpdate() {
            // copy to a temporary variable to be thread-safe.
            EventHandler temp = ImageNeedsUpdate;
            if (temp != null) {
                temp(this, new EventArgs());
            }
        }

        #endregion
    }
}
