/*
 * Implements a toolbar split button whose drop-down is a ColorPickerDropDown and whose face can
 * show the chosen color as an underline. Color flows both ways. Setting SelectedColor pushes the
 * value into the drop-down and the tooltip. A pick made inside the drop-down comes back through
 * its change event into the same setter, which repaints and raises SelectedColorChanged.
 * ButtonDisplayStyle is turned into the base DisplayStyle plus two flags, and OnPaint reads those
 * flags to decide what it draws on top of the base painting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Melmeto.Common.UI.Resources;
using Melmeto.Common.Imaging;

namespace Melmeto.Common.UI.Toolbar {

	/// <summary>
	/// Provides button control that loads <see cref="ColorPickerDropDown"/> for users to select colors
	/// </summary>
	[DefaultProperty("Color"), DefaultEvent("SelectedColorChanged"), Description("ToolStripItem that allows selecting a color from a color picker control."), ToolboxBitmap(typeof(ToolStripColorPicker), "Toolbar.ToolStripColorPicker"), ToolboxItem(false)]
	public class ToolStripColorPicker : ToolStripSplitButton {
		/// <summary>
		/// Occurs when the value of the <see cref="Color"/> property changes.
		/// </summary>
		[Category("Behavior"), Description("Occurs when the value of the Color property changes.")]
		public event SelectedColorChangedEvent SelectedColorChanged;

		/// <summary>
		/// Occurs when the button portion of the color is clicked.
		/// </summary>
		[Category("Behavior"), Description("Occurs when the button portion of the color is clicked.")]
		public event EventHandler ButtonPortionClicked;

		/// <summary>
		/// Starts as Black, matching the DefaultValue on SelectedColor; the drop-down keeps its own
		/// copy, which SetSelectedColor overwrites on every assignment.
		/// </summary>
		Color m_SelectedColor = Color.Black;

		/// <summary>
		/// Display to position the image, text and caption on the control.
		/// </summary>
		public enum PickerDisplayType {
			/// <summary>
			/// Displays the image on the button without the color underline.
			/// </summary>
			NormalImage,

			/// <summary>
			/// Displays the image and text on the button without the color underline.
			/// </summary>
			NormalImageAndText,

			/// <summary>
			/// Displays an underline in the selected color on the button. No text is painted next to the underline.
			/// </summary>
			UnderLineAndImage,

			/// <summary>
			/// Displays an underline in the selected color with the text painted beside it.
			/// </summary>
			UnderLineAndText,

			/// <summary>
			/// Displays an underline in the selected color with the text painted beside it.
			/// </summary>
			UnderLineTextAndImage,

			/// <summary>
			/// Displays only an underline in selected color.
			/// </summary>
			UnderLineOnly,

			/// <summary>
			/// Display neither image, text nor underline on the button.
			/// </summary>
			None,

			/// <summary>
			/// Displays only the text on the button. Color that is being displayed is not underlined.
			/// </summary>
			Text
		}

		/// <summary>
		/// Read through UpdateDisplayStyle, which derives DisplayStyle and both paint flags from
		/// it, so it should change only through the ButtonDisplayStyle setter.
		/// </summary>
		PickerDisplayType _buttonDisplayStyle = PickerDisplayType.UnderLineAndImage;

		/// <summary>
		/// Specifies whether to display the image, text and underline on the button.
		/// </summary>
		[Category("Appearance"), Description("Specifies whether to display the image, text and underline on the button."), DefaultValue(typeof(PickerDisplayType), "PickerDisplayType.UnderLineAndImage")]
		public PickerDisplayType ButtonDisplayStyle {
			get { return _buttonDisplayStyle; }
			set {
				// Every assignment, even of the same value, reapplies the mapping and repaints.
				_buttonDisplayStyle = value;
				UpdateDisplayStyle();
			}
		}

		/// <summary>
		/// Gets or sets the color assigned to the color picker control.
		/// </summary>
		[Category("Data"), DefaultValue(typeof(Color), "Color.Black"), Description("Gets or sets the color assigned to the color picker control.")]
		public Color SelectedColor {
			get { return m_SelectedColor; }
			// The setter never compares with the current value, so assigning the same color again
			// still repaints and raises SelectedColorChanged. The event carries the stored color,
			// read back after SetSelectedColor has run.
			set {
				SetSelectedColor(value);
				Refresh();
				OnSelectedColorChanged(this, new ColorChangedEventArgs(SelectedColor));
			}
		}

		bool m_AddColorNameToToolTip = true;
		/// <summary>
		/// Value indicating whether to render the color name to the tool tip text.
		/// </summary>
		[DefaultValue(true), Category("Behavior"), Description("Value indicating whether to render the color name to the tool tip text.")]
		public bool AddColorNameToToolTip {
			get { return m_AddColorNameToToolTip; }
			set { m_AddColorNameToToolTip = value; }
		}

		/// <summary>
		/// Gets or sets color that is to appear on the Automatic menu item.
		/// </summary>
		/// <value>The color that is used to render the Automatic menu item.</value>
		[DefaultValue(typeof(Color), "Color.Black"), Category("Appearance"), Description("Gets or sets color that is to appear on the Automatic menu item.")]
		public Color AutomaticColor {
			get { return dropDown.AutomaticColor; }
			set { dropDown.AutomaticColor = value; }
		}

		/// <summary>
		/// Gets name of the color selected in the color picker control.
		/// </summary>
		/// <value>Name of the color.</value>
		[Category("Data"), Description("Gets name of the color selected in the color picker control.")]
		public string ColorName {
			// Computed on each read from the current color, and it is the text that
			// SetSelectedColor writes to the tooltip.
			get { return ColorModel.GetNearestColorName(SelectedColor, ColorModel.ColorNameGuides.All); }
		}

		/// <summary>
		/// Both rectangles are in item coordinates; PaintUnderLine rebuilds the underline rectangle
		/// from the item size on every paint, so this starting value is replaced before it is
		/// drawn.
		/// </summary>
		Rectangle _colorRectangle = new Rectangle(2, 17, 14, 4);  // for displaying a color underneath the image
		Rectangle _pictureRectangle = new Rectangle(2, 2, 16, 16); // for displaying an image

		/// <summary>
		/// Paint flags set by UpdateDisplayStyle. OnPaint draws text only inside the underline
		/// branch, so m_ShowUnderLineText has no effect while m_ShowColorUnderLine is false.
		/// </summary>
		bool m_ShowColorUnderLine = true;
		bool m_ShowUnderLineText;
		IContainer components;

		public ToolStripColorPicker() : base() {
			InitControl();
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		ColorPickerDropDown dropDown;

		/// <summary>
		/// Runs once from the constructor; the drop-down must exist before AutomaticColor or the
		/// SelectedColor setter are used, since both reach into it.
		/// </summary>
		void InitControl() {
			dropDown = new ColorPickerDropDown();
			dropDown.SelectedColorChanged += dropDown_SelectedColorChanged;
			DropDown = dropDown;
			Image = IconLibrary.ToSmallBitmap(Resources.Icons.ColorsPalette);
		}

		/// <summary>
		/// Set only while dropDown_SelectedColorChanged is writing the drop-down's color back into
		/// SelectedColor.
		/// </summary>
		bool isUpdating;

		/// <summary>
		/// SetSelectedColor assigns dropDown.SelectedColor, so a change event raised by the
		/// drop-down during that write would come back here. The flag makes such a nested call
		/// return at once, and the finally block clears it even if a handler throws.
		/// </summary>
		void dropDown_SelectedColorChanged(object sender, EventArgs e) {
			if (isUpdating) {
				return;
			}
			try {
				isUpdating = true;
				SelectedColor = dropDown.SelectedColor;
			}
			finally {
				isUpdating = false;
			}
		}

		/// <summary>
		/// m_SelectedColor is stored first because ColorName reads SelectedColor, which returns
		/// this field, so the tooltip is built from the new color.
		/// </summary>
		void SetSelectedColor(Color color) {
			m_SelectedColor = color;
			dropDown.SelectedColor = color;
			if (m_AddColorNameToToolTip) {
				ToolTipText = ColorName;
			}
		}

		protected virtual void OnSelectedColorChanged(object sender, ColorChangedEventArgs e) {
			var handler = SelectedColorChanged;
			if (handler != null) {
				handler(sender, e);
			}
		}

		protected void Refresh() {
			Invalidate();
		}

		/// <summary>
		/// The underline modes other than UnderLineAndImage set DisplayStyle to None, so the base paint renders neither image
		/// nor text and this item's own paint methods draw the rest. UnderLineAndImage lets the base paint draw the image. The modes without an underline
		/// leave image and text to the base renderer. A value matching no case only repaints.
		/// </summary>
		void UpdateDisplayStyle() {
			switch (_buttonDisplayStyle) {
				case PickerDisplayType.NormalImage:
					DisplayStyle = ToolStripItemDisplayStyle.Image;
					m_ShowColorUnderLine = false;
					m_ShowUnderLineText = false;
					break;
				case PickerDisplayType.NormalImageAndText:
					DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
					m_ShowColorUnderLine = false;
					m_ShowUnderLineText = false;
					break;
				case PickerDisplayType.UnderLineAndImage:
					DisplayStyle = ToolStripItemDisplayStyle.Image;
					m_ShowColorUnderLine = true;
					m_ShowUnderLineText = false;
					break;
				case PickerDisplayType.UnderLineAndText:
					DisplayStyle = ToolStripItemDisplayStyle.None;
					m_ShowColorUnderLine = true;
					m_ShowUnderLineText = true;
					break;
				case PickerDisplayType.UnderLineTextAndImage:
					DisplayStyle = ToolStripItemDisplayStyle.None;
					m_ShowColorUnderLine = true;
					m_ShowUnderLineText = true;
					break;
				case PickerDisplayType.UnderLineOnly:
					DisplayStyle = ToolStripItemDisplayStyle.None;
					m_ShowColorUnderLine = true;
					m_ShowUnderLineText = false;
					break;
				case PickerDisplayType.None:
					DisplayStyle = ToolStripItemDisplayStyle.None;
					m_ShowColorUnderLine = false;
					m_ShowUnderLineText = false;
					break;
				case PickerDisplayType.Text:
					DisplayStyle = ToolStripItemDisplayStyle.Text;
					m_ShowColorUnderLine = false;
					m_ShowUnderLineText = false;
					break;
			}
			Refresh();
		}

		/// <summary>
		/// Raises the <see cref="ToolStripItem.Click"/> event when the split button portion of the split button is clicked.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> containing event data.</param>
		protected override void OnButtonClick(EventArgs e) {
			// The base handler runs first, so ButtonClick subscribers are notified before
			// ButtonPortionClicked.
			base.OnButtonClick(e);
			OnButtonPortionClicked(e);
		}

		/// <summary>
		/// Raises the <see cref="ButtonPortionClicked"/> event.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> containing event data.</param>
		public void OnButtonPortionClicked(EventArgs e) {
			if (ButtonPortionClicked != null) {
				ButtonPortionClicked(this, e);
			}
		}

		/// <summary>
		/// The bar sits 7 pixels above the bottom edge, is 4 pixels high and is 16 pixels narrower
		/// than the item; for a 32 by 22 item it is the rectangle (2, 15, 16, 4). A disabled item
		/// draws it gray instead of in the selected color.
		/// </summary>
		void PaintUnderLine(Graphics g) {
			Color color = SelectedColor;
			if (!Enabled) {
				color = Color.Gray;
			}
			using (var b = new SolidBrush(color)) {
				_colorRectangle = new Rectangle(2, Height - 7, Width - 16, 4);
				g.FillRectangle(b, _colorRectangle);
			}
		}

		/// <summary>
		/// Each read builds a new ImageAttributes whose matrix sets every output channel to the
		/// mean of the input red, green and blue. For a pixel of 90, 30, 0, each channel becomes
		/// 40. Alpha keeps its identity row and column, so transparency is unchanged.
		/// </summary>
		static ImageAttributes GrayScaleAttributes {
			get {
				var attributes = new ImageAttributes();
				var value = new ColorMatrix();
				value.Matrix00 = 1F / 3F;
				value.Matrix01 = 1F / 3F;
				value.Matrix02 = 1F / 3F;
				value.Matrix10 = 1F / 3F;
				value.Matrix11 = 1F / 3F;
				value.Matrix12 = 1F / 3F;
				value.Matrix20 = 1F / 3F;
				value.Matrix21 = 1F / 3F;
				value.Matrix22 = 1F / 3F;
				attributes.SetColorMatrix(value, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
				return attributes;
			}
		}

		/// <summary>
		/// The caption box starts 2 pixels right of the image width and 2 pixels down, spanning the
		/// rest of the item. A 16 by 16 image puts it at x 18. With no image it starts at x 2. A
		/// disabled item draws the text gray.
		/// </summary>
		void PaintUnderLineText(Graphics g) {
			Color color = ForeColor;
			Size size = (Image == null) ? Size.Empty : Image.Size;
			if (!Enabled) {
				color = Color.Gray;
			}
			using (var b = new SolidBrush(color)) {
				int left = size.Width + 2;
				int top = 2;
				var r = new Rectangle(left, top, Width - left, Height - top);
				g.DrawString(Text, Font, b, r);
			}
		}

		/// <summary>
		/// base.OnPaint runs first in both branches, so the underline and caption are drawn over
		/// whatever the base renderer painted.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			if (m_ShowColorUnderLine) {
				base.OnPaint(e);
				PaintUnderLine(e.Graphics);
				if (m_ShowUnderLineText) {
					PaintUnderLineText(e.Graphics);
				}
			}
			else {
				base.OnPaint(e);
			}
		}
	}
}
