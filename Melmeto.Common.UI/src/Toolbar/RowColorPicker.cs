/*
 * Shows one clickable ColorItem swatch per entry of a ColorSet inside a FlowLayoutPanel, with a
 * tooltip on each, and raises SelectedColorChanged when a shown swatch is chosen. Refresh drives
 * everything: LoadColors copies the static DefaultColors into Colors when it is empty, rebuilds
 * every swatch and fills controlMapping, then UpdateSelection marks the selected swatch through
 * that mapping. The isUpdating flag is shared by the constructor, LoadColors and UpdateSelection
 * to stop re-entrant rebuilds and selection changes. GetPreferredSize estimates the height the
 * swatch rows need.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Common.Imaging;
using Melmeto.Common.UI.Resources;
using System.Linq;

namespace Melmeto.Common.UI.Toolbar
{
	/// <summary>
	/// Represents a control that allow's users to select from a list of colored items and returns the selected color
	/// </summary>
	[ToolboxItem(false)]
	internal class RowColorPicker : UserControl
	{
		/// <summary>
		/// Holds one tooltip per swatch; LoadColors sets its text to the colour's model name when
		/// DisplayColorName is true, otherwise to the name stored in Colors.
		/// </summary>
		private ToolTip colorHint;
		private System.ComponentModel.IContainer components;
		private FlowLayoutPanel layoutPanel;
		#region [Public Properties]

		/// <summary>
		/// Set the size of each separate picker.
		/// </summary>
		public Size PickerSize
		{
			get { return m_PickerSize; }
			set { m_PickerSize = value; }
		}
		/// <summary>
		/// Set in the constructor to a square of the control height (13 by 13 after
		/// InitializeComponent); changing it has no effect on existing swatches until the next
		/// Refresh.
		/// </summary>
		private Size m_PickerSize;

		/// <summary>
		/// Sets whether the color name of the color should be displayed next to them
		/// </summary>
		public bool DisplayColorName
		{
			get { return m_DisplayColorName; }
			set { m_DisplayColorName = value; }
		}
		/// <summary>
		/// Setting this does not rebuild the swatches; it is read only by LoadColors.
		/// </summary>
		private bool m_DisplayColorName;


		/// <summary>
		/// Gets a list of Melmeto styled color to use as default
		/// </summary>
		public static readonly ColorSet DefaultColors;

		/// <summary>
		/// Fills the ten default colours in a fixed order, which LoadColors keeps when it copies
		/// them into an empty Colors.
		/// </summary>
		static RowColorPicker()
		{
			DefaultColors = new ColorSet();
			DefaultColors.Add(ColorPickerStandardColors.DarkRed, Strings.ColorDarkRed);
			DefaultColors.Add(ColorPickerStandardColors.Red, Strings.ColorRed);
			DefaultColors.Add(ColorPickerStandardColors.Orange, Strings.ColorOrange);
			DefaultColors.Add(ColorPickerStandardColors.Yellow, Strings.ColorYellow);
			DefaultColors.Add(ColorPickerStandardColors.LightGreen, Strings.ColorLightGreen);
			DefaultColors.Add(ColorPickerStandardColors.Green, Strings.ColorGreen);
			DefaultColors.Add(ColorPickerStandardColors.LightBlue, Strings.ColorLightBlue);
			DefaultColors.Add(ColorPickerStandardColors.Blue, Strings.ColorBlue);
			DefaultColors.Add(ColorPickerStandardColors.DarkBlue, Strings.ColorDarkBlue);
			DefaultColors.Add(ColorPickerStandardColors.Purple, Strings.ColorPurple);
		}

		/// <summary>
		/// Gets or sets the colors available to the control
		/// </summary>
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ColorSet Colors
		{
			get
			{
				return m_Colors;
			}
			// The handler is detached from the old set so its later edits no longer rebuild this
			// control; value must not be null, because it is subscribed to directly.
			set
			{
				if (m_Colors != null)
				{
					m_Colors.Modified -= Colors_Modified;
				}

				m_Colors = value;
				m_Colors.Modified += Colors_Modified;
				Refresh();
			}
		}
		private ColorSet m_Colors;

		/// <summary>
		/// Skips the rebuild while isUpdating is set, so changes made during the constructor or
		/// while LoadColors fills defaults do not re-enter Refresh.
		/// </summary>
		private void Colors_Modified(object sender, EventArgs e)
		{
			if (!isUpdating) { Refresh(); }
		}

		/// <summary>
		/// Gets or sets the setting for the border
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)]
		public AnchorStyles Borders
		{
			get
			{
				return m_Borders;
			}
			set
			{
				m_Borders = value;
				Refresh();
			}
		}
		private AnchorStyles m_Borders;

		/// <summary>
		/// Gets or sets the selected color.
		/// </summary>
		public Color? SelectedColor
		{
			get
			{
				return m_SelectedColor;
			}
			// UpdateSelection runs before m_SelectedColor is assigned so it can still clear the
			// old swatch; the event fires only when the new colour has a shown swatch, so null or
			// an unknown colour is stored silently.
			set
			{
				bool shown = UpdateSelection(value);
				m_SelectedColor = value;
				if (shown)
				{
					OnSelectedColorChanged(this, new ColorChangedEventArgs(value.Value));
				}

				this.Invalidate();
			}
		}
		private Color? m_SelectedColor;

		/// <summary>
		/// Use pre-configured color set
		/// </summary>
		[DefaultValue(true)]
		public bool UseDefaultColors
		{
			get
			{
				return m_UseDefaultColors;
			}
			// Turning this off does not remove defaults already copied into Colors; turning it on
			// only fills them in when Colors is empty.
			set
			{
				m_UseDefaultColors = value;
				Refresh();
			}
		}
		private bool m_UseDefaultColors;

		/// <summary>
		/// Gets or sets whether the color list scrolls
		/// </summary>
		public override bool AutoScroll
		{
			// Delegated to the inner panel, which holds the swatches and does the scrolling.
			get
			{
				return layoutPanel.AutoScroll;
			}
			set
			{
				layoutPanel.AutoScroll = value;
			}
		}
		#endregion
		#region [Public Event]
		/// <summary>
		/// Occurs when the selected color changed.
		/// </summary>
		public event SelectedColorChangedEvent SelectedColorChanged;

		#endregion
		#region [Protected Methods]
		/// <summary>
		/// Raises the <see cref="E:SelectedColorChanged"/> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="Melmeto.Common.Imaging.ColorChangedEventArgs"/>instance containing the event data.</param>
		protected virtual void OnSelectedColorChanged(object sender, ColorChangedEventArgs e)
		{
			if (SelectedColorChanged != null)
			{
				SelectedColorChanged(sender, e);
			}
		}

		#endregion
		#region [Base Class Overrides]
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region [Public Methods]
		/// <summary>
		/// Returns the preferred size of the control
		/// </summary>
		/// <returns>the height needed to fit the number of colors in the control</returns>
		public Size GetPreferredSize()
		{

			// Without swatches or with a zero width there are no rows to measure, so the base
			// PreferredSize is returned.
			if (layoutPanel != null && layoutPanel.Controls.Count > 0 && this.Width != 0)
			{
				int totalWidth = 0;
				int maxWidth = 0;
				int y = -1;
				bool second = false;

				// The swatch widths accumulated before the first swatch on a new row give
				// maxWidth, the width of the first row.
				foreach (Control c in layoutPanel.Controls)
				{
					if (y == -1)
					{
						y = c.Location.Y;
					}

					if (!second)
					{
						if (y != c.Location.Y)
						{
							second = true;
							maxWidth = totalWidth;
						}
					}
					// Each swatch contributes its width, its side margins and the panel's side
					// padding.
					totalWidth += c.Width + c.Margin.Left + c.Margin.Right + layoutPanel.Padding.Left + layoutPanel.Padding.Right;
				}
				// All swatches sit on one row, so the control width is used as the row width.
				if (maxWidth == 0)
				{
					maxWidth = this.Width;
				}

				// Example: ten swatches of 13 px with 3 px side margins and no padding total 190;
				// if eight fit the first row, maxWidth is 152 and rows is ceil(190 / 152) = 2.
				int rows = (int)Math.Ceiling((double)totalWidth / (double)maxWidth);

				// Height is the control's vertical margin plus, per row, the panel's vertical
				// padding, the swatch's vertical margin and the picker height; with the example
				// above and no padding or vertical margins it is 26.
				return new Size(this.Width, this.Margin.Top + this.Margin.Bottom + (rows) * (layoutPanel.Padding.Top + layoutPanel.Padding.Bottom + layoutPanel.Controls[0].Margin.Top + layoutPanel.Controls[0].Margin.Bottom + this.PickerSize.Height));
			}
			else
			{
				return this.PreferredSize;
			}

		}

		#endregion
		#region [Designer Code]
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.colorHint = new System.Windows.Forms.ToolTip(this.components);
			this.layoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.SuspendLayout();
			// 
			// colorHint
			// 
			this.colorHint.AutoPopDelay = 5000;
			this.colorHint.InitialDelay = 500;
			this.colorHint.ReshowDelay = 1000;
			// 
			// layoutPanel
			// 
			this.layoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.layoutPanel.Location = new System.Drawing.Point(0, 0);
			this.layoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.layoutPanel.Name = "layoutPanel";
			this.layoutPanel.Size = new System.Drawing.Size(170, 13);
			this.layoutPanel.TabIndex = 0;
			// 
			// RowColorPicker
			// 
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.layoutPanel);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "RowColorPicker";
			this.Size = new System.Drawing.Size(170, 13);

			this.ResumeLayout(false);
		}

		#endregion
		#region [Constructor]
		/// <summary>
		/// isUpdating stays true while properties are set because their Refresh calls run before
		/// InitializeComponent creates layoutPanel; the flag makes LoadColors and UpdateSelection
		/// return early.
		/// </summary>
		public RowColorPicker()
		{
			isUpdating = true;
			Colors = new ColorSet();
			// Assigned through the field so no Refresh runs here.
			m_UseDefaultColors = true;
			DisplayColorName = false;
			SelectedColor = null;
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			Borders = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			isUpdating = false;
			InitializeComponent();

			// Runs after InitializeComponent so the square uses the designer height.
			this.PickerSize = new Size(this.Size.Height, this.Size.Height);
		}
		#endregion
		#region [protected Overrides]
		/// <summary>
		/// Called when [load].
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The first real swatch build happens here, since earlier refreshes were suppressed.
			Refresh();
		}

		#endregion
		#region [Private Functions]
		/// <summary>
		/// Every call discards and recreates all swatches and their click handlers, not only a
		/// repaint.
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();
			LoadColors();
			this.Invalidate();
		}

		private void LoadColors()
		{
			if (isUpdating)
			{
				return;
			}

			// A fresh mapping is built each time because the swatches it points to are recreated
			// below.
			controlMapping = new Dictionary<Color, ColorItem>();

			// Defaults are written into Colors itself, so after the first fill the set is no
			// longer empty and later refreshes keep those entries.
			if (Colors.Count <= 0 && this.UseDefaultColors)
			{
				isUpdating = true;
				foreach (var color in RowColorPicker.DefaultColors.Keys)
				{
					Colors.Add(color, RowColorPicker.DefaultColors[color]);

				}
				isUpdating = false;
			}

			layoutPanel.SuspendLayout();
			var oldControls = layoutPanel.Controls.Cast<Control>().ToList();
			layoutPanel.Controls.Clear();
			foreach (Control old in oldControls)
			{
				colorHint.SetToolTip(old, null);
				old.Dispose();
			}
			foreach (Color c in Colors.Keys)
			{
				var colorControl = new ColorItem();
				colorControl.Color = c;
				colorControl.Borders = Borders;
				colorControl.Size = PickerSize;
				colorControl.ColorIconSize = new Size(PickerSize.Height, PickerSize.Height);
				colorControl.DisplayColorName = DisplayColorName;
				colorControl.Text = Colors[c];

				controlMapping.Add(c, colorControl);

				if (this.DisplayColorName)
				{
					colorHint.SetToolTip(colorControl, ColorModel.GetColorName(c));
				}
				else
				{
					colorHint.SetToolTip(colorControl, Colors[c]);
				}
				// A click goes through the SelectedColor setter, which marks the swatch and raises
				// SelectedColorChanged.
				colorControl.Click += (sender, e) => {
					ColorItem temp = sender as ColorItem;
					if (temp != null)
					{
						this.SelectedColor = temp.Color;
					}
				};
				layoutPanel.Controls.Add(colorControl);
			}
			// Reapplies the current selection to the new swatches; the result is ignored, so a
			// rebuild never raises SelectedColorChanged.
			UpdateSelection(SelectedColor);
			layoutPanel.ResumeLayout();
		}
		#endregion [Private Function]
		#region

		/// <summary>
		/// Updates the selected color. Return true if the new selected color is one of the shown colors
		/// </summary>
		/// <param name="newSelection">The new selection.</param>
		/// <returns></returns>
		private bool UpdateSelection(Color? newSelection)
		{
			// Returns false while another update is running, so no swatch changes and no event is
			// raised then.
			if (isUpdating)
			{
				return false;
			}
			isUpdating = true;
			bool notification = false;

			if (controlMapping != null)
			{
				// SelectedColor still holds the previous value here because the setter assigns it
				// only after this method returns.
				if (this.SelectedColor != null)
				{
					if (this.SelectedColor != null)
					{
						if (controlMapping.ContainsKey(this.SelectedColor.Value))
						{
							controlMapping[this.SelectedColor.Value].Selected = false;
						}
					}
				}

				// Only a colour that has a swatch in controlMapping counts as a shown selection
				// and returns true.
				if (newSelection != null && newSelection != null)
				{
					if (controlMapping.ContainsKey(newSelection.Value))
					{
						controlMapping[newSelection.Value].Selected = true;
						notification = true;
					}
				}
			}
			isUpdating = false;
			return notification;
		}
		/// <summary>
		/// Shared guard against re-entry between the constructor, LoadColors, Colors_Modified and
		/// UpdateSelection.
		/// </summary>
		bool isUpdating;
		/// <summary>
		/// Null until the first LoadColors runs, in which case UpdateSelection changes nothing and
		/// returns false.
		/// </summary>
		private Dictionary<Color, ColorItem> controlMapping;
		#endregion
	}
}
