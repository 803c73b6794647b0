/*
 * Builds the drop-down shown under the color button. It holds an Automatic item, hosted pickers
 * for theme, standard and recent colors under header bands, and a More Colors item that opens a
 * color dialog. Every kind of pick goes into SelectedColor, whose setter records the value, marks
 * the matching section through UpdateSelectedColor and then raises SelectedColorChanged. A color
 * that matches no section is added to the recent row, which stays hidden until its first entry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.Imaging;
using Melmeto.Common.UI.Resources;

namespace Melmeto.Common.UI.Toolbar {
	[ToolboxItem(false)]
	class ColorPickerDropDown : ToolStripDropDown {

		#region Fields

		/// <summary>
		/// Height given to the Automatic and More Colors items, which turn AutoSize off so this
		/// height is kept.
		/// </summary>
		const int BarWidth = 24;

		Color m_SelectedColor = Color.Empty;
		bool isUpdating;
		ToolStripColorMenuItem menuAutomatic;
		ToolStripHeaderSeparator itemThemeColors;
		ColorPicker pickerOfficeColors;
		ToolStripControlHost pickerOfficeColorsHost;
		ToolStripHeaderSeparator itemStandardColors;
		RowColorPicker pickerStandard;
		ToolStripControlHost pickerStandardHost;
		ToolStripHeaderSeparator itemRecentColors;
		RowColorPicker pickerRecentColors;
		ToolStripControlHost pickerRecentColorsHost;
		ToolStripHeaderSeparator itemMenuColors;
		ToolStripColorMenuItem menuMoreColors;
		ColorPickerForm m_PickerForm;
		#endregion

		#region Properties
		/// <summary>
		/// The dialog is created on first use and then reused for every More Colors click.
		/// </summary>
		ColorPickerForm PickerForm {
			get {
				if (m_PickerForm == null) {
					m_PickerForm = new ColorPickerForm();
				}
				return m_PickerForm;
			}
		}
		#endregion

		#region Events
		// Raised when the selected color changes
		public event EventHandler SelectedColorChanged;
		protected virtual void OnSelectedColorChanged(EventArgs eventArgs) {
			if (SelectedColorChanged != null) {
				SelectedColorChanged(this, eventArgs);
			}
		}
		#endregion

		#region Public Properties
		public Color SelectedColor {
			get { return m_SelectedColor; }
			// Returns early for an unchanged value and for any nested assignment made while
			// UpdateSelectedColor runs. The event fires only after the flag is cleared, so
			// listeners can set the color again without being ignored.
			set {
				if (m_SelectedColor == value)
					return;

				if (isUpdating)	//Don't update if we are in the middle of updating
					return;

				isUpdating = true;
				m_SelectedColor = value;
				try {
					UpdateSelectedColor(value);
				}
				finally {
					isUpdating = false;
				}

				OnSelectedColorChanged(EventArgs.Empty);
			}
		}

		public Color AutomaticColor {
			get { return menuAutomatic.SelectedColor; }
			// UpdateSelectedColor compares each new selection against this swatch to decide
			// whether to mark the Automatic item.
			set {
				menuAutomatic.SelectedColor = value;
				Refresh();
			}
		}
		#endregion

		#region Constructor
		public ColorPickerDropDown() {
		   	m_PickerForm = null;

			// Automatic
			menuAutomatic = new ToolStripColorMenuItem();
			menuAutomatic.Text = Strings.ColorPickerAutomaticItemLabel;
			menuAutomatic.SelectedColor = Color.Black;
			menuAutomatic.ColorSelected = true;
			menuAutomatic.AutoSize = false;
			menuAutomatic.TextAlign = ContentAlignment.MiddleLeft;
			menuAutomatic.DrawSideBar = true;
			menuAutomatic.Size = new Size(menuAutomatic.Width, BarWidth);
			menuAutomatic.Click += menuAutomatic_Click;

			// Theme Colors
			itemThemeColors = new ToolStripHeaderSeparator();
			itemThemeColors.Text = Strings.ColorPickerThemeColorsLabel;

			pickerOfficeColors = new ColorPicker();
			pickerOfficeColors.BackColor = Color.Transparent;
			pickerOfficeColors.SelectedColorChanged += SelectedColorChanged_EventHandler;

			// The hosts let the picker controls sit in the item list; SetWidth sizes them later.
			pickerOfficeColorsHost = new ToolStripControlHost(pickerOfficeColors);

			// Standard Colors
			itemStandardColors = new ToolStripHeaderSeparator();
			itemStandardColors.Text = Strings.ColorPickerStandardColorsLabel;

			pickerStandard = new RowColorPicker();
			pickerStandard.BackColor = Color.Transparent;
			pickerStandard.SelectedColorChanged += SelectedColorChanged_EventHandler;

			pickerStandardHost = new ToolStripControlHost(pickerStandard);

			// Recent colors
			itemRecentColors = new ToolStripHeaderSeparator();
			itemRecentColors.Text = Strings.ColorPickerRecentColorsLabel;
			itemRecentColors.Visible = false;

			pickerRecentColors = new RowColorPicker();
			pickerRecentColors.BackColor = Color.Transparent;
			pickerRecentColors.UseDefaultColors = false;
			pickerRecentColors.Colors.Clear();
			pickerRecentColors.SelectedColorChanged += SelectedColorChanged_EventHandler;

			pickerRecentColorsHost = new ToolStripControlHost(pickerRecentColors);
			pickerRecentColorsHost.Visible = false;

			// Menu Colors
			itemMenuColors = new ToolStripHeaderSeparator();
			// With AutoSize already off in ToolStripHeaderSeparator, a height of 1 and no text
			// turn this band into a thin divider above More Colors.
			itemMenuColors.Height = 1;
			itemMenuColors.Text = string.Empty;
			itemMenuColors.Margin = new Padding(0, 1, 0, 1);

			// More Colors
			menuMoreColors = new ToolStripColorMenuItem();
			menuMoreColors.Text = Strings.ColorPickerMoreColorsItemLabel;
			menuMoreColors.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Colors);
			menuMoreColors.SelectedColor = Color.Empty;
			menuMoreColors.DrawSideBar = true;
			menuMoreColors.AutoSize = false;
			menuMoreColors.Size = new Size(menuMoreColors.Width, BarWidth);
			menuMoreColors.Click += menuMoreColors_Click;

			Items.Add(menuAutomatic);
			Items.Add(itemThemeColors);
			Items.Add(pickerOfficeColorsHost);
			Items.Add(itemStandardColors);
			Items.Add(pickerStandardHost);
			Items.Add(itemRecentColors);
			Items.Add(pickerRecentColorsHost);
			Items.Add(itemMenuColors);
			Items.Add(menuMoreColors);

			SetWidth(170);
		}

		#endregion

		/// <summary>
		/// Shared by all three hosted pickers: any pick becomes the selection and closes the
		/// drop-down.
		/// </summary>
		void SelectedColorChanged_EventHandler(object sender, ColorChangedEventArgs e) {
			SelectedColor = e.SelectedColor;
			Close(ToolStripDropDownCloseReason.ItemClicked);
		}

		void menuAutomatic_Click(object sender, EventArgs e) {
			SelectedColor = menuAutomatic.SelectedColor;
			Close(ToolStripDropDownCloseReason.ItemClicked);
		}

		/// <summary>
		/// An Empty result from the dialog leaves the color unchanged and the drop-down open.
		/// Otherwise AddRecentColor stores the color in the recent row before selecting it, so
		/// UpdateSelectedColor then finds it there and marks it as recent.
		/// </summary>
		void menuMoreColors_Click(object sender, EventArgs e) {
			Color color = PickerForm.SelectNewColor(SelectedColor);
			if (color != Color.Empty) {
				AddRecentColor(color, ColorModel.GetNearestColorName(color, ColorModel.ColorNameGuides.All));
				Close(ToolStripDropDownCloseReason.ItemClicked);
			}
		}

		/// <summary>
		/// All markers are cleared first, so at most one section shows the selection. Sections are
		/// tried in a fixed order: recent, Automatic, theme, then standard. The first match wins,
		/// so if the Automatic color is also in the theme palette, only the Automatic item is
		/// marked. A color found nowhere is added to the recent row.
		/// </summary>
		void UpdateSelectedColor(Color color) {
			pickerOfficeColors.SelectedColor = null;
			pickerStandard.SelectedColor = null;
			pickerRecentColors.SelectedColor = null;
			menuAutomatic.ColorSelected = false;

			// Custom/Recent Color
			if (pickerRecentColors.Colors.ContainsKey(color)) {
				pickerRecentColors.SelectedColor = color;
			}
			else {
				// Automatic Color
				if (menuAutomatic.SelectedColor == color) {
					menuAutomatic.ColorSelected = true;
				}
				else {
					// Office Color
					if (pickerOfficeColors.ColorShades.ContainsKey(color)) {
						pickerOfficeColors.SelectedColor = color;
					}
					else {
						// Standard Color
						if (pickerStandard.Colors.ContainsKey(color)) {
							pickerStandard.SelectedColor = color;
						}
						else {
							// Custom Color
							AddRecentColor(color, ColorModel.GetNearestColorName(color, ColorModel.ColorNameGuides.All));
						}
					}
				}
			}
		}

		/// <summary>
		/// The header and the recent picker control are switched on the first time a color is
		/// added, and a color already in the row is not inserted again. When called from
		/// UpdateSelectedColor, the closing assignment returns early because the field already
		/// holds that color.
		/// </summary>
		void AddRecentColor(Color color, string colorName) {
			if (!itemRecentColors.Visible) {
				itemRecentColors.Visible = pickerRecentColors.Visible = pickerRecentColorsHost.Visible = true;
			}
			if (!pickerRecentColors.Colors.ContainsKey(color)) {
				pickerRecentColors.Colors.InsertFixed(color, colorName, 10);
			}
			SelectedColor = color;
		}

		/// <summary>
		/// The drop-down width adds its own left and right padding to the given value, while each
		/// item gets the value itself. With padding of 2 on each side, SetWidth(170) makes the
		/// drop-down 174 wide and every item 170.
		/// </summary>
		void SetWidth(int Width) {
			this.Width = Width + Padding.Left + Padding.Right;
			menuAutomatic.Width = Width;
			itemThemeColors.Width = Width;
			pickerOfficeColorsHost.Width = Width;
			itemStandardColors.Width = Width;
			pickerStandardHost.Width = Width;
			itemRecentColors.Width = Width;
			pickerRecentColorsHost.Width = Width;
			itemMenuColors.Width = Width;
			menuMoreColors.Width = Width;
		}
	}
}
