/*
 * Adds a filled, closed, unstroked rectangle figure to a StreamGeometry context.
 */
using System.Windows;
using System.Windows.Media;

namespace Melmeto.QRCode.Windows.Render
{
    internal static class GeometryExtensions
    {
        internal static void DrawRectGeometry(this StreamGeometryContext ctx, Int32Rect rect)
        {
            if (rect.IsEmpty)
            {
                return;
            }

            // Starting a filled, closed figure means three LineTo calls give all four sides;
            // closing returns to the start corner.
            ctx.BeginFigure(new Point(rect.X, rect.Y), true, true);
            ctx.LineTo(new Point(rect.X, rect.Y + rect.Height), false, false);
            ctx.LineTo(new Point(rect.X + rect.Width, rect.Y + rect.Height), false, false);
            ctx.LineTo(new Point(rect.X + rect.Width, rect.Y), false, false);
        }
    }
}
