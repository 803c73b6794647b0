/*
 * Serves as the base for a line between two cells, drawn from two path objects that the
 * constructor creates empty: LinePath for the stroke and ArrowPath for an optional filled head.
 * Colors fall back to the diagram's connector colors unless set. While the diagram's focused cell
 * is the Start cell, the line is drawn twice as thick in the highlight color. Hover is detected
 * from the paths' bounding boxes, and a connector the mouse enters makes itself the diagram's
 * SelectedElement.
 */
namespace Melmeto.Common.UI.Diagram
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public abstract class Connector : IDiagramElement
    {
        /// <summary>
        /// Color.Empty means the connector has no color of its own, so the getters use the
        /// diagram's colors.
        /// </summary>
        private Color connectorColor = Color.Empty;
        private Color highlightedColor = Color.Empty;

        private IDiagramElement selectedElement;
        private bool MouseIsInElement;

        /* Settings */

        public ConnectorOrientation ConnectorOrientation { get; private set; } 

        public Cell Start {get; private set;} 

        public Cell Finish { get; private set; } 

        public RectangleF Bounds
        {
            get
            {
                // The box spans both cells, from their top-left to their bottom-right, and grows
                // by one unit on every side. For example, Start (10, 20, 30, 10) and Finish (100, 60,
                // 30, 10) give (10, 20, 120, 50), inflated to (9, 19, 122, 52). If Finish lies left
                // of or above Start, the box still has a positive size.
                RectangleF result = RectangleF.Union(Start.Bounds, Finish.Bounds);
                result.Inflate(1, 1);
                return result;
            }
        }

        public bool ArrowVisible { get; set; }

        public GraphicsPath LinePath { get; private set; }

        public GraphicsPath ArrowPath { get; private set; }

        public List<Cell> OverlapedCells { get; private set; }

        /// <summary>
        /// The passed cells that hold a shape, which a horizontal line detours round.
        /// </summary>
        public List<Cell> CrossedCells { get; private set; }

        public float LineThickness { get; set; }

        public Color ConnectorColor
        {
            get
            {
                // Assigning Color.Empty restores the diagram's color.
                return connectorColor.Equals (Color.Empty) ? Site.ConnectorColor : connectorColor;
            }
            set
            {
                connectorColor = value;
            }
        }

        public Color HighlightedColor
        {
            get
            {
                return highlightedColor.IsEmpty ? Site.ConnectorHighlightedColor : highlightedColor;
            }
            set
            {
                highlightedColor = value;
            }
        }

        /// <summary>
        /// The diagram is both Site and parent, LineThickness starts at 1 and the overlap list
        /// starts empty.
        /// </summary>
        public Connector (Diagram diagram, ConnectorOrientation orientation, Cell start, Cell finish, bool arrowVisible)
        {
            Site = diagram;
            ParentElement = diagram;
            ConnectorOrientation = orientation;
            Start = start;
            Finish = finish;
            ArrowVisible = arrowVisible;

            LineThickness = 1;
            OverlapedCells = new List<Cell> ();
            CrossedCells = new List<Cell>();

            // The setters are private, so the geometry has to be added into these same path
            // objects; while they stay empty, nothing is drawn and nothing is hit.
            LinePath = new GraphicsPath ();
            ArrowPath = new GraphicsPath ();
        }

        /// <summary>
        /// The default overlap test uses the padded Bounds box, so any cell within the span counts,
        /// not only one under the path; derived types can override it.
        /// </summary>
        public virtual bool IntersectsWith(Cell cell)
        {
            return cell.Bounds.IntersectsWith (Bounds);
        }

        /* IDiagramElement implementation */

        public Diagram Site { get; private set; }

        public IDiagramElement ParentElement { get; private set; }

        public IDiagramElement SelectedElement
        {
            get
            {
                return selectedElement;
            }
            set
            {
                if (!ReferenceEquals (selectedElement, value) && selectedElement != null)
                    selectedElement.ReleaseCapture ();
                selectedElement = value;
            }
        }

        public bool AcceptFocus { get { return false; } }

        public bool CheckMouseCapture(Point location)
        {
            // Hit testing uses each path's bounding box rather than the stroke, and it skips
            // Site.Convert, so the paths must be in the same coordinates as the mouse point.
            if (LinePath.GetBounds ().Contains (location) || ArrowPath.GetBounds ().Contains (location))
            {
                if (!MouseIsInElement)
                    AcquireCapture ();
                return true;
            }

            return false;
        }

        public bool CheckMouseClick(Point location, MouseButtons mouseButtons, int clicks)
        {
            return false;
        }

        public void ReleaseCapture()
        {
            if (MouseIsInElement)
            {
                MouseIsInElement = false;
            }
        }

        public void AcquireCapture()
        {
            MouseIsInElement = true;
            // Makes this connector the diagram's SelectedElement once the mouse enters it.
            ParentElement.SelectedElement = this;
        }

        public void Render(Graphics g, Rectangle clipRect)
        {
            // These modes stay set on g for anything drawn after the connector.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.High;

            Color color;
            float width = LineThickness;
            // The highlight follows the Start cell only, so focus on Finish leaves the line in its
            // normal color. A thickness of 1.5, for example, becomes a 3-unit highlighted stroke.
            if (Site.FocusedCell == Start)
            {
                width *= 2;
                color = HighlightedColor;
            }
            else
                color = ConnectorColor;

            using (Pen pen = new Pen(color, width))
                g.DrawPath(pen, LinePath);

            if (ArrowVisible)
            {
                // The arrow head is filled in the same color as the line, so it is highlighted
                // along with it.
                using (SolidBrush brush = new SolidBrush(color))
                    g.FillPath(brush, ArrowPath);
            }
        }
    }
}
