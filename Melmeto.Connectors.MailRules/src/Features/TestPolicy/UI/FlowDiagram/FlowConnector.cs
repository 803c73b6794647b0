/*
 * Builds the line and arrowhead for one connector between two grid cells, working in diagram units
 * and turning each point into pixels with Site.Convert. PerformLayout picks a routine by
 * orientation. A horizontal run detours around shapes in the cells it passes and hops over
 * vertical connectors crossing it; a vertical one drops straight from a bottom anchor to a top
 * anchor; a stepped one goes from a right anchor down and across to a top anchor. Each routine
 * fills LinePath and ArrowPath and adds the cells it passes to OverlapedCells. The horizontal
 * detour reads other connectors' OverlapedCells, so hops appear only over connectors already laid
 * out.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Melmeto.Common.UI.Diagram;
using System;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class FlowConnector : Connector
    {
        public FlowConnector(Diagram diagram, ConnectorOrientation orientation, Cell start, Cell finish, bool arrowVisible) : 
            base(diagram, orientation, start, finish, arrowVisible)
        {
        }

        /// <summary>
        /// Orientations without a case leave both paths as they were.
        /// </summary>
        public void PerformLayout()
        {
            switch(ConnectorOrientation)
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
                default:
                    break;
            }
        }

        private void LayoutHorizontalConnector()
        {
            int startRow = Site.Rows.IndexOf(Start.Row);

            // Walks the cells strictly between the two columns in the start row; start column 1
            // and finish column 4 visit columns 2 and 3, and adjacent or reversed columns visit
            // none.
            for (int cellIndex = Site.Columns.IndexOf(Start.Column) + 1;
                cellIndex < Site.Columns.IndexOf(Finish.Column);
                cellIndex++)
            {
                Cell cell = Site.Columns[cellIndex][startRow];
                OverlapedCells.Add(cell);
                // Every passed cell counts as overlapped, but only cells holding a shape count as
                // crossed and force the detour below.
                if (cell.Shape != null) CrossedCells.Add(cell);
            }

            Cell firstCell = null;
            Cell lastCell = null;

            // Both values are in diagram units: StepSize is how far each bend shifts the line, and
            // RoundCornerSize is the corner radius.
            const float StepSize = 0.4f;
            const float RoundCornerSize = 0.4f;

            PointF startPoint;
            // With no shape, the line starts at the cell's left edge at mid-height. With a shape,
            // x is the cell centre minus half the shape width plus the right anchor's x, and y is
            // the cell centre minus half the shape height plus the left anchor's y, so cell Y 10,
            // height 4, shape height 2 and anchor y 1 give 12.
            if (Start.Shape == null)
                startPoint = new PointF(Start.Bounds.X, Start.Bounds.Y + Start.Bounds.Height / 2);
            else
                startPoint = new PointF(Start.Bounds.X + Start.Bounds.Width / 2 - Start.Shape.Size.Width / 2 + Start.Shape.RightAnchor.Location.X, Start.Bounds.Y + Start.Bounds.Height / 2 - Start.Shape.Size.Height / 2 + Start.Shape.LeftAnchor.Location.Y);

            PointF finishPoint;
            if (Finish.Shape == null)
                finishPoint = new PointF(Finish.Bounds.X, Finish.Bounds.Y + Finish.Bounds.Height / 2);
            else
                finishPoint = new PointF(Finish.Bounds.X + Finish.Bounds.Width / 2 - Finish.Shape.Size.Width / 2 + Finish.Shape.LeftAnchor.Location.X, Finish.Bounds.Y + Finish.Bounds.Height / 2 - Finish.Shape.Size.Height / 2 + Finish.Shape.LeftAnchor.Location.Y);

            LinePath.ClearMarkers();

            // With no shape in the start cell, this branch enters at the start point's height.
            if (CrossedCells.Count > 0)
            {
                int size = Site.Convert(new SizeF(RoundCornerSize * 2, RoundCornerSize * 2)).Width;

                firstCell = CrossedCells[0];
                lastCell = CrossedCells[CrossedCells.Count - 1];

                float entryY = Start.Shape == null ? startPoint.Y : Start.Bounds.Y + Start.Bounds.Height / 2 - Start.Shape.Size.Height / 2 + Start.Shape.RightAnchor.Location.Y;

                // The detour runs to just before the first crossed cell, curves up, climbs above
                // the row and turns right; with the first crossed cell at x 20, entryY 12 and row
                // height 4, the climb runs at x 19.6 and ends at y 9.6.
                PointF startEntryMiddlePoint = new PointF(firstCell.Bounds.X - StepSize - RoundCornerSize, entryY);
                LinePath.AddLine(Site.Convert(startPoint), Site.Convert(startEntryMiddlePoint));
                LinePath.AddArc(Site.Convert(startEntryMiddlePoint).X - size / 2, Site.Convert(startEntryMiddlePoint).Y - size, size, size, 90, -90);

                PointF startEntryTopMiddlePoint = new PointF(firstCell.Bounds.X - StepSize, entryY - StepSize);
                PointF firstMapPoint = new PointF(startEntryTopMiddlePoint.X, entryY - firstCell.Row.Height / 2 - RoundCornerSize * 2 + StepSize);
                LinePath.AddLine(Site.Convert(startEntryTopMiddlePoint), Site.Convert(firstMapPoint));
                LinePath.AddArc(Site.Convert(firstMapPoint).X, Site.Convert(firstMapPoint).Y - size / 2, size, size, 180, 90);

                // The top run starts one step right of and above the climb's end, at the level
                // lineY below: (20, 9.2) in the example above.
                PointF lineStart = new PointF(firstMapPoint.X + StepSize, firstMapPoint.Y - StepSize);
                
                foreach (Cell cell in CrossedCells)
                {
                    // The cell directly above the crossed one, so the crossed cell needs a row
                    // above it.
                    Cell upperCell = cell.Column[Site.Rows.IndexOf(cell.Row) - 1];
                    foreach (Connector connector in Site.Connectors)
                    {
                        float lineY = entryY - firstCell.Row.Height / 2 - RoundCornerSize * 2;
                        // A connector that reaches the cell above and also overlaps this cell
                        // crosses the top run, so the run stops 0.5 units left of that connector's
                        // start-shape bottom anchor, draws a half circle one cell wide that arches
                        // over the top, and resumes 1 unit right of where it stopped; an anchor at
                        // x 30 stops the run at 29.5 and resumes it at 30.5.
                        if (connector.IntersectsWith(upperCell) && connector.OverlapedCells.Contains(cell))
                        {
                            PointF lineEnd = new PointF(connector.Start.ShapeBounds.X + connector.Start.Shape.BottomAnchor.Location.X - 0.5f, lineY);
                            LinePath.AddLine(Site.Convert(lineStart), Site.Convert(lineEnd));

                            lineStart = new PointF(lineEnd.X + 1, lineY);

                            LinePath.AddArc(
                                Site.Convert(lineEnd).X,
                                Site.Convert(lineEnd).Y - Site.CellSize.Height / 2,
                                Site.CellSize.Width,
                                Site.CellSize.Height,
                                180,
                                180);
                        }
                    }
                }
                
                // The run ends at the last crossed cell's right edge (StepSize minus
                // RoundCornerSize is zero), curves down, drops to one step above entryY and curves
                // right into the finish point.
                PointF lastMapPoint = new PointF(lastCell.Bounds.Right + StepSize - RoundCornerSize, entryY - firstCell.Row.Height / 2 - RoundCornerSize * 2);
                LinePath.AddLine(Site.Convert(lineStart), Site.Convert(lastMapPoint));
                LinePath.AddArc(Site.Convert(lastMapPoint).X - size / 2, Site.Convert(lastMapPoint).Y, size, size, 270, 90);

                PointF lastPointStart = new PointF(lastMapPoint.X + StepSize, lastMapPoint.Y + StepSize);
                PointF lastPointEnd = new PointF(lastCell.Bounds.Right + StepSize, entryY - StepSize);
                LinePath.AddLine(Site.Convert(lastPointStart), Site.Convert(lastPointEnd));

                LinePath.AddArc(
                    Site.Convert(lastPointEnd).X,
                    Site.Convert(lastPointEnd).Y - size / 2,
                    size,
                    size,
                    180,
                    -90);

                PointF endPoint = new PointF(lastPointEnd.X + StepSize, lastPointEnd.Y + StepSize);
                LinePath.AddLine(Site.Convert(endPoint), Site.Convert(finishPoint));
            }
            else
            {
                LinePath.AddLine(Site.Convert(startPoint), Site.Convert(finishPoint));
            }

            // The arrowhead always sits at the finish point, with or without a detour.
            CreateHorizontalArrow(finishPoint);
        }

        private void LayoutVerticalConnector()
        {
            // Both anchors are placed with their shapes centred in their cells, so both cells need
            // a shape; cell X 0, cell width 10, shape width 8 and anchor x 4 give x 5.
            PointF startPoint = new PointF(Start.Bounds.X + Start.Bounds.Width / 2 - Start.Shape.Size.Width / 2 + Start.Shape.BottomAnchor.Location.X, Start.Bounds.Y + Start.Bounds.Height / 2 - Start.Shape.Size.Height / 2 + Start.Shape.BottomAnchor.Location.Y);
            PointF finishPoint = new PointF(Finish.Bounds.X + Finish.Bounds.Width / 2 - Finish.Shape.Size.Width / 2 + Finish.Shape.TopAnchor.Location.X, Finish.Bounds.Y + Finish.Bounds.Height / 2 - Finish.Shape.Size.Height / 2 + Finish.Shape.TopAnchor.Location.Y);

            LinePath.ClearMarkers();
            LinePath.AddLine(Site.Convert(startPoint), Site.Convert(finishPoint));
            OverlapedCells.AddRange(GetIntersectingCells(startPoint, finishPoint));

            CreateVerticalArrow(finishPoint);
        }

        private List<Cell> GetIntersectingCells(PointF startPoint, PointF endPoint)
        {
            // The 0.1 padding makes a segment lying exactly on a cell's left or top edge still
            // count for that cell; the rectangle spans both points whichever way the segment runs.
            return GetIntersectingCells(new RectangleF(Math.Min(startPoint.X, endPoint.X), Math.Min(startPoint.Y, endPoint.Y), Math.Abs(endPoint.X - startPoint.X) + 0.1f, Math.Abs(endPoint.Y - startPoint.Y) + 0.1f));
        }

        private List<Cell> GetIntersectingCells(RectangleF rect)
        {
            List<Cell> cells = new List<Cell>();

            foreach (Row row in Site.Rows)
            {
                foreach (Cell cell in row)
                {
                    if (cell.Bounds.IntersectsWith(rect))
                    {
                        cells.Add(cell);
                    }
                }
            }
            return cells;
        }

        /// <summary>
        /// The path leaves the right anchor, curves down to the start cell's bottom edge, runs
        /// along a line one step lower and curves down into the top anchor. StepSize minus
        /// RoundCornerSize is zero, so with the right anchor at (8, 5) and Start.Bounds.Bottom 6,
        /// the descent runs at x 8.4 from 5.4 to 6, the run at y 6.4 from x 8 to the finish x plus
        /// 0.4, and the last drop at the finish x.
        /// </summary>
        private void LayoutVerticalStepConnector()
        {
            const float StepSize = 0.4f;
            const float RoundCornerSize = 0.4f;

            int size = Site.Convert(new SizeF(RoundCornerSize * 2, RoundCornerSize * 2)).Width;

            PointF startPoint = new PointF(Start.Bounds.X + Start.Bounds.Width / 2 - Start.Shape.Size.Width / 2 + Start.Shape.RightAnchor.Location.X, Start.Bounds.Y + Start.Bounds.Height / 2 - Start.Shape.Size.Height / 2 + Start.Shape.RightAnchor.Location.Y);
            PointF finishPoint = new PointF(Finish.Bounds.X + Finish.Bounds.Width / 2 - Finish.Shape.Size.Width / 2 + Finish.Shape.TopAnchor.Location.X, Finish.Bounds.Y + Finish.Bounds.Height / 2 - Finish.Shape.Size.Height / 2 + Finish.Shape.TopAnchor.Location.Y);

            LinePath.ClearMarkers();

            PointF startEntryMiddlePoint = new PointF(startPoint.X + StepSize - RoundCornerSize, startPoint.Y);
            LinePath.AddLine(Site.Convert(startPoint), Site.Convert(startEntryMiddlePoint));
            LinePath.AddArc(Site.Convert(startEntryMiddlePoint).X - size / 2, Site.Convert(startEntryMiddlePoint).Y, size, size, 270, 90);

            PointF startEntryTopMiddlePoint = new PointF(startEntryMiddlePoint.X + StepSize, startEntryMiddlePoint.Y + StepSize);
            PointF firstMapPoint = new PointF(startEntryTopMiddlePoint.X, Start.Bounds.Bottom + StepSize - RoundCornerSize);
            LinePath.AddLine(Site.Convert(startEntryTopMiddlePoint), Site.Convert(firstMapPoint));
            LinePath.AddArc(Site.Convert(firstMapPoint).X - size, Site.Convert(firstMapPoint).Y - size / 2, size, size, 0, 90);

            PointF endEntryBottomMiddlePoint = new PointF(firstMapPoint.X - StepSize, firstMapPoint.Y + StepSize);
            PointF endEntryEndMiddlePoint = new PointF(finishPoint.X + StepSize, endEntryBottomMiddlePoint.Y);
            LinePath.AddLine(Site.Convert(endEntryBottomMiddlePoint), Site.Convert(endEntryEndMiddlePoint));
            LinePath.AddArc(Site.Convert(endEntryEndMiddlePoint).X - size / 2, Site.Convert(endEntryEndMiddlePoint).Y, size, size, 270, -90);

            PointF endEntryEndBottomMiddlePoint = new PointF(endEntryEndMiddlePoint.X - StepSize, endEntryEndMiddlePoint.Y + StepSize);

            LinePath.AddLine(Site.Convert(endEntryEndBottomMiddlePoint), Site.Convert(finishPoint));

            CreateVerticalArrow(finishPoint);

            // Only the four straight segments are recorded; the corner arcs add no cells.
            OverlapedCells.AddRange(GetIntersectingCells(startPoint, startEntryMiddlePoint));
            OverlapedCells.AddRange(GetIntersectingCells(startEntryTopMiddlePoint, firstMapPoint));
            OverlapedCells.AddRange(GetIntersectingCells(endEntryBottomMiddlePoint, endEntryEndMiddlePoint));
            OverlapedCells.AddRange(GetIntersectingCells(endEntryEndBottomMiddlePoint, finishPoint));
        }

        /// <summary>
        /// A closed triangle with its tip on the point and its base above it; a cell width of 16
        /// gives a base from x - 4 to x + 4, ten pixels above the tip.
        /// </summary>
        private void CreateVerticalArrow(PointF point)
        {
            ArrowPath.ClearMarkers();

            Point endPoint = Site.Convert(point);
            Point startPoint = new Point(endPoint.X - (int)Math.Round(Site.CellSize.Width / 4f), endPoint.Y - (int)Math.Round(Site.CellSize.Width / 1.6f));
            Point secondPoint = new Point(endPoint.X + (int)Math.Round(Site.CellSize.Width / 4f), endPoint.Y - (int)Math.Round(Site.CellSize.Width / 1.6f));

            ArrowPath.AddLine(startPoint, secondPoint);
            ArrowPath.AddLine(secondPoint, endPoint);
            ArrowPath.AddLine(endPoint, startPoint);
        }

        /// <summary>
        /// The same triangle turned to point right, with its base left of the tip; both sizes come
        /// from the cell width.
        /// </summary>
        private void CreateHorizontalArrow(PointF point)
        {
            ArrowPath.ClearMarkers();

            Point endPoint = Site.Convert(point);
            Point startPoint = new Point(endPoint.X - (int)Math.Round(Site.CellSize.Width / 1.6f), endPoint.Y - (int)Math.Round(Site.CellSize.Width / 4f));
            Point secondPoint = new Point(endPoint.X - (int)Math.Round(Site.CellSize.Width / 1.6f), endPoint.Y + (int)Math.Round(Site.CellSize.Width / 4f));

            ArrowPath.AddLine(secondPoint, startPoint);
            ArrowPath.AddLine(startPoint, endPoint);
            ArrowPath.AddLine(endPoint, secondPoint);
        }
    }
}
