/*
 * Turns a BitMatrix into a frozen WPF StreamGeometry. Each horizontal run of set cells in a row
 * becomes one rectangle, one unit high and shifted by the given offsets. The matrix width is used
 * for both dimensions. A null matrix gives an empty geometry.
 */
using System.Windows;
using System.Windows.Media;

namespace Melmeto.QRCode.Windows.Render
{
    public static class DrawingBrushRenderer
    {
        public static StreamGeometry DrawGeometry(BitMatrix qrMatrix, int offsetX, int offSetY)
        {
            // The fallback of 21 is never used, because a null matrix returns the empty geometry
            // just below.
            var width = qrMatrix == null ? 21 : qrMatrix.Width;
        
            var geometryGroup = new StreamGeometry { FillRule = FillRule.EvenOdd };
            if (null == qrMatrix)
            {
                return geometryGroup;
            }

            using (var ctx = geometryGroup.Open())
            {
                var spanStart = -1;
                for (var x = 0; x < width; x++)
                {
                    for (var y = 0; y < width; y++)
                    {
                        // The outer index x becomes the rectangle's vertical position and the
                        // inner index y its horizontal position.
                        if (qrMatrix[y, x])
                        {
                            if (-1 == spanStart)
                            {
                                spanStart = y;
                            }

                            // A run that reaches the last column is closed here, since no unset
                            // cell follows, e.g. set cells 18 to 20 in width 21 give a rectangle 3
                            // wide.
                            if (y == width - 1)
                            {
                                ctx.DrawRectGeometry(new Int32Rect(spanStart + offsetX, x + offSetY, y - spanStart + 1, 1));
                                spanStart = -1;
                            }
                        }
                        else if (!qrMatrix[y, x] && spanStart != -1)
                        {
                            // The run ends at the first unset cell, so its width excludes that
                            // cell, e.g. set cells 3 to 5 with cell 6 unset give width 3.
                            ctx.DrawRectGeometry(new Int32Rect(spanStart + offsetX, x + offSetY, (y - spanStart), 1));
                            spanStart = -1;
                        }
                    }
                }
            }

            // Freezing makes the geometry read-only, so WPF can use it across threads.
            geometryGroup.Freeze();
            return geometryGroup;
        }
    }
}
