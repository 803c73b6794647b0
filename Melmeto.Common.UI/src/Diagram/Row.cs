/*
 * Holds the cells of one horizontal band of the grid. It is one level of the mouse-tracking tree
 * in which a RowGroup holds rows and a row holds cells. Pointer moves go through CheckMouseCapture
 * to every cell. An element under the pointer calls AcquireCapture, which makes it its parent's
 * SelectedElement, and that setter releases the previously selected sibling, so at most one child
 * per level holds capture. Clicks go to the cells in order until one reports that it handled the
 * click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Melmeto.Common.UI.Diagram
{
    public class Row : List<Cell>, IDiagramElement
    {
        #region Properties
        /// <summary>
        /// True when the row has no cells or when every cell is null or empty; null entries are
        /// skipped.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (Count == 0) return true;
                var isEmpty = true;
                foreach (Cell cell in this)
                {
                    if (cell != null && !cell.IsEmpty)
                    {
                        isEmpty = false;
                        break;
                    }
                }
                return isEmpty;
            }
        }

        public float MarginTop { get; set; }

        public float MarginBottom { get; set; }
        #endregion

        /// <summary>
        /// Height of the tallest shape in the row, or 0 without shapes; margins are not included.
        /// </summary>
        public float Height
        {
            get
            {
                var height = 0f;
                foreach (Cell cell in this)
                {
                    if (cell.Shape != null)
                    {
                        if (cell.Shape.Size.Height > height)
                            height = cell.Shape.Size.Height;
                    }
                }
                return height;
            }
        }
        #region IDiagramElement Members
        public RectangleF Bounds { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// -1 when the row has no diagram, otherwise the row's position in Site.Rows.
        /// </summary>
        public int Index
        {
            get
            {
                if (Site != null)
                    return Site.Rows.IndexOf(this);
                return -1;
            }
        }

        /// <summary>
        /// Looks a cell up by the column's Index, which must be within the row's Count.
        /// </summary>
        public Cell this[Column column]
        {
            get { return this[column.Index]; }
            set { this[column.Index] = value; }
        }

        public Row(Diagram site, RowGroup rowGroup)
        {
            Site = site;
            ParentElement = rowGroup;
            // Each new row starts with one grid unit of margin above and below.
            MarginTop = 1;
            MarginBottom = 1;
        }

        public Diagram Site { get; private set; }

        public IDiagramElement ParentElement { get; private set; }

        public bool AcceptFocus
        {
            get { return false; }
        }

        /// <summary>
        /// Releases the previously selected child before replacing it; setting the same element
        /// again releases nothing.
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
        /// Every cell is checked without stopping early, so each can update its own hover state. If
        /// no cell is hit, the selection is cleared, which releases the last captured cell. The
        /// return value depends only on whether the pointer is inside the row's own bounds.
        /// </summary>
        public bool CheckMouseCapture(Point location)
        {
            var elementHit = false;
            foreach (Cell cell in this)
            {
                if (cell.CheckMouseCapture(location))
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

        public bool CheckMouseClick(Point location, MouseButtons mouseButtons, int clicks)
        {
            foreach (Cell cell in this)
            {
                if (cell.CheckMouseClick(location, mouseButtons, clicks))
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
        /// Cascades to the cells only while the row is captured, so releasing an already released
        /// row does nothing.
        /// </summary>
        public void ReleaseCapture()
        {
            if (MouseIsInElement)
            {
                MouseIsInElement = false;
                foreach (Cell cell in this)
                    cell.ReleaseCapture();
            }
        }

        public void AcquireCapture()
        {
            MouseIsInElement = true;
            (ParentElement).SelectedElement = this;
        }


        /// <summary>
        /// Each cell's bounds grow by 2 grid units on every side before the clip test, so a cell
        /// just outside the clip rectangle is still redrawn.
        /// </summary>
        public void Render(Graphics g, Rectangle clipRect)
        {
            foreach (Cell cell in this)
            {
                var cellBounds = cell.Bounds;
                cellBounds.Inflate(2, 2);
                if (Site.Convert(cellBounds).IntersectsWith(clipRect))
                    cell.Render(g, clipRect);
            }
        }
    }
}
