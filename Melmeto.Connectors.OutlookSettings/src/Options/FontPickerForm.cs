/*
 * Runs a dialog that edits one FontData object: font name, style, size, strikeout and underline,
 * and colour, with a live preview. Name, style and size each have a text box and a list, and the
 * two handlers for each pair mirror one another under the shared isUpdating flag. After that, the
 * handler writes the value into FontData and calls UpdateUI. Assigning FontData runs LoadUI and
 * then UpdateUI, and the editor handlers that LoadUI triggers write back into the same object.
 * UpdateUI rebuilds the preview panel's font and text colour, and the panel's Paint handler draws
 * the bordered sample from them.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Melmeto.Common;
using Melmeto.Common.Framework35Compatibility;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.ColorPickerItem;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.UI.Toolbar;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;

#endregion // Using Directives

namespace Melmeto.Connectors.OutlookSettings.Options
{
    public class FontPickerForm : MelmetoForm
    {
        /// <summary>
        /// Set while an editor and its list box are being synchronised. The text box updates the
        /// list and the list updates the text box, so without this flag each change would re-enter
        /// the other handler.
        /// </summary>
        private bool isUpdating;

        /// <summary>
        /// Backing field for FontData. Every handler, LoadUI and UpdateUI read through FontData
        /// without a null check, so it has to be assigned before the user can touch any control.
        /// </summary>
        private FontData font;
        /// <summary>
        /// Setting this loads the editors from the new data and refreshes the preview. Loading the
        /// editors raises their TextChanged handlers, which write back into this same object.
        /// </summary>
        public FontData FontData
        {
            get { return font; }
            set
            {
                // Stored before LoadUI runs, so the TextChanged handlers that LoadUI raises write
                // into the new object and not the previous one.
                font = value;
                LoadUI();
                UpdateUI();
            }
        }

        /// <summary>
        /// InitializeComponent never creates this container, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label lblFontHeader;
        private FontListBox fontPicker;
        private TextBoxX fontTextEditor;
        private System.Windows.Forms.Label lblFontStyle;
        private TextBoxX fontStyleEditor;
        private System.Windows.Forms.ListBox fontStylePicker;
        private System.Windows.Forms.Label lblFontSize;
        private System.Windows.Forms.ListBox fontSizePicker;
        private IconLabel fontOptionsLabel;
        private System.Windows.Forms.Label lblFontColor;
        private ColorPickerComboBox colorPicker;
        private IconLabel effectsLabel;
        private CheckBoxX cbStrikeout;
        private CheckBoxX cbUnderline;
        private IconLabel previewLabel;
        private PanelEx previewPanel;
        private ButtonX cancelButton;
        private ButtonX okButton;
        private TextBoxX fontSizeEditor;

        public FontPickerForm()
        {
            InitializeComponent();
            // Wired here, after InitializeComponent has created colorPicker. The designer code
            // attaches only SelectedColorChanged.
            colorPicker.ShowExternalColorDialog += colorPicker_ShowExternalColorDialog;
        }

        /// <summary>
        /// Copies the font data into the editors and the colour picker. The list boxes follow
        /// through the editors' TextChanged handlers.
        /// </summary>
        private void LoadUI()
        {
            // The checkboxes are set before the style editor. If their CheckedChanged handlers
            // run, they only set or clear bits that the loaded style already has.
            cbStrikeout.Checked = (FontData.Font.Style & FontStyle.Strikeout) != 0;
            cbUnderline.Checked = (FontData.Font.Style & FontStyle.Underline) != 0;
            fontTextEditor.Text = FontData.Font.Name;
            // A size whose text is not a plain integer fails the size editor's parse, so the
            // stored size stays as loaded and no list entry is selected.
            fontSizeEditor.Text = FontData.Font.Size.ToString();
            // A style with effects, for example Bold | Underline, gives the text "Bold,
            // Underline". That matches no list entry, so fontStyleEditor_TextChanged leaves the
            // loaded style unchanged.
            fontStyleEditor.Text = FontData.Font.Style.ToString();
            colorPicker.SelectedColor = FontData.Color.ToColor();

            // A colour equal to the system WindowText colour is shown as plain black in the
            // picker.
            if (FontData.Color.ToColor().Equals(SystemColors.WindowText))
            {
                colorPicker.SelectedColor = Color.Black;
            }
        }

        private void UpdateUI()
        {
            // The previous font is kept so that it can be disposed after the replacement is in
            // place.
            Font oldFont = previewPanel.Font;
            previewPanel.Font = new Font(FontData.Font.Name, FontData.Font.Size, FontData.Font.Style);
            // A panel without its own font reports the form's font, which belongs to the form and
            // is left alone. Each font created by an earlier call is disposed, so repeated updates
            // do not keep old GDI fonts alive.
            if (oldFont != null && !ReferenceEquals(oldFont, this.Font))
            {
                oldFont.Dispose();
            }
            // The preview colour comes from the stored data and not from the picker. A WindowText
            // colour that the picker shows as black still previews as WindowText.
            previewPanel.Style.ForeColor.Color = FontData.Color.ToColor();
        }

        private void FontPickerForm_Load(object sender, EventArgs e)
        {
            // Each section header gets its small icon when the form loads.
            fontOptionsLabel.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Font);
            effectsLabel.Image = IconLibrary.ToSmallBitmap(Resources.Icons.DocumentFormat);
            previewLabel.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Preview);

            // The autocomplete source is filled from the installed font list when the form loads.
            // This lets typed names complete to real fonts.
            fontTextEditor.AutoCompleteCustomSource.Clear();
            foreach (ComboItem item in fontPicker.Items)
            {
                fontTextEditor.AutoCompleteCustomSource.Add(item.FontName);
            }
        }

        /// <summary>
        /// The colour combo's "more colours" request opens the full colour dialog instead.
        /// </summary>
        private void colorPicker_ShowExternalColorDialog(object sender, ExternalColorDialogEventArgs e)
        {
            using (ColorPickerForm form = new ColorPickerForm())
            {
                // The dialog opens with the combo's current colour as its starting value.
                e.SelectedColor = form.SelectNewColor(e.CurrentColor);
                // An empty colour from the dialog leaves the event unhandled and the combo keeps
                // its colour.
                e.Handled = !e.SelectedColor.IsEmpty;
            }
        }

        private void colorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            // Stored as an HTML colour string. For example, FromArgb(101, 147, 207) becomes
            // "#6593CF", and a named colour is stored by its name.
            FontData.Color.Color = ColorTranslator.ToHtml(colorPicker.SelectedColor);
            UpdateUI();
        }

        private void fontPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isUpdating) return;
            try
            {
                isUpdating = true;

                // The cast gives null when nothing is selected, for example after ClearSelected.
                // The editor text is then kept, and that text is what gets stored below.
                ComboItem fontItem = fontPicker.SelectedItem as ComboItem;
                if (fontItem != null)
                {
                    // Because the guard is set, fontTextEditor_TextChanged returns at once and
                    // does not search the list again.
                    fontTextEditor.Text = fontItem.FontName;
                }
            }
            finally
            {
                isUpdating = false;
            }

            // Runs outside the guard, so a list click also updates the data and the preview.
            FontData.Font.Name = fontTextEditor.Text;
            UpdateUI();
        }

        private void fontTextEditor_TextChanged(object sender, EventArgs e)
        {
            if (isUpdating) return;
            try
            {
                isUpdating = true;

                // An empty name leaves the list selection as it is, but the empty name is still
                // written to the data below.
                if (!string.IsNullOrEmpty(fontTextEditor.Text))
                {
                    int selectionIndex = -1; // no selection
                    foreach (ComboItem item in fontPicker.Items)
                    {
                        // Exact, case-sensitive match against the installed font names.
                        if (item.FontName == fontTextEditor.Text)
                        {
                            // The loop breaks at the first match, so if two items had equal names,
                            // the first one would be selected.
                            selectionIndex = fontPicker.Items.IndexOf(item);
                            break;
                        }
                    }

                    if (selectionIndex >= 0)
                    {
                        // ClearSelected drops any other selected item. Setting SelectedIndex
                        // raises fontPicker_SelectedIndexChanged, which returns early because
                        // isUpdating is still set.
                        fontPicker.ClearSelected();
                        fontPicker.SelectedIndex = selectionIndex;
                        // Scrolls the match to the top so that it is visible.
                        fontPicker.TopIndex = selectionIndex;
                    }
                }
            }
            finally
            {
                isUpdating = false;
            }

            // Unlike the style and size editors, the name is stored for every text, matched or
            // not. A partly typed "Ari" is written to the data and the preview as it stands.
            FontData.Font.Name = fontTextEditor.Text;
            UpdateUI();
        }

        private void fontStyleEditor_TextChanged(object sender, EventArgs e)
        {
            // Only a text that matches a list entry updates the data. Partial typing such as "Bo"
            // is ignored.
            bool isValidEvent = false;
            if (isUpdating) return;
            try
            {
                isUpdating = true;

                if (!string.IsNullOrEmpty(fontStyleEditor.Text))
                {
                    int selectionIndex = -1; // no selection
                    foreach (string item in fontStylePicker.Items)
                    {
                        // Case is ignored, so "bold" selects "Bold", and the parse below also
                        // ignores case.
                        if (item.Equals(fontStyleEditor.Text, StringComparison.OrdinalIgnoreCase))
                        {
                            selectionIndex = fontStylePicker.Items.IndexOf(item);
                            isValidEvent = true;
                            break;
                        }
                    }

                    if (selectionIndex >= 0)
                    {
                        fontStylePicker.ClearSelected();
                        fontStylePicker.SelectedIndex = selectionIndex;
                        fontStylePicker.TopIndex = selectionIndex;
                    }
                }
            }
            finally
            {
                isUpdating = false;
            }

            if (isValidEvent)
            {
                // The parse replaces the whole style, so the strikeout and underline bits are
                // added back from the checkboxes. Without that, picking a base style would drop
                // both effects.
                FontData.Font.Style = (FontStyle)Enum.Parse(typeof(FontStyle), fontStyleEditor.Text, true);
                if (cbStrikeout.Checked)
                {
                    FontData.Font.Style |= FontStyle.Strikeout;
                }
                if (cbUnderline.Checked)
                {
                    FontData.Font.Style |= FontStyle.Underline;
                }
                UpdateUI();
            }
        }

        private void lbFontStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isUpdating) return;
            try
            {
                isUpdating = true;

                // The item is null when nothing is selected. The editor then keeps its text, and
                // the parse below uses whatever the editor holds.
                string fontStyle = (string)fontStylePicker.SelectedItem;
                if (fontStyle != null)
                {
                    fontStyleEditor.Text = fontStyle;
                }
            }
            finally
            {
                isUpdating = false;
            }

            // The list holds only base styles, so the style is rebuilt from the entry and then the
            // checked effects are added back. For example, "Bold" with Underline checked gives
            // Bold | Underline.
            FontData.Font.Style = (FontStyle)Enum.Parse(typeof(FontStyle), fontStyleEditor.Text);
            if (cbStrikeout.Checked)
            {
                FontData.Font.Style |= FontStyle.Strikeout;
            }
            if (cbUnderline.Checked)
            {
                FontData.Font.Style |= FontStyle.Underline;
            }
            UpdateUI();
        }

        private void fontSizeEditor_TextChanged(object sender, EventArgs e)
        {
            // Any text that is not an integer in the range 1 to 32766 leaves the stored size
            // unchanged.
            bool isValidEvent = false;
            if (isUpdating) return;
            int result;
            try
            {
                isUpdating = true;

                int selectionIndex = -1; // no selection

                // For example, "12" parses and passes the range check, "0" and "40000" parse but
                // fail it, and "12.5" or an empty text fail the parse and skip the list search.
                if (Int32.TryParse(fontSizeEditor.Text, out result))
                {
                    // The size is accepted even when it is not one of the listed sizes. A list
                    // match only moves the selection.
                    isValidEvent = result > 0 && result < Int16.MaxValue;
                    foreach (string item in fontSizePicker.Items)
                    {
                        // This is an exact string match, so "012" is stored as size 12 but selects
                        // no list entry.
                        if (item.Equals(fontSizeEditor.Text))
                        {
                            selectionIndex = fontSizePicker.Items.IndexOf(item);
                            break;
                        }
                    }

                    if (selectionIndex >= 0)
                    {
                        fontSizePicker.ClearSelected();
                        fontSizePicker.SelectedIndex = selectionIndex;
                        fontSizePicker.TopIndex = selectionIndex;
                    }
                }
            }
            finally
            {
                isUpdating = false;
            }

            if (isValidEvent)
            {
                // result holds the parsed value here, because isValidEvent can only be true after
                // TryParse succeeded.
                FontData.Font.Size = result;
                UpdateUI();
            }
        }

        private void lbSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isUpdating) return;
            try
            {
                isUpdating = true;
                // With the guard set, fontSizeEditor_TextChanged returns early, so this handler
                // stores the size itself below.
                fontSizeEditor.Text = (string)fontSizePicker.SelectedItem;
            }
            finally
            {
                isUpdating = false;
            }
            // Every list entry is an integer string, so this parse succeeds for any selected
            // entry.
            FontData.Font.Size = int.Parse(fontSizeEditor.Text);
            UpdateUI();
        }

        private void cbStrikeout_CheckedChanged(object sender, EventArgs e)
        {
            // Sets the flag from Checked, so the checkbox and the style bit stay in step.
            if (cbStrikeout.Checked)
            {
                // For example, a Bold | Underline style becomes Bold | Underline | Strikeout when
                // this box is checked. Unchecking clears only the Strikeout bit with & ~, so the
                // other bits stay.
                FontData.Font.Style |= FontStyle.Strikeout;
            }
            else
            {
                FontData.Font.Style &= ~FontStyle.Strikeout;
            }
            UpdateUI();
        }

        private void cbUnderline_CheckedChanged(object sender, EventArgs e)
        {
            // Uses the same bit rule as strikeout. Unchecking Underline on Bold | Underline leaves
            // just Bold.
            if (cbUnderline.Checked)
            {
                FontData.Font.Style |= FontStyle.Underline;
            }
            else
            {
                FontData.Font.Style &= ~FontStyle.Underline;
            }
            UpdateUI();
        }

        private void previewPanel_Paint(object sender, PaintEventArgs e)
        {
            // Anti-aliased, grid-fitted text so that the sample looks like rendered mail text.
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            // The whole surface is painted with the system window colour, not the white back
            // colours set on the panel style in the designer.
            e.Graphics.Clear(SystemColors.Window);
            // Width and height are reduced by one so that the right and bottom edges of the border
            // fall inside the panel.
            Rectangle bounds = new Rectangle(
                0, 0,
                previewPanel.Width - 1,
                previewPanel.Height - 1);

            // Border colour and width come from the panel style. The colour is taken from the
            // colour-scheme part set in the designer, and the pen is disposed at the end of the
            // block.
            using (Pen borderPen = new Pen(previewPanel.Style.BorderColor.Color, previewPanel.Style.BorderWidth))
            {
                e.Graphics.DrawRectangle(borderPen, bounds);
            }

            // Keeps the sample text off the one-pixel border.
            bounds.Inflate(-1, -1);
            // For the designer size of 432 by 61, the border rectangle is (0, 0, 431, 60), and
            // after Inflate(-1, -1) the text area is (1, 1, 429, 58).
            using (StringFormat format = new StringFormat())
            using (SolidBrush textBrush = new SolidBrush(previewPanel.Style.ForeColor.Color))
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.None;
                // A single centred line. A wide font or a large size is clipped at the panel edges
                // instead of wrapping.
                format.FormatFlags = StringFormatFlags.NoWrap;
                // The text is drawn with the font UpdateUI built and the colour UpdateUI stored in
                // Style.ForeColor, so the sample follows every edit after UpdateUI invalidates the
                // panel's font and style.
                e.Graphics.DrawString("Sample Text", previewPanel.Font, textBrush, bounds, format);
            }
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The null check matters because components is never created, and the designer
            // controls are released through the base form's disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base call disposes the child controls, including the preview panel and whatever
            // font it currently holds.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFontHeader = new System.Windows.Forms.Label();
            this.fontPicker = new Melmeto.Common.UI.DotNetBar.Controls.FontListBox();
            this.fontTextEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.lblFontStyle = new System.Windows.Forms.Label();
            this.fontStyleEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.fontStylePicker = new System.Windows.Forms.ListBox();
            this.lblFontSize = new System.Windows.Forms.Label();
            this.fontSizePicker = new System.Windows.Forms.ListBox();
            this.fontOptionsLabel = new Melmeto.Common.UI.IconLabel();
            this.lblFontColor = new System.Windows.Forms.Label();
            this.colorPicker = new Melmeto.Common.UI.DotNetBar.ColorPickerItem.ColorPickerComboBox();
            this.effectsLabel = new Melmeto.Common.UI.IconLabel();
            this.cbStrikeout = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.cbUnderline = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.previewLabel = new Melmeto.Common.UI.IconLabel();
            this.previewPanel = new Melmeto.Common.UI.DotNetBar.PanelEx();
            this.cancelButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.okButton = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.fontSizeEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.SuspendLayout();
            // 
            // lblFontHeader
            // 
            this.lblFontHeader.AutoSize = true;
            this.lblFontHeader.Location = new System.Drawing.Point(12, 31);
            this.lblFontHeader.Name = "lblFontHeader";
            this.lblFontHeader.Size = new System.Drawing.Size(31, 13);
            this.lblFontHeader.TabIndex = 1;
            this.lblFontHeader.Text = "Font:";
            // 
            // fontPicker
            // 
            this.fontPicker.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.fontPicker.FormattingEnabled = true;
            this.fontPicker.IntegralHeight = false;
            this.fontPicker.ItemHeight = 18;
            this.fontPicker.Location = new System.Drawing.Point(15, 74);
            this.fontPicker.Name = "fontPicker";
            this.fontPicker.Size = new System.Drawing.Size(249, 120);
            this.fontPicker.TabIndex = 3;
            this.fontPicker.SelectedIndexChanged += new System.EventHandler(this.fontPicker_SelectedIndexChanged);
            // 
            // fontTextEditor
            // 
            this.fontTextEditor.AcceptsReturn = true;
            this.fontTextEditor.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.fontTextEditor.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.fontTextEditor.Border.Class = "TextBoxBorder";
            this.fontTextEditor.Location = new System.Drawing.Point(15, 51);
            this.fontTextEditor.Margin = new System.Windows.Forms.Padding(0);
            this.fontTextEditor.Name = "fontTextEditor";
            this.fontTextEditor.Size = new System.Drawing.Size(249, 20);
            this.fontTextEditor.TabIndex = 2;
            this.fontTextEditor.TextChanged += new System.EventHandler(this.fontTextEditor_TextChanged);
            // 
            // lblFontStyle
            // 
            this.lblFontStyle.AutoSize = true;
            this.lblFontStyle.Location = new System.Drawing.Point(269, 31);
            this.lblFontStyle.Name = "lblFontStyle";
            this.lblFontStyle.Size = new System.Drawing.Size(57, 13);
            this.lblFontStyle.TabIndex = 4;
            this.lblFontStyle.Text = "Font St&yle:";
            // 
            // fontStyleEditor
            // 
            this.fontStyleEditor.AutoCompleteCustomSource.AddRange(new string[] {
            "Regular",
            "Bold",
            "Italic"});
            this.fontStyleEditor.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.fontStyleEditor.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.fontStyleEditor.Border.Class = "TextBoxBorder";
            this.fontStyleEditor.Location = new System.Drawing.Point(272, 51);
            this.fontStyleEditor.Margin = new System.Windows.Forms.Padding(0);
            this.fontStyleEditor.Name = "fontStyleEditor";
            this.fontStyleEditor.Size = new System.Drawing.Size(107, 20);
            this.fontStyleEditor.TabIndex = 5;
            this.fontStyleEditor.TextChanged += new System.EventHandler(this.fontStyleEditor_TextChanged);
            // 
            // fontStylePicker
            // 
            this.fontStylePicker.FormattingEnabled = true;
            this.fontStylePicker.Items.AddRange(new object[] {
            "Regular",
            "Bold",
            "Italic"});
            this.fontStylePicker.Location = new System.Drawing.Point(272, 74);
            this.fontStylePicker.Name = "fontStylePicker";
            this.fontStylePicker.ScrollAlwaysVisible = true;
            this.fontStylePicker.Size = new System.Drawing.Size(107, 121);
            this.fontStylePicker.TabIndex = 6;
            this.fontStylePicker.SelectedIndexChanged += new System.EventHandler(this.lbFontStyle_SelectedIndexChanged);
            // 
            // lblFontSize
            // 
            this.lblFontSize.AutoSize = true;
            this.lblFontSize.Location = new System.Drawing.Point(385, 31);
            this.lblFontSize.Name = "lblFontSize";
            this.lblFontSize.Size = new System.Drawing.Size(30, 13);
            this.lblFontSize.TabIndex = 7;
            this.lblFontSize.Text = "&Size:";
            // 
            // fontSizePicker
            // 
            this.fontSizePicker.FormattingEnabled = true;
            this.fontSizePicker.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26",
            "28",
            "36",
            "48",
            "72"});
            this.fontSizePicker.Location = new System.Drawing.Point(388, 74);
            this.fontSizePicker.Name = "fontSizePicker";
            this.fontSizePicker.ScrollAlwaysVisible = true;
            this.fontSizePicker.Size = new System.Drawing.Size(59, 121);
            this.fontSizePicker.TabIndex = 9;
            this.fontSizePicker.SelectedIndexChanged += new System.EventHandler(this.lbSize_SelectedIndexChanged);
            // 
            // fontOptionsLabel
            // 
            this.fontOptionsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.fontOptionsLabel.Location = new System.Drawing.Point(5, 6);
            this.fontOptionsLabel.Name = "fontOptionsLabel";
            this.fontOptionsLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.fontOptionsLabel.Size = new System.Drawing.Size(452, 18);
            this.fontOptionsLabel.TabIndex = 0;
            this.fontOptionsLabel.Text = "Font Options";
            // 
            // lblFontColor
            // 
            this.lblFontColor.AutoSize = true;
            this.lblFontColor.Location = new System.Drawing.Point(12, 202);
            this.lblFontColor.Name = "lblFontColor";
            this.lblFontColor.Size = new System.Drawing.Size(58, 13);
            this.lblFontColor.TabIndex = 10;
            this.lblFontColor.Text = "Font &Color:";
            // 
            // colorPicker
            // 
            this.colorPicker.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            this.colorPicker.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.None;
            this.colorPicker.BackgroundStyle.BorderBottom = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
            this.colorPicker.BackgroundStyle.BorderBottomWidth = 1;
            this.colorPicker.BackgroundStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.colorPicker.BackgroundStyle.BorderLeft = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
            this.colorPicker.BackgroundStyle.BorderLeftWidth = 1;
            this.colorPicker.BackgroundStyle.BorderRight = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
            this.colorPicker.BackgroundStyle.BorderRightWidth = 1;
            this.colorPicker.BackgroundStyle.BorderTop = Melmeto.Common.UI.DotNetBar.eStyleBorderType.Solid;
            this.colorPicker.BackgroundStyle.BorderTopWidth = 1;
            this.colorPicker.ButtonDropDown.Visible = true;
            this.colorPicker.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.colorPicker.ColorNameGuide = Melmeto.Common.Imaging.ColorModel.ColorNameGuides.Ironside;
            this.colorPicker.Location = new System.Drawing.Point(15, 222);
            this.colorPicker.Name = "colorPicker";
            this.colorPicker.Size = new System.Drawing.Size(249, 23);
            this.colorPicker.TabIndex = 11;
            this.colorPicker.Text = "";
            this.colorPicker.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.colorPicker.SelectedColorChanged += new System.EventHandler(this.colorPicker_SelectedColorChanged);
            // 
            // effectsLabel
            // 
            this.effectsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.effectsLabel.Location = new System.Drawing.Point(5, 255);
            this.effectsLabel.Name = "effectsLabel";
            this.effectsLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.effectsLabel.Size = new System.Drawing.Size(452, 18);
            this.effectsLabel.TabIndex = 12;
            this.effectsLabel.Text = "Effects";
            // 
            // cbStrikeout
            // 
            this.cbStrikeout.Location = new System.Drawing.Point(12, 279);
            this.cbStrikeout.Name = "cbStrikeout";
            this.cbStrikeout.Size = new System.Drawing.Size(75, 15);
            this.cbStrikeout.TabIndex = 13;
            this.cbStrikeout.Text = "Stri&keout";
            this.cbStrikeout.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbStrikeout.CheckedChanged += new System.EventHandler(this.cbStrikeout_CheckedChanged);
            // 
            // cbUnderline
            // 
            this.cbUnderline.Location = new System.Drawing.Point(12, 303);
            this.cbUnderline.Name = "cbUnderline";
            this.cbUnderline.Size = new System.Drawing.Size(75, 19);
            this.cbUnderline.TabIndex = 14;
            this.cbUnderline.Text = "&Underline";
            this.cbUnderline.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbUnderline.CheckedChanged += new System.EventHandler(this.cbUnderline_CheckedChanged);
            // 
            // previewLabel
            // 
            this.previewLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.previewLabel.Location = new System.Drawing.Point(5, 333);
            this.previewLabel.Name = "previewLabel";
            this.previewLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.previewLabel.Size = new System.Drawing.Size(452, 18);
            this.previewLabel.TabIndex = 15;
            this.previewLabel.Text = "Preview";
            // 
            // previewPanel
            // 
            this.previewPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.previewPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.previewPanel.Location = new System.Drawing.Point(15, 358);
            this.previewPanel.Name = "previewPanel";
            this.previewPanel.Size = new System.Drawing.Size(432, 61);
            this.previewPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.previewPanel.Style.BackColor1.Color = System.Drawing.Color.White;
            this.previewPanel.Style.BackColor2.Color = System.Drawing.Color.White;
            this.previewPanel.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
            this.previewPanel.Style.BorderColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.previewPanel.Style.ForeColor.Color = System.Drawing.Color.Black;
            this.previewPanel.Style.GradientAngle = 90;
            this.previewPanel.Style.TextTrimming = System.Drawing.StringTrimming.None;
            this.previewPanel.TabIndex = 16;
            this.previewPanel.Text = "Sample Text";
            this.previewPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.previewPanel_Paint);
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.Office2007WithBackground;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(372, 434);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 18;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.okButton.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.Office2007WithBackground;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(291, 434);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 17;
            this.okButton.Text = "OK";
            // 
            // fontSizeEditor
            // 
            this.fontSizeEditor.AutoCompleteCustomSource.AddRange(new string[] {
            "Regular",
            "Bold",
            "Italic"});
            this.fontSizeEditor.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.fontSizeEditor.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.fontSizeEditor.Border.Class = "TextBoxBorder";
            this.fontSizeEditor.Location = new System.Drawing.Point(388, 51);
            this.fontSizeEditor.Margin = new System.Windows.Forms.Padding(0);
            this.fontSizeEditor.Name = "fontSizeEditor";
            this.fontSizeEditor.Size = new System.Drawing.Size(59, 20);
            this.fontSizeEditor.TabIndex = 5;
            this.fontSizeEditor.TextChanged += new System.EventHandler(this.fontSizeEditor_TextChanged);
            // 
            // FontPickerForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(462, 469);
            this.Controls.Add(this.effectsLabel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.previewPanel);
            this.Controls.Add(this.cbUnderline);
            this.Controls.Add(this.cbStrikeout);
            this.Controls.Add(this.colorPicker);
            this.Controls.Add(this.previewLabel);
            this.Controls.Add(this.fontOptionsLabel);
            this.Controls.Add(this.fontSizePicker);
            this.Controls.Add(this.fontStylePicker);
            this.Controls.Add(this.fontSizeEditor);
            this.Controls.Add(this.fontStyleEditor);
            this.Controls.Add(this.fontTextEditor);
            this.Controls.Add(this.fontPicker);
            this.Controls.Add(this.lblFontSize);
            this.Controls.Add(this.lblFontStyle);
            this.Controls.Add(this.lblFontColor);
            this.Controls.Add(this.lblFontHeader);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FontPickerForm";
            this.ShowInTaskbar = false;
            this.Text = "Font";
            this.Load += new System.EventHandler(this.FontPickerForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
