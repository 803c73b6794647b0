// Stand-in for DevComponents DotNetBar's renderers, colour tables and drawing helpers: plain GDI+ gradients in
// Office 2007 blue colours.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar.Rendering
#else
namespace DevComponents.DotNetBar.Rendering
#endif
{
    /// <summary>A two-colour gradient.</summary>
    public class LinearGradientColorTable
    {
        public LinearGradientColorTable() { }
        public LinearGradientColorTable(Color start, Color end) : this(start, end, 90) { }
        public LinearGradientColorTable(Color start, Color end, int gradientAngle) { Start = start; End = end; GradientAngle = gradientAngle; }
        public Color Start { get; set; }
        public Color End { get; set; }
        public int GradientAngle { get; set; }
    }

    /// <summary>Colours of list view headers.</summary>
    public class Office2007ListViewColorTable
    {
        public LinearGradientColorTable ColumnBackground { get; set; } = new LinearGradientColorTable(Color.FromArgb(255, 255, 255), Color.FromArgb(196, 221, 255));
        public Color Border { get; set; } = Color.FromArgb(154, 198, 255);
        public Color ColumnSeparator { get; set; } = Color.FromArgb(154, 198, 255);
        public LinearGradientColorTable SelectionBackground { get; set; } = new LinearGradientColorTable(Color.FromArgb(255, 213, 140), Color.FromArgb(255, 173, 85));
    }

    /// <summary>The colour table of the Office 2007 renderer.</summary>
    public class Office2007ColorTable
    {
        public Office2007ListViewColorTable ListViewEx { get; set; } = new Office2007ListViewColorTable();
    }

    /// <summary>Base of the renderers.</summary>
    public abstract class BaseRenderer
    {
        /// <summary>Paints over a button whose RenderMode is Custom, after the button painted itself.</summary>
        public virtual void PaintButton(ButtonX button, System.Windows.Forms.PaintEventArgs e)
        {
        }
    }

    /// <summary>The Office 2007 renderer.</summary>
    public class Office2007Renderer : BaseRenderer
    {
        public Office2007ColorTable ColorTable { get; set; } = new Office2007ColorTable();
    }
}

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar
{
    using Melmeto.Common.UI.DotNetBar.Rendering;
#else
namespace DevComponents.DotNetBar
{
    using DevComponents.DotNetBar.Rendering;
#endif

    /// <summary>Application-wide renderer (none set: controls use their own).</summary>
    public static class GlobalManager
    {
        public static BaseRenderer Renderer { get; set; }
    }

    /// <summary>Gradient fill helpers.</summary>
    public static class DisplayHelp
    {
        public static void FillRectangle(Graphics g, Rectangle r, LinearGradientColorTable table)
        {
            if (table == null) return;
            FillRectangle(g, r, table.Start, table.End, table.GradientAngle);
        }

        public static void FillRectangle(Graphics g, Rectangle r, Color color1, Color color2, int gradientAngle)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            using (Brush b = CreateBrush(r, color1, color2, gradientAngle))
                g.FillRectangle(b, r);
        }

        public static void FillPath(Graphics g, GraphicsPath path, Color color1, Color color2, int gradientAngle)
        {
            RectangleF bounds = path.GetBounds();
            Rectangle r = Rectangle.Ceiling(bounds);
            if (r.Width <= 0 || r.Height <= 0) return;
            using (Brush b = CreateBrush(r, color1, color2, gradientAngle))
                g.FillPath(b, path);
        }

        public static void DrawGradientLine(Graphics g, Point start, Point end, Color color1, Color color2, int gradientAngle, int penWidth)
        {
            Rectangle r = Rectangle.FromLTRB(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y), Math.Max(start.X, end.X) + 1, Math.Max(start.Y, end.Y) + 1);
            using (Brush b = CreateBrush(r, color1, color2, gradientAngle))
            using (Pen p = new Pen(b, penWidth))
                g.DrawLine(p, start, end);
        }

        private static Brush CreateBrush(Rectangle r, Color color1, Color color2, int gradientAngle)
        {
            if (color2.IsEmpty || color1 == color2)
                return new SolidBrush(color1);
            return new LinearGradientBrush(r, color1, color2, gradientAngle);
        }
    }
}
