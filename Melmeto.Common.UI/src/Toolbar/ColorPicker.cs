/*
 * Lays out a grid of colour squares: one row of base colours above five rows of their shades, each
 * row a RowColorPicker stacked in a top-down flow panel. LoadColors rebuilds every row from
 * ColorShades, first filling ColorShades from the static defaults when it is empty and defaults
 * are on. Selection flows one way. A row reports a pick; the SelectedColor setter then clears all
 * rows, selects the first row holding the colour and raises SelectedColorChanged. The isUpdating
 * flag stops these steps from re-entering one another during construction, default loading and
 * selection updates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Melmeto.Common.Imaging;
using Melmeto.Common.UI.Resources;

namespace Melmeto.Common.UI.Toolbar
{
    /// <summary>
    /// Represents an Office 2007 color picker panel.
    /// </summary>
    [ToolboxItem(false)]
    class ColorPicker : Control
    {
        #region Constructors

        /// <summary>
        /// Shared by every instance; LoadColors copies its entries, each a base colour with its
        /// shades paired with a display name, into an instance's own set.
        /// </summary>
        public static ShadedColorSet DefaultColorShades = new ShadedColorSet
        {
            { new ShadedColor(ColorPickerCustomColors.White, ColorPickerCustomShades.White), Strings.ColorWhite },
            { new ShadedColor(ColorPickerCustomColors.Black, ColorPickerCustomShades.Black), Strings.ColorBlack },
            { new ShadedColor(ColorPickerCustomColors.Tan, ColorPickerCustomShades.Tan), Strings.ColorTan },
            { new ShadedColor(ColorPickerCustomColors.DarkBlue, ColorPickerCustomShades.DarkBlue), Strings.ColorDarkBlue },
            { new ShadedColor(ColorPickerCustomColors.Blue, ColorPickerCustomShades.Blue), Strings.ColorBlue },
            { new ShadedColor(ColorPickerCustomColors.Red, ColorPickerCustomShades.Red), Strings.ColorRed },
            { new ShadedColor(ColorPickerCustomColors.OliveGreen, ColorPickerCustomShades.OliveGreen), Strings.ColorOliveGreen },
            { new ShadedColor(ColorPickerCustomColors.Purple, ColorPickerCustomShades.Purple), Strings.ColorPurple },
            { new ShadedColor(ColorPickerCustomColors.Aqua, ColorPickerCustomShades.Aqua), Strings.ColorAqua },
            { new ShadedColor(ColorPickerCustomColors.Orange, ColorPickerCustomShades.Orange), Strings.ColorOrange }
        };

        #endregion

        #region Components Designer

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        /// <param name="disposing"><b>True</b> when disposing; otherwise <b>False</b>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Row order matters: LoadColors puts base colours into rowMain and the n-th shade of each
        /// colour into the n-th row after it.
        /// </summary>
        private FlowLayoutPanel layoutPanel;
        private RowColorPicker rowMain;
        private RowColorPicker row5percent;
        private RowColorPicker row15percent;
        private RowColorPicker row25percent;
        private RowColorPicker row35percent;
        private RowColorPicker row50percent;

        /// <summary>
        /// Rows stack at y 3, 21, 34, 47, 60 and 73. rowMain has a margin of 3 above and 5 below,
        /// so the shade block starts at 3 + 13 + 5 = 21. Each 13-high shade row follows directly,
        /// ending at 86 inside the 89-high panel. Only the first shade row gets a Top border and
        /// only the last a Bottom border.
        /// </summary>
        private void InitializeComponent()
        {
            this.layoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.rowMain = new RowColorPicker();
            this.row5percent = new RowColorPicker();
            this.row15percent = new RowColorPicker();
            this.row25percent = new RowColorPicker();
            this.row35percent = new RowColorPicker();
            this.row50percent = new RowColorPicker();
            this.layoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // layoutPanel
            // 
            this.layoutPanel.Controls.Add(this.rowMain);
            this.layoutPanel.Controls.Add(this.row5percent);
            this.layoutPanel.Controls.Add(this.row15percent);
            this.layoutPanel.Controls.Add(this.row25percent);
            this.layoutPanel.Controls.Add(this.row35percent);
            this.layoutPanel.Controls.Add(this.row50percent);
            this.layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.layoutPanel.Location = new System.Drawing.Point(0, 0);
            this.layoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.layoutPanel.Name = "layoutPanel";
            this.layoutPanel.Size = new System.Drawing.Size(170, 89);
            this.layoutPanel.TabIndex = 0;
            // 
            // rowMain
            // 
            this.rowMain.BackColor = System.Drawing.Color.Transparent;
            this.rowMain.Location = new System.Drawing.Point(0, 3);
            this.rowMain.Margin = new System.Windows.Forms.Padding(0, 3, 0, 5);
            this.rowMain.Name = "rowMain";
            this.rowMain.SelectedColor = null;
            this.rowMain.Size = new System.Drawing.Size(170, 13);
            this.rowMain.UseDefaultColors = false;
            this.rowMain.TabIndex = 0;
            this.rowMain.SelectedColorChanged += new Melmeto.Common.UI.Toolbar.SelectedColorChangedEvent(this.Row_SelectedColorChanged);
            // 
            // row5percent
            // 
            this.row5percent.BackColor = System.Drawing.Color.Transparent;
            this.row5percent.Borders = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.row5percent.Location = new System.Drawing.Point(0, 21);
            this.row5percent.Margin = new System.Windows.Forms.Padding(0);
            this.row5percent.Name = "row5percent";
            this.row5percent.SelectedColor = null;
            this.row5percent.Size = new System.Drawing.Size(170, 13);
            this.row5percent.TabIndex = 1;
            this.row5percent.UseDefaultColors = false;
            this.row5percent.SelectedColorChanged += new Melmeto.Common.UI.Toolbar.SelectedColorChangedEvent(this.Row_SelectedColorChanged);
            // 
            // row15percent
            // 
            this.row15percent.BackColor = System.Drawing.Color.Transparent;
            this.row15percent.Borders = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.row15percent.Location = new System.Drawing.Point(0, 34);
            this.row15percent.Margin = new System.Windows.Forms.Padding(0);
            this.row15percent.Name = "row15percent";
            this.row15percent.SelectedColor = null;
            this.row15percent.Size = new System.Drawing.Size(170, 13);
            this.row15percent.TabIndex = 2;
            this.row15percent.UseDefaultColors = false;
            this.row15percent.SelectedColorChanged += new Melmeto.Common.UI.Toolbar.SelectedColorChangedEvent(this.Row_SelectedColorChanged);
            // 
            // row25percent
            // 
            this.row25percent.BackColor = System.Drawing.Color.Transparent;
            this.row25percent.Borders = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.row25percent.Location = new System.Drawing.Point(0, 47);
            this.row25percent.Margin = new System.Windows.Forms.Padding(0);
            this.row25percent.Name = "row25percent";
            this.row25percent.SelectedColor = null;
            this.row25percent.Size = new System.Drawing.Size(170, 13);
            this.row25percent.TabIndex = 3;
            this.row25percent.UseDefaultColors = false;
            this.row25percent.SelectedColorChanged += new Melmeto.Common.UI.Toolbar.SelectedColorChangedEvent(this.Row_SelectedColorChanged);
            // 
            // row35percent
            // 
            this.row35percent.BackColor = System.Drawing.Color.Transparent;
            this.row35percent.Borders = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.row35percent.Location = new System.Drawing.Point(0, 60);
            this.row35percent.Margin = new System.Windows.Forms.Padding(0);
            this.row35percent.Name = "row35percent";
            this.row35percent.SelectedColor = null;
            this.row35percent.Size = new System.Drawing.Size(170, 13);
            this.row35percent.TabIndex = 4;
            this.row35percent.UseDefaultColors = false;
            this.row35percent.SelectedColorChanged += new Melmeto.Common.UI.Toolbar.SelectedColorChangedEvent(this.Row_SelectedColorChanged);
            // 
            // row50percent
            // 
            this.row50percent.BackColor = System.Drawing.Color.Transparent;
            this.row50percent.Borders = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.row50percent.Location = new System.Drawing.Point(0, 73);
            this.row50percent.Margin = new System.Windows.Forms.Padding(0);
            this.row50percent.Name = "row50percent";
            this.row50percent.SelectedColor = null;
            this.row50percent.Size = new System.Drawing.Size(170, 13);
            this.row50percent.TabIndex = 5;
            this.row50percent.UseDefaultColors = false;
            this.row50percent.SelectedColorChanged += new Melmeto.Common.UI.Toolbar.SelectedColorChangedEvent(this.Row_SelectedColorChanged);
            // 
            // ToolStripColorPicker
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.layoutPanel);
            this.Name = "ToolStripColorPicker";
            this.Size = new System.Drawing.Size(170, 89);
            this.layoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Properties

        /// <summary>
        /// Starts false as a field, but the constructor sets it true to match the DefaultValue
        /// attribute; it is read only when LoadColors finds an empty set.
        /// </summary>
        bool m_UseDefaultColors;
        /// <summary>
        /// Gets or sets whether or not to include the default colors and their shades.
        /// </summary>
        [DefaultValue(true)]
        public bool UseDefaultColors
        {
            get { return m_UseDefaultColors; }
            set { m_UseDefaultColors = value; }
        }

        Nullable<Color> m_SelectedColor;
        /// <summary>
        /// Gets or sets the selected color.
        /// </summary>
        public Nullable<Color> SelectedColor
        {
            get { return m_SelectedColor; }
            set
            {
                // The event fires only when some row contains the value, so value.Value cannot
                // fail there. A colour found in no row, or one set while isUpdating is true, is
                // still stored but raises nothing.
                // Stored before the event is raised, so handlers reading SelectedColor during the
                // event see the new value.
                m_SelectedColor = value;
                if (UpdateSelection(value))
                    OnSelectedColorChanged(this, new ColorChangedEventArgs(value.Value));
                
                this.Invalidate();
            }
        }

        /// <summary>
        /// Holds all the individual color picker panel items.
        /// </summary>
        private List<RowColorPicker> Pickers = new List<RowColorPicker>();

        #endregion

        /// <summary>
        /// Re-entrancy guard shared by the constructor, LoadColors, UpdateSelection and the row and
        /// Modified handlers; while it is true, loading and selection work is skipped.
        /// </summary>
        bool isUpdating;

        public ColorPicker()
        {
            // Must be true before ColorShades is assigned. Its setter calls Refresh, and
            // LoadColors would otherwise touch layoutPanel, which InitializeComponent has not yet
            // created.
            isUpdating = true;
            ColorShades = new ShadedColorSet();
            InitializeComponent();

            m_UseDefaultColors = true;

            isUpdating = false;

            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // First real load, now that the rows exist and isUpdating is false.
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();
            LoadColors();
        }

        #region Shade Colors

        private ShadedColorSet m_Colors;

        // Edits to the set rebuild the rows, except while LoadColors itself is adding the
        // defaults.
        private void ColorShades_Modified(object sender, EventArgs e)
        {
            if (!isUpdating)
                Refresh();
        }

        public ShadedColorSet ColorShades
        {
            get { return m_Colors; }
            set
            {
                if (m_Colors != null)
                    m_Colors.Modified -= ColorShades_Modified;
                m_Colors = value;
                if (m_Colors != null)
                    m_Colors.Modified += ColorShades_Modified;
                // Assigning a new set rebuilds the rows at once.
                Refresh();
            }
        }

        #endregion

        #region Events

        public event SelectedColorChangedEvent SelectedColorChanged;
        protected virtual void OnSelectedColorChanged(object sender, ColorChangedEventArgs e)
        {
            if (SelectedColorChanged != null)
                SelectedColorChanged(sender, e);
        }

        #endregion

        #region Color List Loading/Handling

        private void LoadColors()
        {
            if (isUpdating)
                return;

            layoutPanel.SuspendLayout();

            // The defaults are added into the current set itself, so a caller's empty set ends up
            // holding them.
            if ((this.ColorShades.Count <= 0) && UseDefaultColors)
            {
                // Keeps the Modified handler from calling Refresh for every default as it is
                // added.
                isUpdating = true;
                foreach (ShadedColor color in DefaultColorShades.Keys)
                    ColorShades.Add(color, DefaultColorShades[color]);
                isUpdating = false;
            }

            // Rebuilt in row order so an index into Pickers matches a shade position.
            Pickers = new List<RowColorPicker>();
            Pickers.Add(rowMain);
            Pickers.Add(row5percent);
            Pickers.Add(row15percent);
            Pickers.Add(row25percent);
            Pickers.Add(row35percent);
            Pickers.Add(row50percent);

            Pickers.ForEach(delegate(RowColorPicker item)
            {
                // Rows are emptied first so that repeated loads do not pile up entries.
                item.Colors.Clear();
            });

            foreach (ShadedColor color in ColorShades.Keys)
            {
                string name = ColorShades[color];

                this.rowMain.Colors.Add(color.Color, name); 

                // Index 1 is the first shade row, so a colour's first shade goes to row5percent
                // and its fifth to row50percent.
                int index = 1;
                foreach (ColorShade shade in color.Shades)
                {
                    // Shades past the fifth have no row and are dropped. A shade colour already
                    // present in that row is skipped, so the first base colour that lists it keeps
                    // the tooltip.
                    if ((index < Pickers.Count) && (!Pickers[index].Colors.ContainsKey(shade.Color)))
                    {
                        string format = string.Empty;

                        // Lighter and darker shades use resource formats; any other type falls
                        // back to name and percentage, so Red at 25 gives "Red, 25%".
                        switch (shade.ShadeType)
                        {
                            case ColorShade.ShadeTypes.Lighter:
                                format = Strings.LighterShadeColorToolTipFormat;
                                break;
                            case ColorShade.ShadeTypes.Darker:
                                format = Strings.DarkerShadeColorToolTipFormat;
                                break;
                            default:
                                format = "{0}, {1}%";
                                break;
                        }

                        Pickers[index].Colors.Add(shade.Color, string.Format(format, name, shade.Percentage));
                    }

                    index++;
                }
            }
            layoutPanel.ResumeLayout();

            this.Invalidate();
        }

        void Row_SelectedColorChanged(object sender, Melmeto.Common.Imaging.ColorChangedEventArgs e)
        {
            // Row changes caused by UpdateSelection itself are ignored here.
            if (isUpdating)
                return;

            if (sender is RowColorPicker)
                SelectedColor = e.SelectedColor;
        }

        private bool UpdateSelection(Nullable<Color> value)
        {
            if (isUpdating)
                return false;

            bool pickerFound = false;

            isUpdating = true;
            if (this.Pickers != null)
            {
                // Every row is cleared first so at most one row shows a selection.
                foreach (RowColorPicker picker in this.Pickers)
                    picker.SelectedColor = null;

                if (value.HasValue && (value != null))
                {
                    // Rows are searched in order with rowMain first, so a colour present in
                    // several rows is selected in the earliest one, not necessarily the row that
                    // was clicked.
                    foreach (RowColorPicker picker in this.Pickers)
                    {
                        if (picker.Colors.ContainsKey(value.Value))
                        {
                            picker.SelectedColor = value.Value;
                            pickerFound = true;
                            break;
                        }
                    }
                }
            }
            // Reset even when no row matched, so later selections and loads run again.
            isUpdating = false;
            return pickerFound;
        }

        #endregion
    }
}
