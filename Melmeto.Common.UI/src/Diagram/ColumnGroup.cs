/*
 * Treats a list of columns as one diagram element that tracks mouse hover for itself and its
 * columns and draws vertical borders at its left and right edges. In hit testing, every column
 * checks the point first, then the group checks its own Bounds after Site.Convert. A column that
 * captures the mouse makes itself the group's SelectedElement, and the setter releases the column
 * that was selected before.
 */
namespace Melmeto.Common.UI.Diagram
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public class ColumnGroup : List<Column>, IDiagramElement
    {
        /// <summary>
        /// The column that currently holds the mouse; replacing it through SelectedElement releases
        /// the previous one.
        /// </summary>
        private IDiagramElement selectedElement;
        /// <summary>
        /// True while the point is inside the group; AcquireCapture sets it and ReleaseCapture
        /// clears it.
        /// </summary>
        private bool MouseIsInElement;

        // allow the Diagram designer to store arbitrary user data here
        public Object Tag
        {
            get;
            set;
        }

        public RectangleF Bounds
        {
            get;
            set;
        }

        /// <summary>
        /// The diagram is both Site and ParentElement, so groups sit directly under the diagram.
        /// </summary>
        public ColumnGroup (Diagram site)
        {
            Site = site;
            ParentElement = site;
        }

        /* IDiagramElement implementation */

        public Diagram Site { get; private set; }

        public IDiagramElement ParentElement { get; private set; }

        public bool AcceptFocus { get { return false; } }

        public IDiagramElement SelectedElement
        {
            get
            {
                return selectedElement;
            }
            set
            {
                // The old selection is released only when a different element replaces it, so
                // reselecting the same column keeps its capture.
                if (!ReferenceEquals (selectedElement, value) && selectedElement != null)
                    selectedElement.ReleaseCapture ();
                selectedElement = value;
            }
        }

        public bool CheckMouseCapture(Point location)
        {
            bool capture = false;

            // The loop does not stop at the first hit, so every column updates its own state for
            // the point.
            foreach (Column column in this)
                if (column.CheckMouseCapture (location))
                    capture = true;

            // When no column contains the point, clearing the selection releases the column that
            // held it.
            if (!capture)
                SelectedElement = null;

            // The group answers true for any point inside its own converted bounds, even one
            // between columns, and AcquireCapture runs only on entry.
            if (Site.Convert (Bounds).Contains (location))
            {
                if (!MouseIsInElement)
                    AcquireCapture ();
                return true;
            }
            
            return false;
        }

        public bool CheckMouseClick(Point location, MouseButtons mouseButtons, int clicks)
        {
            // Offers the click to each column in order and stops at the first one that handles it.
            foreach (Column column in this)
                if (column.CheckMouseClick (location, mouseButtons, clicks))
                    return true;

            return false;
        }

        public void ReleaseCapture()
        {
            // Clears the group flag and every column's flag, but only if the group was marked as
            // entered.
            if (MouseIsInElement)
            {
                MouseIsInElement = false;
                foreach (Column column in this)
                    column.ReleaseCapture ();
            }
        }

        public void AcquireCapture()
        {
            // Only the flag is set; unlike Column and Connector, the group does not register
            // itself as its parent's SelectedElement.
            MouseIsInElement = true;            
        }

        public void Render(Graphics g, Rectangle clipRect)
        {
            // Columns are drawn first so the borders end up on top of them.
            foreach (Column column in this)
                column.Render (g, clipRect);

   	        Rectangle inflated = Site.Convert (Bounds);
            // Borders are drawn only when the group's rectangle meets the clip area and the
            // diagram has vertical lines turned on. Rectangle.Right is X + Width, so a converted
            // rectangle at X 10 with width 100 gets lines at x 10 and x 110.
            if (inflated.IntersectsWith (clipRect) && Site.VerticalLinesVisible)
            {
                using (Pen pen = new Pen(Site.GridLineColor))
                {
                    // Draw the left and right borders.
                    g.DrawLine (pen, inflated.X, inflated.Y, inflated.X, inflated.Bottom);    // left
                    g.DrawLine (pen, inflated.Right, inflated.Y, inflated.Right, inflated.Bottom);    // right
                }
            }
        }
    }
}
