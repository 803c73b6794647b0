// Stand-in for DevComponents DotNetBar's ColorPickerButton and ColorItem: a button showing the selected colour
// that pops its sub items (an Automatic item, a caption, rows of colour items) up as a menu; choosing a colour
// item sets SelectedColor. (Added by the Sent Items helper for 007's StoreUpdateSettingsPanel.)
using System;
using System.Drawing;
using System.Windows.Forms;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar
#else
namespace DevComponents.DotNetBar
#endif
{
    [Flags]
    public enum eColorItemBorder { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8, All = 15 }

    /// <summary>A colour swatch item.</summary>
    public class ColorItem : BaseItem
    {
        public ColorItem() { }
        public ColorItem(string name, string text, Color color) { Name = name; Text = text; Color = color; }
        public Color Color { get; set; }
        public eColorItemBorder Border { get; set; }
        public bool GlobalItem { get; set; }
    }

    /// <summary>A button whose popup offers colours; SelectedColor is painted in SelectedColorImageRectangle.</summary>
    public class ColorPickerButton : ButtonX
    {
        private readonly ButtonItem popup = new ButtonItem();
        private Color selectedColor = Color.Empty;

        /// <summary>The stock layout: 0 Automatic, 1 caption, 2 to 7 rows of theme colours, 8 caption, 9 standard
        /// colours, 10 caption, 11 recent colours, 12 More Colors (a ColorDialog).</summary>
        public ColorPickerButton()
        {
            ButtonItem automatic = new ButtonItem("sysAutomatic", "&Automatic");
            automatic.Click += delegate { SelectedColor = Color.Empty; };
            SubItems.Add(automatic);
            SubItems.Add(new LabelItem("sysThemeColorsLabel", "Theme Colors"));
            foreach (Color[] row in new[]
                {
                    new[] { Color.White, Color.Black, Color.Gray, Color.Red, Color.Orange },
                    new[] { Color.WhiteSmoke, Color.DimGray, Color.Silver, Color.Salmon, Color.PeachPuff },
                    new[] { Color.Gainsboro, Color.DarkSlateGray, Color.LightGray, Color.IndianRed, Color.SandyBrown },
                    new[] { Color.Yellow, Color.Green, Color.Teal, Color.Blue, Color.Purple },
                    new[] { Color.Khaki, Color.DarkGreen, Color.DarkCyan, Color.Navy, Color.Indigo },
                    new[] { Color.Olive, Color.SeaGreen, Color.SteelBlue, Color.MidnightBlue, Color.Maroon },
                })
                SubItems.Add(Row(row));
            SubItems.Add(new LabelItem("sysStandardColorsLabel", "Standard Colors"));
            SubItems.Add(Row(new[] { Color.DarkRed, Color.Red, Color.Orange, Color.Yellow, Color.LightGreen, Color.Green, Color.LightBlue, Color.Blue, Color.DarkBlue, Color.Purple }));
            SubItems.Add(new LabelItem("sysRecentColorsLabel", "Recent Colors"));
            SubItems.Add(new ItemContainer());
            ButtonItem more = new ButtonItem("sysMoreColors", "&More Colors...");
            more.Click += delegate
            {
                using (ColorDialog dialog = new ColorDialog())
                {
                    dialog.Color = SelectedColor;
                    if (dialog.ShowDialog(this) == DialogResult.OK) SelectedColor = dialog.Color;
                }
            };
            SubItems.Add(more);
        }

        private static ItemContainer Row(Color[] colors)
        {
            ItemContainer container = new ItemContainer();
            foreach (Color color in colors)
                container.SubItems.Add(new ColorItem(color.Name, color.Name, color));
            return container;
        }

        public Rectangle SelectedColorImageRectangle { get; set; }
        public SubItemsCollection SubItems { get { return popup.SubItems; } }

        public Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                if (selectedColor == value) return;
                selectedColor = value;
                Invalidate();
                if (SelectedColorChanged != null) SelectedColorChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedColorChanged;
        public event EventHandler PopupShowing;

        /// <summary>Shows the popup below the button: plain items as menu items, containers as rows of swatches.</summary>
        public void ShowPopup()
        {
            if (PopupShowing != null) PopupShowing(this, EventArgs.Empty);
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (BaseItem item in SubItems)
            {
                if (!item.Visible) continue;
                if (item is ItemContainer)
                {
                    foreach (BaseItem sub in item.SubItems)
                        menu.Items.Add(CreateMenuItem(sub));
                }
                else if (item is LabelItem)
                    menu.Items.Add(new ToolStripLabel(item.Text));
                else
                    menu.Items.Add(CreateMenuItem(item));
            }
            menu.Closed += delegate { menu.BeginInvoke((MethodInvoker)menu.Dispose); };
            menu.Show(this, new Point(0, Height));
        }

        private ToolStripItem CreateMenuItem(BaseItem item)
        {
            ColorItem colorItem = item as ColorItem;
            Bitmap swatch = null;
            if (colorItem != null)
            {
                swatch = new Bitmap(12, 12);
                using (Graphics g = Graphics.FromImage(swatch))
                    g.Clear(colorItem.Color);
            }
            ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Text, swatch);
            menuItem.ToolTipText = item.Tooltip;
            menuItem.Enabled = item.Enabled;
            menuItem.Click += delegate
            {
                if (colorItem != null) SelectedColor = colorItem.Color;
                item.RaiseClick();
            };
            return menuItem;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (AutoExpandOnClick) ShowPopup();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!selectedColor.IsEmpty && !SelectedColorImageRectangle.IsEmpty)
                using (SolidBrush brush = new SolidBrush(selectedColor))
                    e.Graphics.FillRectangle(brush, SelectedColorImageRectangle);
        }
    }
}
