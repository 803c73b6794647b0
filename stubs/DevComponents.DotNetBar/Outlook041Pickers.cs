// Stand-in for DotNetBar's ColorPickerComboBox (a text box holding an HTML colour with a drop-down button that shows
// the colour picker panel) and FontListBox (the installed fonts as ComboItems), as 041's FontPickerForm uses them.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar.ColorPickerItem
{
    using Melmeto.Common.UI.DotNetBar;
    using Melmeto.Common.UI.Editors;
#else
namespace DevComponents.DotNetBar.ColorPickerItem
{
    using DevComponents.DotNetBar;
    using DevComponents.Editors;
#endif
    /// <summary>A colour field: the text is the colour in HTML form; the drop-down button opens the swatch panel.</summary>
    [ToolboxItem(true)]
    public class ColorPickerComboBox : TextBox
    {
        private readonly ElementStyle backgroundStyle = new ElementStyle();
        private readonly InputButtonSettings buttonDropDown = new InputButtonSettings();
        private Color selectedColor = Color.Empty;
        private bool updating;

        public ElementStyle BackgroundStyle { get { return backgroundStyle; } }
        public InputButtonSettings ButtonDropDown { get { return buttonDropDown; } }
        /// <summary>Which colour names the field shows (kept; the text is the HTML form).</summary>
        public object ColorNameGuide { get; set; }
        public event EventHandler SelectedColorChanged;
        public event EventHandler<ExternalColorDialogEventArgs> ShowExternalColorDialog;

        public Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                if (selectedColor == value) return;
                selectedColor = value;
                updating = true;
                Text = value.IsEmpty ? "" : ColorTranslator.ToHtml(value);
                updating = false;
                if (SelectedColorChanged != null) SelectedColorChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>A typed colour (HTML form or name) becomes the selected colour.</summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (updating) return;
            try { SelectedColor = string.IsNullOrEmpty(Text) ? Color.Empty : ColorTranslator.FromHtml(Text); }
            catch (Exception) { }
        }

        /// <summary>Alt+Down or F4 opens the swatch panel, as the drop-down button does.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (buttonDropDown.Visible && (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down))) DropDown();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (buttonDropDown.Visible) DropDown();
        }

        /// <summary>Shows the colour panel below the field; a pick there sets SelectedColor.</summary>
        public void DropDown()
        {
            ColorPickerPanel panel = new ColorPickerPanel();
            panel.SelectedColor = selectedColor;
            ToolStripDropDown drop = new ToolStripDropDown();
            drop.Items.Add(new ToolStripControlHost(panel));
            panel.ShowExternalColorDialog += delegate(object sender, ExternalColorDialogEventArgs args)
            {
                if (ShowExternalColorDialog != null) ShowExternalColorDialog(this, args);
            };
            panel.SelectedColorChanged += delegate { SelectedColor = panel.SelectedColor; drop.Close(); };
            drop.Closed += delegate { drop.BeginInvoke((MethodInvoker)drop.Dispose); };
            drop.Show(this, new Point(0, Height));
        }
    }
}

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar.Controls
{
    using Melmeto.Common.UI.Editors;
#else
namespace DevComponents.DotNetBar.Controls
{
    using DevComponents.Editors;
#endif
    /// <summary>A list of the installed font families, each a ComboItem whose FontName is the family name,
    /// drawn in its own font.</summary>
    [ToolboxItem(true)]
    public class FontListBox : ListBox
    {
        public FontListBox()
        {
            using (InstalledFontCollection fonts = new InstalledFontCollection())
            {
                foreach (FontFamily family in fonts.Families)
                {
                    ComboItem item = new ComboItem(family.Name);
                    item.FontName = family.Name;
                    Items.Add(item);
                }
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                ComboItem item = (ComboItem)Items[e.Index];
                Font font = null;
                try { font = new Font(item.FontName, Font.Size); }
                catch (Exception) { }
                TextRenderer.DrawText(e.Graphics, item.Text, font ?? Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                if (font != null) font.Dispose();
            }
            e.DrawFocusRectangle();
        }
    }
}
