/*
 * Groups rows into a band that sits directly under the Diagram in the mouse-tracking tree. It
 * passes pointer moves and clicks down to its rows and draws grid lines at its top and bottom
 * edges. Selection and capture follow the same pattern as Row: AcquireCapture makes the group the
 * diagram's SelectedElement, and the setter releases the previously selected child.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Melmeto.Common.UI.Diagram
{
    public class RowGroup : List<Row>, IDiagramElement
    {
        #region IDiagramElement Members

        public object Tag { get; set; }

        #endregion

        #region Properties

        public RectangleF Bounds { get; set; }
        #endregion

        public RowGroup(Diagram site)
        {
            Site = site;
            // The diagram is both the group's site and its parent, so AcquireCapture reports
            // selection straight to the diagram.
            ParentElement = site;
        }

        #region IDiagramElement Members

        public Diagram Site { get; private set; }

        public IDiagramElement ParentElement { get; private set; }

        public bool AcceptFocus
        {
            get { return false; }
        }

        /// <summary>
        /// Releases the previously selected row before replacing it; assigning the same row again
        /// has no effect.
        /// </summary>
        public IDiagramElement SelectedElement
        {
            get { return selectedElement; }
            set
            {
                if (!ReferenceEquals(selectedElement, value) && selectedElement != null)
                    selectedElement.ReleaseCapture();
                selectedElement = value;
            }
        }

        /// <summary>
        /// Every row is checked so each can track hover. If no row is hit, the selection is
        /// cleared, and the result depends only on the group's own bounds.
        /// </summary>
        public bool CheckMouseCapture(Point location)
        {
            var elementHit = false;
            foreach (Row row in this)
            {
                if (row.CheckMouseCapture(location))
                    elementHit = true;
            }
            if (!elementHit)
                SelectedElement = null;
            if (Site.Convert(Bounds).Contains(location))
            {
                if (!MouseIsInElement)
                    AcquireCapture();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rows are asked in order, and the first one that handles the click ends the search.
        /// </summary>
        public bool CheckMouseClick(Point location, MouseButtons mouseButtons, int clicks)
        {
            foreach (Row row in this)
            {
                if (row.CheckMouseClick(location, mouseButtons, clicks))
                    return true;
            }
            return false;
        }
        #endregion

        #region Private fields

        IDiagramElement selectedElement;
        bool MouseIsInElement;
        #endregion

        /// <summary>
        /// Cascades to the rows only while the group is captured.
        /// </summary>
        public void ReleaseCapture()
        {
            if (MouseIsInElement)
            {
                MouseIsInElement = false;
                foreach (Row row in this)
                    row.ReleaseCapture();
            }
        }

        public void AcquireCapture()
        {
            MouseIsInElement = true;
            (ParentElement).SelectedElement = this;
        }

        public void Render(Graphics g, Rectangle clipRect)
        {
            foreach (Row row in this)
            {
                row.Render(g, clipRect);
            }
            // If the row group intersects with clipping rectangle, repaint it
            if (Site.Convert(Bounds).IntersectsWith(clipRect))
            {
                Rectangle bounds = Site.Convert(Bounds);
                // The lines are drawn after the rows, so they lie over row content, and only when
                // the diagram has horizontal lines turned on.
                if (Site.HorizontalLinesVisible)
                {
                    using (Pen p = new Pen(Site.GridLineColor))
                    {
                        g.DrawLine(p, bounds.X, bounds.Y, bounds.Right, bounds.Y);
                        g.DrawLine(p, bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom);
                    }
                }
            }
        }
    }
}
