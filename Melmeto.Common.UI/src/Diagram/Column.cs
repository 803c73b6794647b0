/*
 * Represents one diagram column holding cells indexed by row position, with hover tracking inside
 * its parent ColumnGroup. Its width is the widest shape among its cells, and it counts as empty
 * when no cell carries a shape. Entering its bounds marks the column and makes it the group's
 * SelectedElement. The group releases it again when the mouse moves to another column or leaves
 * all of them.
 */
namespace Melmeto.Common.UI.Diagram
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    public class Column : List<Cell>, IDiagramElement
    {
        private IDiagramElement selectedElement;
        /// <summary>
        /// Set on entry through AcquireCapture, and cleared only by ReleaseCapture, which the group
        /// calls.
        /// </summary>
        private bool MouseIsInElement;

        /* Settings */

        public bool IsEmpty
        {
            get
            {
                if (Count == 0)
                    return true;

                // A column whose cells are all null or have no Shape counts as empty; for example,
                // [null, cell without shape] gives true.
                bool empty = true;
                foreach (Cell cell in this)
                {
                    if (cell != null && cell.Shape != null)
                    {
                        empty = false;
                        break;
                    }
                }

                return empty;
            }
        }

        public float MarginLeft { get; set; }

        public float MarginRight { get; set; }

        public float Width
        {
            get
            {
                // The widest shape wins, so shapes 40 and 65 wide give 65; cells without a shape
                // are skipped, and a column with none gives 0. The loop reads cell.Shape directly,
                // so a null cell in the list makes it throw.
                float width = 0;

                foreach (Cell cell in this)
                    if (cell.Shape != null)
                        if (cell.Shape.Size.Width > width)
                            width = cell.Shape.Size.Width;
                
                return width;
            }
        }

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
        /// The group is the parent, so capture and selection go through it, while Site is the
        /// diagram used for coordinate conversion and indexing.
        /// </summary>
        public Column (Diagram site, ColumnGroup columnGroup)
        {
            Site = site;
            ParentElement = columnGroup;
            // Both margins start at 1.
            MarginLeft = 1;
            MarginRight = 1;
        }

        public int Index
        {
            get
            {
                // This is the position among all of the diagram's columns (Site.Columns), not
                // within the group; it is -1 when there is no site.
                return Site != null ? Site.Columns.IndexOf (this) : -1;
            }
        }

        public Cell this[Row row]
        {
            get
            {
                // Cells are stored in row order, so the cell for a row sits at row.Index; the list
                // is not grown, so a row index at or past Count makes List throw
                // ArgumentOutOfRangeException.
                return this[row.Index];
            }
            set
            {
                this[row.Index] = value;
            }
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
                if (!ReferenceEquals (selectedElement, value) && selectedElement != null)
                    selectedElement.ReleaseCapture ();
                selectedElement = value;
            }
        }

        public bool CheckMouseCapture(Point location)
        {
            // The point is compared with Bounds after Site.Convert, and leaving the bounds does
            // not clear the flag here.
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
            // A column never consumes a click.
            return false;
        }

        public void ReleaseCapture()
        {
            if (MouseIsInElement)
                MouseIsInElement = false;
        }

        public void AcquireCapture()
        {
            MouseIsInElement = true;
            // Registering with the group makes the group's SelectedElement setter release the
            // column selected before.
            ParentElement.SelectedElement = this;
        }

        public void Render(Graphics g, Rectangle clipRect)
        {
        }
    }
}
