/*
 * Hosts a grid diagram: row groups, rows, column groups, columns and connectors whose geometry is
 * kept in cell units and turned into pixels by the Convert overloads using CellSize. Subclasses
 * fill the lists. Painting, mouse hover and clicks are handed down to the groups and connectors,
 * while arrow and paging keys become Navigate calls that move FocusedCell across the Columns and
 * Rows lists. Setting FocusedCell scrolls the parent scrollable control until the cell shows,
 * raises FocusedCellChanged and repaints. The panel does not scroll itself: it relies on a
 * ScrollableControl parent, and it records that parent's scroll position at each paint so that
 * gaining focus can restore it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using DevComponents.DotNetBar;

namespace Melmeto.Common.UI.Diagram
{
    public abstract class Diagram : ScrollablePanel, IDiagramElement
    {
        /// <summary>
        /// Child element that last took mouse capture; it is changed through SelectedElement so the
        /// old one is released, except in Clear, which drops it without releasing.
        /// </summary>
        private IDiagramElement selectedElement;
        /// <summary>
        /// Backing field for FocusedCell; Navigate and Clear write it directly, which skips
        /// scrolling, the change event and repainting.
        /// </summary>
        private Cell focusedCell;

        /// <summary>
        /// Implemented by subclasses; nothing in this class calls it, so the caller decides when
        /// layout runs.
        /// </summary>
        public abstract void PerformDiagramLayout();

        /// <summary>
        /// Pixel size of one grid unit; every Convert overload scales by it, so overriding it
        /// rescales all drawing, hit testing and scrolling.
        /// </summary>
        public virtual SizeF CellSize
        {
            get { return new SizeF(16, 16); }
        }

        /// <summary>
        /// Rows and Columns are flat, ordered lists that Navigate indexes by position; the group
        /// lists hold the same rows and columns nested under their groups, and Render and hit
        /// testing walk the groups.
        /// </summary>
        public List<RowGroup> RowGroups { get; private set; }
        public List<Row> Rows { get; private set; }
        public List<ColumnGroup> ColumnGroups { get; private set; }
        public List<Column> Columns { get; private set; }

        public List<Connector> Connectors { get; private set; }

        public Color GridLineColor { get; set; }
        public Color ConnectorColor { get; set; }
        public Color ConnectorHighlightedColor { get; set; }
        public bool HorizontalLinesVisible { get; set; }
        public bool VerticalLinesVisible { get; set; }

        /// <summary>
        /// Size of the whole diagram in cell units; GetPreferredSize turns it into the control's
        /// pixel size.
        /// </summary>
        public SizeF DiagramSize { get; set; }

        public List<Image> ActionImages { get; private set; }
        
        public List<ShapeAction> Actions { get; private set; }

        public IDiagramElement SelectedElement 
        { 
            get
            {
                return selectedElement;
            }
            set
            {
                // Reselecting the same element keeps its capture; only a real change releases the
                // old one.
                if (!object.ReferenceEquals(selectedElement, value) && selectedElement != null)
                    selectedElement.ReleaseCapture();
                selectedElement = value;
            }
        }

        public Cell FocusedCell
        {
            get
            {
                return focusedCell;
            }
            set
            {
                // There is no equality check: assigning the same cell again still scrolls, raises
                // FocusedCellChanged and repaints the whole control, and null clears focus but
                // still raises the event.
                focusedCell = value;
                if (value != null)
                {
                    ScrollToView(value);
                }
                OnFocusedCellChanged(EventArgs.Empty);
                Invalidate();
            }
        }

        public event EventHandler FocusedCellChanged;
        protected virtual void OnFocusedCellChanged(EventArgs e)
        {
            if (FocusedCellChanged != null)
                FocusedCellChanged(this, e);
        }

        /// <summary>
        /// Used only as a switch here: FireShowContextMenu raises ShowContextMenu solely when this
        /// is non-null, and showing the menu is left to the event's handlers.
        /// </summary>
        public Melmeto.Common.UI.DotNetBar.ButtonItem ContextMenu 
        {
            get;
            set;
        }

        public event MouseEventHandler ShowContextMenu;
        protected virtual void OnShowContextMenu(MouseEventArgs e)
        {
            if (ShowContextMenu != null)
                ShowContextMenu(this, e);
        }

        /// <summary>
        /// Starts with empty collections and both grid line directions on; UserPaint with
        /// AllPaintingInWmPaint routes all drawing through OnPaintBackground and OnPaint, and
        /// Selectable plus TabStop let the control take keyboard focus so ProcessCmdKey sees the
        /// arrow keys.
        /// </summary>
        public Diagram()
        {
            RowGroups = new List<RowGroup>();
            Rows = new List<Row>();
            ColumnGroups = new List<ColumnGroup>();
            Columns = new List<Column>();
            Connectors = new List<Connector>();
            Actions = new List<ShapeAction>();

            ActionImages = new List<Image>();

            BackColor = System.Drawing.SystemColors.Window;
            GridLineColor = Color.FromArgb(194, 217, 247);
            ConnectorColor = SystemColors.WindowText;
            ConnectorHighlightedColor = SystemColors.Highlight;
            HorizontalLinesVisible = true;
            VerticalLinesVisible = true;

            TabStop = true;
            DoubleBuffered = true;

            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.Selectable |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true);
        }
        /// <summary>
        /// Turns a rectangle in cell units into pixels by multiplying by CellSize and truncating to
        /// int; with the default 16 x 16, (2, 3, 1, 1) becomes (32, 48, 16, 16).
        /// </summary>
        public Rectangle Convert(RectangleF sourceRect)
        {
            return new Rectangle(
                (int)(sourceRect.X * CellSize.Width),
                (int)(sourceRect.Y * CellSize.Height),
                (int)(sourceRect.Width * CellSize.Width),
                (int)(sourceRect.Height * CellSize.Height)
                );
        }

        /// <summary>
        /// Same scaling for a point: with 16-pixel cells, (1.5, 2.25) becomes (24, 36).
        /// </summary>
        public Point Convert(PointF sourcePoint)
        {
            return new Point(
                (int)(sourcePoint.X * CellSize.Width),
                (int)(sourcePoint.Y * CellSize.Height)
                );
        }

        /// <summary>
        /// Size counterpart, used by GetPreferredSize to turn DiagramSize into pixels.
        /// </summary>
        public Size Convert(SizeF sourceSize)
        {
            return new Size(
                (int)(sourceSize.Width * CellSize.Width),
                (int)(sourceSize.Height * CellSize.Height)
                );
        }

        /// <summary>
        /// Moves focus one step, or with Edge as far as possible, along the row or column of the
        /// current cell, landing only on cells whose AcceptFocus is true. Only one of Left, Right,
        /// Up and Down is honoured, checked in that order. It indexes Columns[col][row] and
        /// Rows[row][col], so every column must hold a cell for every row index, and every row one
        /// for every column index.
        /// </summary>
        public void Navigate(NavigateDirection direction)
        {
            // Step size in columns or rows. Edge uses ushort.MaxValue so the clamp below lands on
            // the first or last index; NextGroup grows it while scanning.
            int n = 1;

            if ((direction & NavigateDirection.Edge) == NavigateDirection.Edge)
            {
                n = ushort.MaxValue;
            }

            // With no focus yet, the first focusable cell in group order is set through the field,
            // without scrolling or raising the event, and the move below then starts from it.
            if (focusedCell == null)
            {
                foreach (ColumnGroup colGroup in ColumnGroups)
                {
                    foreach (Column col in colGroup)
                    {
                        foreach (Cell cell in col)
                        {
                            if (cell.AcceptFocus)
                            {
                                focusedCell = cell;
                                break;
                            }
                        }
                        if (focusedCell != null)
                            break;
                    }
                    if (focusedCell != null)
                        break;
                }
            }

            if (focusedCell != null)
            {
                int index = Columns.IndexOf(focusedCell.Column);
                int index2 = Rows.IndexOf(focusedCell.Row);

                ColumnGroup colGrp = focusedCell.Column.ParentElement as ColumnGroup;
                RowGroup rowGrp = focusedCell.Row.ParentElement as RowGroup;

                // Farthest focusable cell met by the first scan in the move direction. It is used
                // only when the main scan finds nothing, so Home or End still reaches the
                // outermost focusable cell when the edge cell itself cannot take focus.
                Cell previousFocusedCell = null;

                bool fFocusedCellWasSet = false;

                if ((direction & NavigateDirection.Left) == NavigateDirection.Left)
                {
                    int j;
                    // Walks from the neighbour towards the edge. Without NextGroup it runs to
                    // column 0; with NextGroup each column still in the current group adds one to
                    // n, and the first column of another group stops the walk. Example: with focus
                    // in column 5, columns 4 and 3 in its group and column 2 outside it, n reaches
                    // 3 and the target becomes column 2.
                    for (j = index - 1; j >= 0; j--)
                    {
                        if (Columns[j][index2].AcceptFocus)
                        {
                            previousFocusedCell = Columns[j][index2];
                        }

                        if ((direction & NavigateDirection.NextGroup) == NavigateDirection.NextGroup)
                        {
                            if (!object.ReferenceEquals(Columns[j].ParentElement, colGrp))
                                break;
                            else 
                                n += 1;
                        }
                    }

                    // The clamp makes Edge or a large group jump stop at column 0; the loop then
                    // steps further left past cells that refuse focus.
                    index = Math.Max(0, index - n);

                    for (; index >= 0; index--)
                    {
                        if (Columns[index][index2].AcceptFocus)
                        {
                            FocusedCell = Columns[index][index2];
                            fFocusedCellWasSet = true;
                            break;
                        }
                    }
                }
                else if ((direction & NavigateDirection.Right) == NavigateDirection.Right)
                {
                    int k;
                    // Mirror of the left scan: with NextGroup, n counts the same-group columns to
                    // the right, so the target is the first column of the next group.
                    for (k = index + 1; k < Columns.Count; k++)
                    {
                        if (Columns[k][index2].AcceptFocus)
                        {
                            previousFocusedCell = Columns[k][index2];
                        }

                        if ((direction & NavigateDirection.NextGroup) == NavigateDirection.NextGroup)
                        {
                            if (!object.ReferenceEquals(Columns[k].ParentElement, colGrp))
                                break;
                            else 
                                n += 1;
                        }
                    }

                    // Clamped to the last column; End lands here because n is ushort.MaxValue.
                    index = Math.Min(Columns.Count - 1, index + n);
                    for (; index < Columns.Count; index++)
                    {
                        if (Columns[index][index2].AcceptFocus)
                        {
                            FocusedCell = Columns[index][index2];
                            fFocusedCellWasSet = true;
                            break;
                        }
                    }
                }
                else if ((direction & NavigateDirection.Up) == NavigateDirection.Up)
                {
                    int j;
                    // Same scheme on Rows, comparing each row's parent against the current row
                    // group.
                    for (j = index2 - 1; j >= 0; j--)
                    {
                        if (Rows[j][index].AcceptFocus)
                        {
                            previousFocusedCell = Rows[j][index];
                        }

                        if ((direction & NavigateDirection.NextGroup) == NavigateDirection.NextGroup)
                        {
                            if (!object.ReferenceEquals(Rows[j].ParentElement, rowGrp))
                                break;
                            else 
                                n += 1;
                        }
                    }

                    index2 = Math.Max(0, index2 - n);
                    for (; index2 >= 0; index2--)
                    {
                        if (Rows[index2][index].AcceptFocus)
                        {
                            FocusedCell = Rows[index2][index];
                            fFocusedCellWasSet = true;
                            break;
                        }
                    }
                }
                else if ((direction & NavigateDirection.Down) == NavigateDirection.Down)
                {
                    int j;
                    // Mirror of Up; Page Down uses it with Edge to reach the last row.
                    for (j = index2 + 1; j < Rows.Count; j++)
                    {
                        if (Rows[j][index].AcceptFocus)
                        {
                            previousFocusedCell = Rows[j][index];
                        }

                        if ((direction & NavigateDirection.NextGroup) == NavigateDirection.NextGroup)
                        {
                            if (!object.ReferenceEquals(Rows[j].ParentElement, rowGrp))
                                break;
                            else 
                                n += 1;
                        }
                    }

                    index2 = Math.Min(Rows.Count - 1, index2 + n);
                    for (; index2 < Rows.Count; index2++)
                    {
                        if (Rows[index2][index].AcceptFocus)
                        {
                            FocusedCell = Rows[index2][index];
                            fFocusedCellWasSet = true;
                            break;
                        }
                    }
                }

                // If no focusable cell was found from the target onward, focus falls back to the
                // farthest one passed on the way, if there was one; otherwise focus stays where it
                // was.
                if (!fFocusedCellWasSet)
                {
                    if (previousFocusedCell != null)
                        FocusedCell = previousFocusedCell;
                }
            }
        }
        
        /// <summary>
        /// Scrolls the parent scrollable control, not this panel, until the cell's selection area
        /// fits. AutoScrollPosition reads back as negative offsets but is set with positive ones,
        /// hence the sign flips.
        /// </summary>
        public void ScrollToView(Cell cell)
        {
            Rectangle r = Convert(cell.SelectionBounds);

            ScrollableControl control = Parent as ScrollableControl;
            if (control != null)
            {
                Rectangle visible = control.ClientRectangle;
                // Visible part of the diagram in its own pixel coordinates: the parent's client
                // area moved to the current scroll offset.
                visible.Location = new Point(-control.AutoScrollPosition.X, -control.AutoScrollPosition.Y);

                if (!visible.Contains(r))
                {
                    int deltaX = 0;
                    // When the cell sticks out horizontally, the delta aligns its right edge with
                    // the view's right edge: with the view at 0 to 200 and the cell's right edge
                    // at 260, deltaX is -60 and the new X offset is 60.
                    if (r.Left < visible.Left || r.Right > visible.Right)
                    {
                        deltaX = visible.Right - r.Right;
                    }

                    int deltaY = 0;
                    if (r.Top < visible.Top || r.Bottom > visible.Bottom)
                    {
                        deltaY = visible.Bottom - r.Bottom;
                    }

                    control.AutoScrollPosition = new Point(
                        Math.Abs(control.AutoScrollPosition.X) - deltaX,
                        Math.Abs(control.AutoScrollPosition.Y) - deltaY
                        );
                }
            }
        }

        /// <summary>
        /// Empties every collection and drops selection and focus through their fields, so no
        /// capture is released, FocusedCellChanged is not raised and nothing is repainted here. It
        /// is virtual so subclasses can clear their own state as well.
        /// </summary>
        public virtual void Clear()
        {
            Connectors.Clear();
            Actions.Clear();
            ActionImages.Clear();
            Columns.Clear();
            Rows.Clear();
            ColumnGroups.Clear();
            RowGroups.Clear();
            selectedElement = null;
            focusedCell = null;
        }

        /// <summary>
        /// Draws the diagram at the control's current size onto a window-coloured bitmap and places
        /// it on the clipboard. The clipboard call is tried a second time if the first one throws,
        /// and any further failure is swallowed, so Ctrl+C never raises an exception.
        /// </summary>
        public void CopyToClipboard()
        {
            try
            {
                // The rectangle starts at the origin and covers the control's full size, so the
                // draw does not depend on the parent's scroll position.
                Rectangle rect = new Rectangle(0, 0, Width, Height);
                using (Bitmap bmp = new Bitmap(Width, Height))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.FillRectangle(SystemBrushes.Window, rect);
                        Render(g, rect);
                        try
                        {
                            System.Windows.Forms.Clipboard.SetImage(bmp);
                        }
                        catch 
                        {
                            System.Windows.Forms.Clipboard.SetImage(bmp);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Removes every row whose IsEmpty is true from its group and from Rows, then does the same
        /// for columns. A removed row's cells are also taken out of their columns, and a removed
        /// column's cells out of their rows, which keeps the position-based Columns and Rows
        /// indexing used by Navigate in step.
        /// </summary>
        protected void NormalizeDiagram()
        {
            foreach (RowGroup rowGroup in RowGroups)
            {
                bool fDone = false;
                // After each removal the scan restarts from the start of the group instead of
                // continuing a foreach over a group it has just changed; the loop ends once a full
                // pass finds no empty row.
                while (!fDone)
                {
                    fDone = true;
                    foreach (Row row in rowGroup)
                    {
                        if (row.IsEmpty)
                        {
                            foreach (Cell cell in row.ToArray())
                                cell.Column.Remove(cell);

                            rowGroup.Remove(row);
                            Rows.Remove(row);
                            fDone = false;
                            break;
                        }
                    }
                }
            }
            foreach (ColumnGroup colGroup in ColumnGroups)
            {
                bool fDone = false;
                while (!fDone)
                {
                    fDone = true;
                    foreach (Column col in colGroup)
                    {
                        if (col.IsEmpty)
                        {
                            foreach (Cell cell in col.ToArray())
                                cell.Row.Remove(cell);

                            colGroup.Remove(col);
                            Columns.Remove(col);
                            fDone = false;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets elements in this assembly request a context menu; without an assigned ContextMenu
        /// the request is dropped.
        /// </summary>
        internal void FireShowContextMenu(MouseEventArgs e)
        {
            if (ContextMenu != null)
                OnShowContextMenu(e);
        }

        #region Overrides
        /// <summary>
        /// Fills only the invalidated area with BackColor.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            using (SolidBrush backColor = new SolidBrush(BackColor))
                pevent.Graphics.FillRectangle(backColor, pevent.ClipRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The mouse handlers apply the same AutoScrollOffset shift, so painting and hit
            // testing share one coordinate space.
            Rectangle clipRect = e.ClipRectangle;
            clipRect.Offset(AutoScrollOffset);

            base.OnPaint(e);
            Render(e.Graphics, clipRect);

            // Stores the parent's scroll position after every paint as positive values, ready for
            // the AutoScrollPosition setter; OnGotFocus restores it.
            ScrollableControl control = Parent as ScrollableControl;
            if (control != null)
            {
                oldScrollOffset = new Point(Math.Abs(control.AutoScrollPosition.X), Math.Abs(control.AutoScrollPosition.Y));
            }
        }

        /// <summary>
        /// Pixel size of the whole diagram: DiagramSize scaled by CellSize, plus one pixel in a
        /// dimension when the matching line flag is on. With 16-pixel cells and both flags on,
        /// DiagramSize 10 x 5 gives 161 x 81.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size sizeInPixels = Convert(DiagramSize);

            if (HorizontalLinesVisible)
                sizeInPixels.Height += 1;
            if (VerticalLinesVisible)
                sizeInPixels.Width += 1;

            return sizeInPixels;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            CheckMouseCapture(e.Location);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            CheckMouseClick(e.Location, e.Button, e.Clicks);
        }

        /// <summary>
        /// Repaints only the focused cell's selection area, so it is redrawn in the unfocused
        /// state.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (FocusedCell != null)
                Invalidate(Convert(FocusedCell.SelectionBounds));
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // Puts the parent back at the scroll position saved during the last paint, so taking
            // focus leaves the view where it was.
            ScrollableControl control = Parent as ScrollableControl;
            if (control != null)
            {
                control.AutoScrollPosition = oldScrollOffset;
            }

            if (FocusedCell != null)
                Invalidate(Convert(FocusedCell.SelectionBounds));
        }

        /// <summary>
        /// Masking with Keys.KeyCode drops modifiers, so Shift or Alt with an arrow still
        /// navigates, and Control adds NextGroup. Handled keys return true so the form does not use
        /// them to move focus. Ctrl+C copies but leaves result false, so the key still reaches the
        /// base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool result = false;

            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                    if ((keyData & Keys.Control) == Keys.Control)
                    {
                        Navigate(NavigateDirection.Left | NavigateDirection.NextGroup);
                    }
                    else
                    {
                        Navigate(NavigateDirection.Left);
                    }
                    result = true;
                    break;
                case Keys.Right:
                    if ((keyData & Keys.Control) == Keys.Control)
                    {
                        Navigate(NavigateDirection.Right | NavigateDirection.NextGroup);
                    }
                    else
                    {
                        Navigate(NavigateDirection.Right);
                    }
                    result = true;
                    break;
                case Keys.Up:
                    if ((keyData & Keys.Control) == Keys.Control)
                    {
                        Navigate(NavigateDirection.Up | NavigateDirection.NextGroup);
                    }
                    else
                    {
                        Navigate(NavigateDirection.Up);
                    }
                    result = true;
                    break;
                case Keys.Down:
                    if ((keyData & Keys.Control) == Keys.Control)
                    {
                        Navigate(NavigateDirection.Down | NavigateDirection.NextGroup);
                    }
                    else
                    {
                        Navigate(NavigateDirection.Down);
                    }
                    result = true;
                    break;
                // Page Down, Page Up, Home and End all use Edge: the page keys go to the vertical
                // ends, Home and End to the horizontal ends.
                case Keys.Next:
                    Navigate(NavigateDirection.Down | NavigateDirection.Edge);
                    result = true;
                    break;
                case Keys.Prior:
                    Navigate(NavigateDirection.Up | NavigateDirection.Edge);
                    result = true;
                    break;
                case Keys.Home:
                    Navigate(NavigateDirection.Left | NavigateDirection.Edge);
                    result = true;
                    break;
                case Keys.End:
                    Navigate(NavigateDirection.Right | NavigateDirection.Edge);
                    result = true;
                    break;
                case Keys.C:
                    if ((keyData & Keys.Control) == Keys.Control)
                    {
                        CopyToClipboard();
                    }
                    break;
            }

            if (result)
                return true;

            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        #region IDiagramElement
        /// <summary>
        /// The diagram is the root of the element tree: it is its own Site and has no parent.
        /// </summary>
        public Diagram Site
        {
            get { return this; }
        }

        public IDiagramElement ParentElement
        {
            get { return null; }
        }

        /// <summary>
        /// Parent scroll position saved by OnPaint and restored by OnGotFocus; starts at the
        /// origin.
        /// </summary>
        Point oldScrollOffset = Point.Empty;

        /// <summary>
        /// The diagram itself never takes cell focus; only cells do.
        /// </summary>
        public bool AcceptFocus
        {
            get { return false; }
        }

        /// <summary>
        /// The location arrives in control pixels, is shifted by AutoScrollOffset, and goes to
        /// every row group and column group whose pixel bounds contain it, so a point inside both
        /// kinds of group reaches both. Always returns true.
        /// </summary>
        public bool CheckMouseCapture(Point location)
        {
            location.Offset(AutoScrollOffset);

            foreach (RowGroup group in RowGroups)
            {
                if (Convert(group.Bounds).Contains(location))
                    group.CheckMouseCapture(location);
            }

            foreach (ColumnGroup group in ColumnGroups)
            {
                if (Convert(group.Bounds).Contains(location))
                    group.CheckMouseCapture(location);
            }

            return true;
        }

        public bool CheckMouseClick(Point location, MouseButtons mouseButtons, int clicks)
        {
            location.Offset(AutoScrollOffset);

            foreach (RowGroup group in RowGroups)
            {
                if (Convert(group.Bounds).Contains(location))
                    group.CheckMouseClick(location, mouseButtons, clicks);
            }

            foreach (ColumnGroup group in ColumnGroups)
            {
                if (Convert(group.Bounds).Contains(location))
                    group.CheckMouseClick(location, mouseButtons, clicks);
            }

            // After the elements have handled the click, a left click also gives the control
            // keyboard focus and repaints the focused cell.
            if (mouseButtons == MouseButtons.Left && CanFocus)
            {
                Focus();
                if (FocusedCell != null)
                    Invalidate(Convert(FocusedCell.Bounds));
            }
            return true;
        }

        /// <summary>
        /// Cascades a release to all groups and connectors, so no element stays marked as under the
        /// mouse.
        /// </summary>
        public void ReleaseCapture()
        {
            foreach (RowGroup group in RowGroups)
                group.ReleaseCapture();

            foreach (ColumnGroup group in ColumnGroups)
                group.ReleaseCapture();

            foreach (Connector connector in Connectors)
                connector.ReleaseCapture();
        }

        /// <summary>
        /// The diagram root takes no capture of its own.
        /// </summary>
        public void AcquireCapture()
        {

        }
        
        /// <summary>
        /// Draws row groups, then column groups, then connectors, so connectors paint over what
        /// lies beneath them.
        /// </summary>
        public void Render(Graphics g, Rectangle clipRect)
        {
            foreach (RowGroup rowGroup in RowGroups)
            {
                rowGroup.Render(g, clipRect);
            }

            foreach (ColumnGroup columnGroup in ColumnGroups)
            {
                columnGroup.Render(g, clipRect);
            }

            foreach (Connector connector in Connectors)
            {
                connector.Render(g, clipRect);
            }
        }
        #endregion
    }
}
