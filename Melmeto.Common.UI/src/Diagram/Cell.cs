/*
 * Represents one grid position. It belongs to a Row, kept as its ParentElement, and to a Column,
 * has bounds in cell units, and may hold a Shape that gets its focus test, mouse handling and
 * drawing. Hover is tracked by MouseIsInElement: CheckMouseCapture calls AcquireCapture the first
 * time the pointer is inside, which registers the cell as its row's selected element, and
 * ReleaseCapture clears the flag again.
 */
using System.Drawing;
using System;
using System.Windows.Forms;

namespace Melmeto.Common.UI.Diagram
{
    public class Cell : IDiagramElement
    {
        private IDiagramElement selectedElement;
        private bool MouseIsInElement;

        public Shape Shape { get; set; }
        public Row Row
        {
            get
            {
                return this.ParentElement as Row;
            }
        }

        /// <summary>
        /// A shape decides for itself; an empty cell accepts focus only when Visible is true, and
        /// Visible starts false.
        /// </summary>
        public bool AcceptFocus
        {
            get 
            {
                if (Shape != null)
                {
                    return Shape.AcceptFocus;
                }
                else
                {
                    return Visible;
                }
            }
        }

        public Column Column { get; private set; }

        public bool IsEmpty
        {
            get { return Shape == null; }
        }

        public int RowSpan { get; set; }
        public int ColumnSpan { get; set; }

        public RectangleF Bounds { get; set; }

        /// <summary>
        /// Bounds grown by 0.3 units on each side horizontally and 0.6 vertically: (2, 3, 1, 1)
        /// becomes (1.7, 2.4, 1.6, 2.2), or (27, 38, 25, 35) pixels with 16-pixel cells.
        /// </summary>
        public RectangleF SelectionBounds
        {
            get
            {
                RectangleF result = Bounds;
                result.Inflate(0.3f, 0.6f);
                return result;
            }
        }
        /// <summary>
        /// Centres a sized shape in Bounds: Bounds (0, 0, 4, 2) with a 2 x 1 shape gives (1, 0.5,
        /// 2, 1).
        /// </summary>
        public virtual RectangleF ShapeBounds
        {
            get
            {
                if (Shape == null || Shape.Size.IsEmpty)
                    return Bounds;
                else
                {
                    return new RectangleF(
                        Bounds.Left + (Bounds.Width / 2) - (Shape.Size.Width / 2),
                        Bounds.Top + (Bounds.Height / 2) - (Shape.Size.Height / 2),
                        Shape.Size.Width,
                        Shape.Size.Height);
                }
            }
        }

        public bool Visible { get; set; }

        public object Tag { get; set; }

        public Cell(Diagram site, Row row, Column column, Shape shape)
        {
            Site = site;
            Shape = shape;
            this.ParentElement = row;
            this.Column = column;

            RowSpan = 1;
            ColumnSpan = 1;
        }

        public Cell(Diagram site, Row row, Column column)
            : this(site, row, column, null)
        {
        }

        public Diagram Site
        {
            get;
            private set;
        }

        public IDiagramElement ParentElement
        {
            get;
            private set;
        }

        public IDiagramElement SelectedElement 
        { 
            get
            {
                return selectedElement;
            }
            set
            {
                if (!object.ReferenceEquals(selectedElement, value) && selectedElement != null)
                    selectedElement.ReleaseCapture();
                selectedElement = value;
            }
        }

        /// <summary>
        /// The shape is tried first; if it takes nothing, the cell's own selected element is
        /// cleared. The cell then counts as hit when the pixel location lies in its bounds or the
        /// shape took it, and it captures only on first entry.
        /// </summary>
        public bool CheckMouseCapture(Point location)
        {
            bool result = false;

            if (Shape != null && Shape.CheckMouseCapture(location))
                result = true;
            
            if (!result)
                SelectedElement = null;

            if (Site.Convert(Bounds).Contains(location) || result)
            {
                if (!MouseIsInElement)
                    AcquireCapture();

                return true;
            }
            return false;
        }

        public bool CheckMouseClick(Point location, MouseButtons mouseButtons, int clicks)
        {
            if (Shape != null && Shape.CheckMouseClick(location, mouseButtons, clicks))
                return true;

            return false;
        }

        public void ReleaseCapture()
        {
            if (MouseIsInElement)
            {
                MouseIsInElement = false;
                if (Shape != null)
                    Shape.ReleaseCapture();
            }
        }

        public void AcquireCapture()
        {
            MouseIsInElement = true;
            ParentElement.SelectedElement = this;
        }

        public void Render(Graphics g, Rectangle clipRect)
        {
            if (Shape != null)
                Shape.Render(g, clipRect);
        }
    }
}
