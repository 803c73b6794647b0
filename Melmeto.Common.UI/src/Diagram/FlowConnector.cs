/*
 * Computes the drawn path of a connector between two grid cells. PerformLayout picks a routing by
 * orientation. Each routing appends straight segments and rounded arcs to LinePath, working in
 * grid units that Site.Convert turns into pixels, and then builds a triangular arrowhead at the
 * finish point in ArrowPath. While routing, each layout records in OverlapedCells the cells its
 * line passes through. The horizontal route reads the OverlapedCells of other connectors to draw a
 * hop where it crosses them. A hop therefore appears only over connectors whose layout has already
 * run, so the order in which connectors are laid out decides which crossings get hops.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Melmeto.Common.UI.Diagram
{
    public class FlowConnector : Connector
    {
        /// <summary>
        /// Gap, in grid units, that the route keeps from a cell edge when it detours around a
        /// shape; every use goes through Site.Convert before drawing.
        /// </summary>
        private const float StepSize = 0.4F;
        /// <summary>
        /// Corner radius in grid units; each arc is drawn in a square of twice this size, held in
        /// pixels as cornerSize.
        /// </summary>
        private const float RoundCornerSize = 0.4F;

        public FlowConnector(Diagram diagram, ConnectorOrientation orientation, Cell start, Cell finish, bool arrowVisible)
            : base(diagram, orientation, start, finish, arrowVisible) { }
        public FlowConnector(Diagram diagram, ConnectorOrientation orientation, Cell start, Cell finish, bool arrowVisible, Color connectorColor)
            : this(diagram, orientation, start, finish, arrowVisible)
        {
            ConnectorColor = connectorColor;
        }

        #region Layoout

        /// <summary>
        /// Rebuilds LinePath and ArrowPath for the current orientation; an orientation without a
        /// case leaves both paths as they were. These layout methods only append to OverlapedCells
        /// and never clear it.
        /// </summary>
        public void PerformLayout()
        {
            switch (ConnectorOrientation)
            {
                case ConnectorOrientation.Horizontal:
                    LayoutHorizontalConnector();
                    break;
                case ConnectorOrientation.Vertical:
                    LayoutVerticalConnector();
                    break;
                case ConnectorOrientation.VerticalStepRight:
                    LayoutVerticalStepConnector();
                    break;
            }
        }

        private void LayoutHorizontalConnector()
        {
            // The route runs along the start cell's row and detours through the row above
            // (rowIndex - 1), so a shape between the ends requires a row above the start row.
            int rowIndex = Site.Rows.IndexOf(Start.Row);
            // Without a shape, the line starts at the left middle of the start cell. With a shape,
            // x and y centre the shape in the cell and add the anchor's x and y.
            var startPoint = Start.Shape == null ?
                new PointF(Start.Bounds.X, Start.Bounds.Y + Start.Bounds.Height/2) : // No shape in the cell
                new PointF(Start.Bounds.X + Start.Bounds.Width/2 - Start.Shape.Size.Width/2 + Start.Shape.RightAnchor.Location.X,
                           Start.Bounds.Y + Start.Bounds.Height/2 - Start.Shape.Size.Height/2 + Start.Shape.RightAnchor.Location.Y);

            var finishPoint = Finish.Shape == null ?
                new PointF(Finish.Bounds.X, Finish.Bounds.Y + Finish.Bounds.Height/2) : // No shape in the cell
                new PointF(Finish.Bounds.X + Finish.Bounds.Width/2 - Finish.Shape.Size.Width/2 + Finish.Shape.LeftAnchor.Location.X,
                           Finish.Bounds.Y + Finish.Bounds.Height/2 - Finish.Shape.Size.Height/2 + Finish.Shape.LeftAnchor.Location.Y);
            // Baseline y that every straight run returns to. Example: cell Y=10, Height=4, shape
            // height 2, anchor y=1 gives y = 10 + 2 - 1 + 1 = 12.
            float y = startPoint.Y;
            // Arc diameter in pixels, taken from the width of a converted square two corner radii
            // wide.
            int cornerSize = Site.Convert(new SizeF(RoundCornerSize*2, RoundCornerSize*2)).Width;
            LinePath.Reset();
            // Set when the previous column climbed over a shape but could not drop back because
            // another shape follows right after it; the next column then stays on the raised line
            // in the row above.
            bool skipPrevCell = false;
            // Only columns strictly between start and finish are visited, so adjacent cells get
            // just the closing segment.
            for (int colIndex = Site.Columns.IndexOf(Start.Column) + 1;
                 colIndex < Site.Columns.IndexOf(Finish.Column);
                 colIndex++)
            {
                var cell = Site.Columns[colIndex][rowIndex];
                var cellHasShape = cell.Shape != null;
                // The start-row cell is recorded before any switch to the row above, so
                // OverlapedCells holds baseline cells even while the line runs raised.
                OverlapedCells.Add(cell);
                if (skipPrevCell)
                {
                    cell = Site.Columns[colIndex][rowIndex - 1];
                }
                // offset is the height of this column's run: the baseline y, or the raised line
                // half a cell height plus one corner diameter above it. Example: y=12, Height=4
                // gives 12 - 2 - 0.8 = 9.2.
                float offset = skipPrevCell ? (y - Start.Bounds.Height / 2 - RoundCornerSize * 2) : y;
                // The run stops StepSize plus one corner radius before the cell's left edge, which
                // leaves room for the first turn.
                PointF nextPoint = new PointF(cell.Bounds.X - StepSize - RoundCornerSize, offset);
                LinePath.AddLine(Site.Convert(startPoint), Site.Convert(nextPoint));
                startPoint = nextPoint;
                // A shape sits on the baseline and the line is not already raised, so the line
                // climbs: it turns up with an arc, rises to the raised line, and turns right with
                // a second arc. Later measurements in this column then use the cell above.
                if (cellHasShape && !skipPrevCell)
                {
                    offset = y - Start.Bounds.Height / 2 - RoundCornerSize * 2;
                    LinePath.AddArc(Site.Convert(startPoint).X - cornerSize / 2, Site.Convert(startPoint).Y - cornerSize,
                        cornerSize, cornerSize, 90, -90);
                    startPoint = new PointF(cell.Bounds.X - StepSize, y - StepSize);
                    nextPoint = new PointF(startPoint.X, offset + RoundCornerSize);
                    LinePath.AddLine(Site.Convert(startPoint), Site.Convert(nextPoint));
                    startPoint = nextPoint;
                    LinePath.AddArc(Site.Convert(startPoint).X, Site.Convert(startPoint).Y - cornerSize / 2, cornerSize, cornerSize, 180, 90);
                    startPoint = new PointF(startPoint.X + StepSize, startPoint.Y - StepSize);
                    cell = Site.Columns[colIndex][rowIndex - 1];
                }
                // Default end of this column's run: StepSize past the cell's right edge at the
                // current height.
                nextPoint = new PointF(cell.Bounds.Right + StepSize, offset);
                // A hop is drawn for the first non-horizontal connector that has already recorded
                // this cell, unless the cell's shape terminates flow. The hop is a half ellipse,
                // one cell wide, that bulges above the line, and the line resumes one grid unit
                // further right.
                foreach (Connector connector in Site.Connectors)
                {
                    if (connector != this && connector.ConnectorOrientation != ConnectorOrientation.Horizontal &&
                        connector.IntersectsWith(cell) && connector.OverlapedCells.Contains(cell))
                    {
                        if (cell.Shape == null || !cell.Shape.TerminateFlow)
                        {
                            // The hop begins half a unit left of the other connector's bottom
                            // anchor, so it is centred on that connector's line.
                            startPoint = new PointF(connector.Start.ShapeBounds.X + connector.Start.Shape.BottomAnchor.Location.X - 0.5f, offset);
                            LinePath.AddArc(Site.Convert(startPoint).X,Site.Convert(startPoint).Y - Site.CellSize.Height/2, Site.CellSize.Width,
                                Site.CellSize.Height, 180, 180);
                            startPoint = new PointF(startPoint.X + 1, offset);
                            break;
                        }
                    }
                }
                // int.MinValue marks a column without a shape. Otherwise this holds the count of
                // free columns before the next shape in this row (before the finish), or
                // int.MaxValue when no shape follows. Example: shape in column 3 and next shape in
                // column 5 gives 5 - 3 - 1 = 1.
                var nextColumnsFreeCellsCount = int.MinValue;
                if (cellHasShape)
                {
                    bool nextCellHasShape = false;
                    for (int colIndexNext = colIndex + 1; colIndexNext < Site.Columns.IndexOf(Finish.Column); colIndexNext++)
                    {
                        if (Site.Columns[colIndexNext][rowIndex].Shape != null)
                        {
                            nextColumnsFreeCellsCount = colIndexNext - colIndex - 1;
                            nextCellHasShape = true;
                            break;
                        }
                    }
                    if (!nextCellHasShape)
                        nextColumnsFreeCellsCount = int.MaxValue;
                }
                // The line drops back to the baseline right of the cell above, by a turn down, a
                // descent and a turn right. This happens after a shape with at least one free
                // column after it, or after a raised carry-over column that has no shape of its
                // own.
                if (cellHasShape || skipPrevCell)
                {
                    if ((nextColumnsFreeCellsCount == int.MinValue) || (nextColumnsFreeCellsCount >= 1))
                    {
                        cell = Site.Columns[colIndex][rowIndex - 1];
                        nextPoint = new PointF(cell.Bounds.Right + StepSize - RoundCornerSize, offset);
                        LinePath.AddLine(Site.Convert(startPoint), Site.Convert(nextPoint));
                        startPoint = nextPoint;
                        LinePath.AddArc(Site.Convert(startPoint).X - cornerSize / 2, Site.Convert(startPoint).Y, cornerSize, cornerSize, 270, 90);
                        startPoint = new PointF(startPoint.X + RoundCornerSize, startPoint.Y + RoundCornerSize);
                        nextPoint = new PointF(cell.Bounds.Right + StepSize, y - StepSize);
                        LinePath.AddLine(Site.Convert(startPoint), Site.Convert(nextPoint));
                        startPoint = nextPoint;
                        LinePath.AddArc(Site.Convert(startPoint).X, Site.Convert(startPoint).Y - cornerSize / 2, cornerSize, cornerSize, 180, -90);
                        startPoint = new PointF(startPoint.X + StepSize, startPoint.Y + RoundCornerSize);
                        skipPrevCell = false;
                        continue;
                    }
                }
                // Reaching this line after a shape or a raised column means the free count was 0,
                // so the line stays raised across the cell.
                nextPoint = new PointF(cell.Bounds.Right + StepSize, offset);
                LinePath.AddLine(Site.Convert(startPoint), Site.Convert(nextPoint));
                startPoint = nextPoint;
                // With the next shape directly adjacent, the next column continues on the raised
                // line instead of dropping and climbing again.
                if ((cellHasShape || skipPrevCell) && nextColumnsFreeCellsCount < 2)
                    skipPrevCell = true;
                else
                    skipPrevCell = false;
            }
            // The closing segment runs from wherever the loop left off to the finish point; the
            // arrowhead tip sits on the finish point.
            LinePath.AddLine(Site.Convert(startPoint), Site.Convert(finishPoint));
            CreateHorizontalArrow(finishPoint);
        }

        /// <summary>
        /// Draws a straight line from the start shape's bottom anchor to the finish shape's top
        /// anchor. Both cells must hold shapes, and each shape is centred in its cell.
        /// </summary>
        private void LayoutVerticalConnector()
        {
            var startPoint = new PointF(
                Start.Bounds.X + Start.Bounds.Width / 2 - Start.Shape.Size.Width / 2 + Start.Shape.BottomAnchor.Location.X,
                Start.Bounds.Y + Start.Bounds.Height / 2 - Start.Shape.Size.Height / 2 + Start.Shape.BottomAnchor.Location.Y);

            var finishPoint = new PointF(
                Finish.Bounds.X + Finish.Bounds.Width / 2 - Finish.Shape.Size.Width / 2 + Finish.Shape.TopAnchor.Location.X,
                Finish.Bounds.Y + Finish.Bounds.Height / 2 - Finish.Shape.Size.Height / 2 + Finish.Shape.TopAnchor.Location.Y);
            LinePath.Reset();
            LinePath.AddLine(Site.Convert(startPoint), Site.Convert(finishPoint));
            // These are the cells that horizontal connectors test when they decide where to draw a
            // hop.
            OverlapedCells.AddRange(GetIntersectingCells(startPoint, finishPoint));
            CreateVerticalArrow(finishPoint);
        }

        /// <summary>
        /// The rectangle spans both points whichever way the segment runs. The 0.1 padding gives a
        /// straight segment some extent along both axes.
        /// </summary>
        private List<Cell> GetIntersectingCells(PointF startPoint, PointF endPoint)
        {
            return GetIntersectingCells(new RectangleF(System.Math.Min(startPoint.X, endPoint.X), System.Math.Min(startPoint.Y, endPoint.Y),
                System.Math.Abs(endPoint.X - startPoint.X) + 0.1f,
                System.Math.Abs(endPoint.Y - startPoint.Y) + 0.1f));
        }

        /// <summary>
        /// Scans every cell of every row, so the cost grows with the whole grid and not with the
        /// segment length.
        /// </summary>
        private List<Cell> GetIntersectingCells(RectangleF rect)
        {
            var cells = new List<Cell>();
            foreach (Row row in Site.Rows)
            {
                foreach (Cell cell in row)
                {
                    if (cell.Bounds.IntersectsWith(rect))
                        cells.Add(cell);
                }
            }
            return cells;
        }

        /// <summary>
        /// Leaves the start shape's right anchor and turns down past the start cell's bottom edge.
        /// It then runs across to StepSize right of the finish shape's top anchor and turns down
        /// into that anchor: four segments joined by three rounded turns.
        /// </summary>
        private void LayoutVerticalStepConnector()
        {
            int cornerSize = Site.Convert(new SizeF(RoundCornerSize * 2, RoundCornerSize * 2)).Width;

            var startPoint = new PointF(
                Start.Bounds.X + Start.Bounds.Width / 2 - Start.Shape.Size.Width / 2 + Start.Shape.RightAnchor.Location.X,
                Start.Bounds.Y + Start.Bounds.Height / 2 - Start.Shape.Size.Height / 2 + Start.Shape.RightAnchor.Location.Y);

            var finishPoint = new PointF(
                Finish.Bounds.X + Finish.Bounds.Width / 2 - Finish.Shape.Size.Width / 2 + Finish.Shape.TopAnchor.Location.X,
                Finish.Bounds.Y + Finish.Bounds.Height / 2 - Finish.Shape.Size.Height / 2 + Finish.Shape.TopAnchor.Location.Y);
            LinePath.Reset();
            var nextPoint = new PointF(startPoint.X + StepSize - RoundCornerSize, startPoint.Y);
            LinePath.AddLine(Site.Convert(startPoint), Site.Convert(nextPoint));
            // An arc starting at 270 degrees and sweeping 90 turns the line from heading right to
            // heading down.
            LinePath.AddArc(Site.Convert(nextPoint).X - cornerSize / 2, Site.Convert(nextPoint).Y, cornerSize, cornerSize, 270, 90);
            var lastSegmentStartPoint = new PointF(nextPoint.X + RoundCornerSize, nextPoint.Y + RoundCornerSize);
            // The drop ends one corner radius above the level StepSize below the start cell's
            // bottom, which leaves room for the next turn.
            var lastSegmentEndPoint = new PointF(lastSegmentStartPoint.X, Start.Bounds.Bottom + StepSize - RoundCornerSize);
            LinePath.AddLine(Site.Convert(lastSegmentStartPoint), Site.Convert(lastSegmentEndPoint));
            // A quarter arc from 0 to 90 degrees bends the descent into the horizontal run.
            LinePath.AddArc(Site.Convert(lastSegmentEndPoint).X - cornerSize, Site.Convert(lastSegmentEndPoint).Y - cornerSize / 2,
                cornerSize, cornerSize, 0, 90);
            var nextLastSegmentStartPoint = new PointF(lastSegmentEndPoint.X - RoundCornerSize, lastSegmentEndPoint.Y + RoundCornerSize);
            var nextLastSegmentEndPoint = new PointF(finishPoint.X + StepSize, nextLastSegmentStartPoint.Y);
            LinePath.AddLine(Site.Convert(nextLastSegmentStartPoint), Site.Convert(nextLastSegmentEndPoint));
            // The negative sweep turns the horizontal run downward toward the finish anchor.
            LinePath.AddArc(Site.Convert(nextLastSegmentEndPoint).X - cornerSize / 2, Site.Convert(nextLastSegmentEndPoint).Y,
                cornerSize, cornerSize, 270, -90);
            var hookEndPoint = new PointF(nextLastSegmentEndPoint.X - RoundCornerSize, nextLastSegmentEndPoint.Y + RoundCornerSize);
            LinePath.AddLine(Site.Convert(hookEndPoint), Site.Convert(finishPoint));

            CreateVerticalArrow(finishPoint);
            // Each of the four segments adds its cells separately, so a cell crossed by two
            // segments is recorded twice.
            OverlapedCells.AddRange(GetIntersectingCells(startPoint, nextPoint));
            OverlapedCells.AddRange(GetIntersectingCells(lastSegmentStartPoint, lastSegmentEndPoint));
            OverlapedCells.AddRange(GetIntersectingCells(nextLastSegmentStartPoint, nextLastSegmentEndPoint));
            OverlapedCells.AddRange(GetIntersectingCells(hookEndPoint, finishPoint));
        }
        #endregion

        #region CreateArrow

        /// <summary>
        /// Builds a downward triangle whose tip is the finish point in pixels. Its base sits
        /// CellSize.Width/1.6 above the tip and spans CellSize.Width/4 to each side. Example: width
        /// 16 puts the base 10 px above the tip, 4 px either side.
        /// </summary>
        private void CreateVerticalArrow(PointF point)
        {
            ArrowPath.Reset();
            var OriginalPoint = Site.Convert(point);
            var point1 = new Point(OriginalPoint.X - (int)System.Math.Round((Site.CellSize.Width / 4f)),
                                   OriginalPoint.Y - (int)System.Math.Round((Site.CellSize.Width / 1.6f)));
            var point2 = new Point(OriginalPoint.X + (int)System.Math.Round((Site.CellSize.Width / 4f)),
                                   OriginalPoint.Y - (int)System.Math.Round((Site.CellSize.Width / 1.6f)));
            ArrowPath.AddLine(point1, point2);
            ArrowPath.AddLine(point2, OriginalPoint);
            ArrowPath.AddLine(OriginalPoint, point1);
        }

        /// <summary>
        /// Builds a rightward triangle whose tip is the finish point. Its base lies
        /// CellSize.Width/1.6 to the left and spans CellSize.Width/4 above and below.
        /// </summary>
        private void CreateHorizontalArrow(PointF point)
        {
            ArrowPath.Reset();
            var OriginalPoint = Site.Convert(point);
            var point1 = new Point(OriginalPoint.X - (int)System.Math.Round((Site.CellSize.Width / 1.6f)),
                                   OriginalPoint.Y - (int)System.Math.Round((Site.CellSize.Width / 4f)));
            var point2 = new Point(OriginalPoint.X - (int)System.Math.Round((Site.CellSize.Width / 1.6f)),
                                   OriginalPoint.Y + (int)System.Math.Round((Site.CellSize.Width / 4f)));
            ArrowPath.AddLine(point2, point1);
            ArrowPath.AddLine(point1, OriginalPoint);
            ArrowPath.AddLine(OriginalPoint, point2);
        }
        #endregion
    }
}
