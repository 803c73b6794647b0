// Stand-in for DevComponents DotNetBar's colour picker panel: a grid of swatches; a click picks a colour,
// "More Colors" asks ShowExternalColorDialog handlers (or a ColorDialog) for a custom one.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar
#else
namespace DevComponents.DotNetBar
#endif
{
    /// <summary>Asks for a colour from outside the panel; a handler sets SelectedColor and Handled.</summary>
    public class ExternalColorDialogEventArgs : EventArgs
    {
        public ExternalColorDialogEventArgs(Color currentColor) { CurrentColor = currentColor; }
        public Color CurrentColor { get; private set; }
        public Color SelectedColor { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>A panel of colour swatches.</summary>
    public class ColorPickerPanel : Panel
    {
        private static readonly Color[] palette =
        {
            Color.White, Color.Black, Color.Gray, Color.Silver, Color.Red, Color.Maroon, Color.Orange, Color.Yellow,
            Color.Olive, Color.Lime, Color.Green, Color.Cyan, Color.Teal, Color.Blue, Color.Navy, Color.Magenta,
            Color.Purple, Color.Brown, Color.Pink, Color.Gold, Color.SkyBlue, Color.SteelBlue, Color.DarkGreen, Color.Khaki
        };
        private const int Swatch = 16;
        private const int Columns = 8;
        private Color selectedColor = Color.Empty;
        private readonly LinkLabel moreColors = new LinkLabel();

        public ColorPickerPanel()
        {
            DoubleBuffered = true;
            moreColors.Text = "More Colors...";
            moreColors.Dock = DockStyle.Bottom;
            moreColors.LinkClicked += delegate { PickExternal(); };
            Controls.Add(moreColors);
            Size = new Size(Columns * (Swatch + 2) + 4, (palette.Length / Columns) * (Swatch + 2) + 28);
        }

        private static readonly System.Collections.Generic.List<Color> recentColors = new System.Collections.Generic.List<Color>();
        private readonly ElementStyle backgroundStyle = new ElementStyle();

        public ElementStyle BackgroundStyle { get { return backgroundStyle; } }
        public eOrientation LayoutOrientation { get; set; }

        /// <summary>Colours picked recently in any panel (newest first, at most one row).</summary>
        public Color[] RecentColors { get { return recentColors.ToArray(); } }

        /// <summary>Shows the recently picked colours in the panel's last row.</summary>
        public void SetupRecentColors()
        {
            Height = (palette.Length / Columns + (recentColors.Count > 0 ? 1 : 0)) * (Swatch + 2) + 28;
            Invalidate();
        }
        public eDotNetBarStyle Style { get; set; }

        public Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                if (selectedColor == value) return;
                selectedColor = value;
                if (!value.IsEmpty)
                {
                    recentColors.Remove(value);
                    recentColors.Insert(0, value);
                    if (recentColors.Count > Columns) recentColors.RemoveAt(recentColors.Count - 1);
                }
                Invalidate();
                if (SelectedColorChanged != null) SelectedColorChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedColorChanged;
        public event EventHandler<ExternalColorDialogEventArgs> ShowExternalColorDialog;

        private Rectangle SwatchBounds(int i)
        {
            return new Rectangle(2 + (i % Columns) * (Swatch + 2), 2 + (i / Columns) * (Swatch + 2), Swatch, Swatch);
        }

        private Color SwatchColor(int i)
        {
            return i < palette.Length ? palette[i] : recentColors[i - palette.Length];
        }

        private int SwatchCount
        {
            get { return palette.Length + recentColors.Count; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < SwatchCount; i++)
            {
                Rectangle r = SwatchBounds(i);
                using (Brush b = new SolidBrush(SwatchColor(i))) e.Graphics.FillRectangle(b, r);
                e.Graphics.DrawRectangle(SwatchColor(i) == selectedColor ? Pens.Orange : Pens.Gray, r);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            for (int i = 0; i < SwatchCount; i++)
            {
                if (SwatchBounds(i).Contains(e.Location))
                {
                    SelectedColor = SwatchColor(i);
                    return;
                }
            }
        }

        private void PickExternal()
        {
            ExternalColorDialogEventArgs args = new ExternalColorDialogEventArgs(selectedColor);
            if (ShowExternalColorDialog != null)
                ShowExternalColorDialog(this, args);
            if (!args.Handled)
            {
                using (ColorDialog dialog = new ColorDialog())
                {
                    dialog.Color = selectedColor;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        args.SelectedColor = dialog.Color;
                        args.Handled = true;
                    }
                }
            }
            if (args.Handled)
                SelectedColor = args.SelectedColor;
        }
    }
}
