/*
 * Implements a toolbar drop-down button whose menu holds a header caption, a grid of square cells
 * and an insert-table command. The grid control keeps the selected size and the visible range and
 * paints outlined cells. It grows the grid while the user drags near its right or bottom edge, or
 * moves past it with the arrow keys, up to a maximum range. A committed size travels from the
 * grid's TableSizeSelected event through the drop-down's TableSizeChanged to the button's
 * TableSizeChanged, and the drop-down then closes. The insert-table item's click travels the same
 * way as ShowTableDialog. On every selection change the grid's SelectedText is copied into the
 * header, so the caption follows the hovered size.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;
using Melmeto.Common.UI.Resources;

namespace Melmeto.Common.UI.Toolbar
{
    /// <summary>
    /// ToolStripItem that allows selecting a table size.
    /// </summary>
    [
    Description("ToolStripItem that allows selecting a table size."),
    ToolboxItem(false),
    DefaultEvent("TableSizeChanged")
    ]
    public class ToolStripTableSizePicker : ToolStripDropDownButton
    {
        /// <summary>
        /// Replaces the base drop-down. It owns the grid and forwards the grid's results to this
        /// button's events.
        /// </summary>
        private TableSizeDropDown tableSizeDropDown;

        public ToolStripTableSizePicker()
            : base()
        {
            tableSizeDropDown = new TableSizeDropDown(this);
            tableSizeDropDown.TableSizeChanged += new TableSizeSelectedEventHandler(tableSizeDropDown_TableSizeChanged);
            tableSizeDropDown.ShowTableDialog += new EventHandler(tableSizeDropDown_ShowTableDialog);
            // Assigned after the handlers are attached, so no event from the drop-down can be
            // missed once it is in use.
            DropDown = tableSizeDropDown;
        }

        void tableSizeDropDown_ShowTableDialog(object sender, EventArgs e)
        {
            OnShowTableDialog();
        }

        void tableSizeDropDown_TableSizeChanged(object sender, TableSizeEventArgs e)
        {
            // Re-raised with the picker as sender. Despite its name, this fires only when a size
            // is committed, not on each hover change.
            OnTableSizeChanged(e);
        }

        /// <summary>
        /// Carries a committed size, with Width as columns and Height as rows. Both are at least 1,
        /// because the grid raises it only for a non-empty selection.
        /// </summary>
        public class TableSizeEventArgs : EventArgs
        {
            private Size selectedSize;

            public TableSizeEventArgs(Size selectedSize)
            {
                this.selectedSize = selectedSize;
            }

            public Size SelectedSize
            {
                get { return selectedSize; }
            }
        }

        public delegate void TableSizeSelectedEventHandler(object sender, TableSizeEventArgs e);
        public event EventHandler ShowTableDialog;
        public event TableSizeSelectedEventHandler TableSizeChanged;

        protected virtual void OnShowTableDialog()
        {
            if (ShowTableDialog != null)
            {
                ShowTableDialog(this, EventArgs.Empty);
            }
        }

        protected virtual void OnTableSizeChanged(TableSizeEventArgs e)
        {
            if (TableSizeChanged != null)
            {
                TableSizeChanged(this, e);
            }
        }

        private void control_TableSizeSelected(object sender, TableSizeEventArgs e)
        {
            OnTableSizeChanged(e);
        }

        /// <summary>
        /// Grid of cells that tracks a selection anchored at the top-left cell. Its Size always
        /// equals LayoutSize, so changing the visible range resizes the control inside its host.
        /// </summary>
        private class TableSizeControl : Control
        {
            const String buttonTextDefault = "Insert Table";

            public event TableSizeSelectedEventHandler TableSizeSelected;
            public event EventHandler SelectedTextChanged;
            public event EventHandler SelectionCanceled;

            /// <summary>
            /// A zero on either axis of minimumRange or maximumRange means that axis has no limit,
            /// because ConstrainSizeToLimits skips zero limits.
            /// </summary>
            private Size minimumRange = new Size(0, 0);
            private Size maximumRange = new Size(20, 16);
            /// <summary>
            /// Number of columns and rows drawn. Each axis lies between the selection and
            /// maximumRange, and it only grows while the control exists.
            /// </summary>
            private Size visibleRange = new Size(10, 8);
            /// <summary>
            /// The current selection in columns by rows. A zero on either axis means nothing is
            /// selected.
            /// </summary>
            private Size checkedRange = new Size(0, 0);
            private String buttonText = buttonTextDefault;
            /// <summary>
            /// cellSize is the pitch in pixels from one cell to the next. cellSpacing is both the
            /// gap between cell outlines and the margin around the grid.
            /// </summary>
            private int cellSize = 16;
            private int cellSpacing = 4;
            private Color innerSelectionColor = Color.FromArgb(0xff, 0xe2, 0x94);
            private Color outerSelectionColor = Color.FromArgb(0xef, 0x48, 0x10);
            private Color borderColor = SystemColors.WindowText;
            private Color textColor = SystemColors.WindowText;
            /// <summary>
            /// True while hovering drives the selection. The arrow keys set it to false, after
            /// which mouse moves are ignored and the next click commits. It is reset each time the
            /// control is shown.
            /// </summary>
            private bool selectUsingMouse = true;

            public TableSizeControl()
            {
                DoubleBuffered = true;
                SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.ResizeRedraw, true);
                SetStyle(ControlStyles.SupportsTransparentBackColor, true);
                BackColor = Color.Transparent;
                UpdateLayout();
            }

            public int CellSpacing
            {
                get { return cellSpacing; }
                set
                {
                    // Spacing must stay below CellSize so that the drawn square, CellSize -
                    // CellSpacing - 1, is never negative. With the defaults of 16 and 4 the square
                    // is 11.
                    if (value <= 0 || value + 1 > CellSize) { throw new ArgumentOutOfRangeException(); }
                    if (cellSpacing != value)
                    {
                        cellSpacing = value;
                        UpdateLayout();
                    }
                }
            }

            public int CellSize
            {
                get { return cellSize; }
                set
                {
                    if (value <= 4) { throw new ArgumentOutOfRangeException(); }
                    if (cellSize != value)
                    {
                        cellSize = value;
                        UpdateLayout();
                    }
                }
            }

            public Size MinimumRange
            {
                get { return minimumRange; }
                set
                {
                    // A nonzero minimum must lie strictly below the maximum on its axis. After any
                    // change the current selection is clamped again to the new bounds.
                    if (value.Width < 0 || value.Height < 0 ||
                       (value.Width > 0 && value.Width >= maximumRange.Width) ||
                       (value.Height > 0 && value.Height >= maximumRange.Height)) { throw new ArgumentOutOfRangeException(); }
                    minimumRange = value;
                    SelectedSize = ConstrainSizeToLimits(SelectedSize);
                }
            }
            public Size MaximumRange
            {
                get { return maximumRange; }
                set
                {
                    if (value.Width < 0 || value.Height < 0 ||
                       (value.Width > 0 && value.Width <= minimumRange.Width) ||
                       (value.Height > 0 && value.Height <= minimumRange.Height)) { throw new ArgumentOutOfRangeException(); }
                    maximumRange = value;
                    SelectedSize = ConstrainSizeToLimits(SelectedSize);
                    // The visible range is clamped as well, so the grid never draws more cells
                    // than the maximum allows.
                    VisibleRange = ConstrainSizeToLimits(VisibleRange);
                }
            }
            public Size VisibleRange
            {
                get { return visibleRange; }
                set
                {
                    // The value is clamped before comparison, so a request beyond the maximum
                    // settles at the maximum and resizes only if that differs.
                    Size newVisibleRange = ConstrainSizeToLimits(value);
                    if (visibleRange != newVisibleRange)
                    {
                        visibleRange = newVisibleRange;
                        UpdateLayout();
                    }
                }
            }

            public Size SelectedSize
            {
                get { return checkedRange; }
                set
                {
                    Size newCheckedRange = ConstrainSizeToLimits(value);
                    if (checkedRange != newCheckedRange)
                    {
                        checkedRange = newCheckedRange;
                        // The caption shows the default text whenever either axis is zero. For
                        // example, 3x2 gives "3 x 2 Table", while 3x0 gives "Insert Table".
                        buttonText = (checkedRange.Width > 0 && checkedRange.Height > 0) ?
                            String.Format("{0} x {1} Table", checkedRange.Width, checkedRange.Height) :
                            buttonTextDefault;
                        OnSelectedTextChanged(EventArgs.Empty);
                        Invalidate();
                    }

                    // Each visible axis becomes the larger of the selection and the current range,
                    // so it never shrinks here. Example: visible 10x8 with selection 12x5 gives
                    // visible 12x8, and the control resizes.
                    Size newVisibleRange = newCheckedRange;
                    newVisibleRange.Width = Math.Max(newVisibleRange.Width, VisibleRange.Width);
                    newVisibleRange.Height = Math.Max(newVisibleRange.Height, VisibleRange.Height);
                    VisibleRange = newVisibleRange;
                }
            }

            /// <summary>
            /// Converts a point to zero-based cell indexes by dividing the offset from the pool
            /// origin by CellSize. With defaults the pool starts at (8,4), so the point (45,20)
            /// gives col (45-8)/16 = 2 and row (20-4)/16 = 1.
            /// </summary>
            protected HitInfo QueryHit(Point pt)
            {
                HitInfo hit = new HitInfo();
                Rectangle poolRect = PoolBounds;
                if (poolRect.Contains(pt))
                {
                    hit.part = HitPart.Pool;
                    hit.col = (pt.X - poolRect.X) / CellSize;
                    hit.row = (pt.Y - poolRect.Y) / CellSize;
                }
                else
                {
                    // Points outside the pool, including the margins, report indexes of -1 and
                    // count as no cell.
                    hit.part = HitPart.Border;
                    hit.col = -1;
                    hit.row = -1;
                }
                return hit;
            }


            protected virtual void OnSelectedTextChanged(EventArgs e)
            {
                if (SelectedTextChanged != null)
                {
                    SelectedTextChanged(this, e);
                }
            }

            protected virtual void OnTableSizeSelected(TableSizeEventArgs e)
            {
                if (TableSizeSelected != null)
                {
                    TableSizeSelected(this, e);
                }
            }

            protected virtual void OnSelectionCanceled(EventArgs e)
            {
                if (SelectionCanceled != null)
                {
                    SelectionCanceled(this, e);
                }
            }

            protected struct HitInfo
            {
                public HitPart part;
                public int col;
                public int row;
            }

            protected override void OnVisibleChanged(EventArgs e)
            {
                base.OnVisibleChanged(e);
                if (Visible)
                {
                    // Each time the drop-down opens, the grid starts in mouse mode, even if the
                    // keyboard was used last time.
                    selectUsingMouse = true;
                }
            }

            protected enum HitPart
            {
                Border,
                Pool
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                using (Pen innerPen = new Pen(innerSelectionColor))
                using (Pen outerPen = new Pen(outerSelectionColor))
                using (Pen borderPen = new Pen(borderColor))
                {
                    // DrawRectangle covers width + 1 pixels, so an 11-pixel square outlines 12
                    // pixels. At a 16-pixel pitch this leaves exactly CellSpacing, which is 4
                    // pixels, between cells.
                    int adjustedCellSize = CellSize - CellSpacing - 1;
                    Rectangle rectPool = new Rectangle(0, PoolBounds.Top, adjustedCellSize, adjustedCellSize);

                    for (int row = 0; row < visibleRange.Height; row++)
                    {
                        rectPool.X = PoolBounds.Left;

                        for (int col = 0; col < visibleRange.Width; col++)
                        {
                            // Cells inside the selection get a light inner outline and a darker
                            // outline one pixel further out on every side.
                            if (col < checkedRange.Width && row < checkedRange.Height)
                            {
                                e.Graphics.DrawRectangle(innerPen, rectPool);
                                e.Graphics.DrawRectangle(outerPen, Rectangle.Inflate(rectPool, 1, 1));
                            }
                            else
                            {
                                e.Graphics.DrawRectangle(borderPen, rectPool);
                            }
                            rectPool.X += CellSize;
                        }
                        rectPool.Y += CellSize;
                    }
                }
            }

            /// <summary>
            /// Handles arrow keys, Cancel and Enter while the grid has focus. Any arrow key
            /// switches to keyboard mode, so later mouse moves no longer overwrite the size chosen
            /// by keys.
            /// </summary>
            protected override bool ProcessDialogKey(Keys keyData)
            {
                bool haveSizeChanged = true;

                Size newSelectedSize = SelectedSize;

                switch (keyData)
                {
                    case Keys.Up:
                        selectUsingMouse = false;
                        if (newSelectedSize.Height > 0)
                        {
                            newSelectedSize.Height -= 1;
                        }
                        break;
                    case Keys.Down:
                        selectUsingMouse = false;
                        newSelectedSize.Height += 1;
                        // Raising the other axis to at least 1 makes the first Down from 0x0
                        // select 1x1 instead of an empty 0x1. Right does the same for the height.
                        newSelectedSize.Width = Math.Max(1, newSelectedSize.Width);
                        break;
                    case Keys.Left:
                        selectUsingMouse = false;
                        if (newSelectedSize.Width > 0)
                        {
                            newSelectedSize.Width -= 1;
                        }
                        break;
                    case Keys.Right:
                        selectUsingMouse = false;
                        newSelectedSize.Width += 1;
                        newSelectedSize.Height = Math.Max(1, newSelectedSize.Height);
                        break;
                    case Keys.Escape:
                        // Closes the drop-down through its SelectionCanceled handler without
                        // reporting any size.
                        OnSelectionCanceled(new EventArgs());
                        break;
                    case Keys.Enter:
                        // Commits the current size. If either axis is zero, EndSelection raises
                        // nothing and the drop-down stays open.
                        EndSelection();
                        break;
                    default:
                        haveSizeChanged = false;
                        break;
                }

                // Runs for every key. For keys that are not arrows the size is unchanged, so
                // SetSelection does nothing.
                SetSelection(newSelectedSize);

                // Handled keys, including Escape and Enter, are consumed. Any other key goes to
                // the base class for normal dialog-key processing.
                return haveSizeChanged || base.ProcessDialogKey(keyData);
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                HitInfo hit = QueryHit(e.Location);

                // In keyboard mode any click, wherever it lands, commits the size chosen with the
                // keys.
                if (!selectUsingMouse)
                {
                    Capture = false;
                    EndSelection();
                    return;
                }

                if (hit.part == HitPart.Pool)
                {
                    if (selectUsingMouse)
                    {
                        ExpandPoolToPt(e.Location);
                    }
                    // Capturing the mouse keeps move events arriving outside the control during a
                    // drag, and makes OnMouseUp commit the size.
                    Capture = true;
                }
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                // Commits only when a drag began inside the pool. A click on the margin releases
                // with nothing committed.
                if (Capture)
                {
                    Capture = false;
                    EndSelection();
                }
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (selectUsingMouse)
                {
                    // The hit is taken before the pool expands. A point beyond the old pool edge
                    // therefore selects 0x0 on this move, and the grown grid is hit-tested on the
                    // next move.
                    HitInfo hit = QueryHit(e.Location);

                    if (Capture)
                    {
                        ExpandPoolToPt(e.Location);
                    }

                    // Hovering over cell (col,row) selects (col+1)x(row+1). Leaving the pool
                    // clears the selection, which restores the default caption.
                    SelectedSize = (hit.part == HitPart.Pool) ?
                        new Size(hit.col + 1, hit.row + 1) : new Size(0, 0);
                }
            }

            /// <summary>
            /// The pool is offset by twice the spacing on the left and once on top. With defaults
            /// it is 160x128 at (8,4).
            /// </summary>
            private Rectangle PoolBounds
            {
                get
                {
                    int width = CellSize * VisibleRange.Width;
                    int height = CellSize * VisibleRange.Height;
                    return new Rectangle(CellSpacing * 2, CellSpacing, width, height);
                }
            }

            private Size LayoutSize
            {
                // Adds twice the spacing on each axis. With defaults this gives 168x136, which is
                // the control's whole size.
                get { return PoolBounds.Size + new Size(CellSpacing * 2, CellSpacing * 2); }
            }

            private void UpdateLayout()
            {
                Size = LayoutSize;
            }

            private void SetSelection(Size size)
            {
                // Compares against the clamped value, so a key press already at a limit changes
                // nothing and does not repaint.
                if (SelectedSize != ConstrainSizeToLimits(size))
                {
                    SelectedSize = size;
                    // Grows the pool by however much the selection exceeds the visible range on
                    // each axis, and never by a negative amount.
                    ExpandPool(new Size(
                        Math.Max(0, SelectedSize.Width - VisibleRange.Width),
                        Math.Max(0, SelectedSize.Height - VisibleRange.Height)
                        ));
                }
            }

            private void EndSelection()
            {
                // A size with a zero axis is never reported, so the drop-down only closes on a
                // real table size.
                if (SelectedSize.Width > 0 && SelectedSize.Height > 0)
                {
                    OnTableSizeSelected(new TableSizeEventArgs(SelectedSize));
                }
            }

            /// <summary>
            /// Clamps each axis to any nonzero limit. With limits 0x0 and 20x16, the size 25x3
            /// becomes 20x3.
            /// </summary>
            private Size ConstrainSizeToLimits(Size size)
            {
                if (MinimumRange.Width > 0) { size.Width = Math.Max(MinimumRange.Width, size.Width); }
                if (MaximumRange.Width > 0) { size.Width = Math.Min(MaximumRange.Width, size.Width); }
                if (MinimumRange.Height > 0) { size.Height = Math.Max(MinimumRange.Height, size.Height); }
                if (MaximumRange.Height > 0) { size.Height = Math.Min(MaximumRange.Height, size.Height); }
                return size;
            }

            private void ExpandPoolToPt(Point pt)
            {
                Rectangle poolBounds = PoolBounds;
                Size sizeIncrease = new Size(0, 0);
                // Growth starts once the pointer is within CellSpacing of the right edge. With
                // Right = 168 and pointer X = 166, (166-168)/16 truncates to 0, giving one more
                // column. Pointer X = 200 gives 32/16 + 1 = 3 more columns.
                if (pt.X > poolBounds.Right - CellSpacing)
                {
                    sizeIncrease.Width = (pt.X - poolBounds.Right) / CellSize + 1;
                }
                if (pt.Y > poolBounds.Bottom - CellSpacing)
                {
                    sizeIncrease.Height = (pt.Y - poolBounds.Bottom) / CellSize + 1;
                }
                ExpandPool(sizeIncrease);
            }

            private void ExpandPool(Size sizeIncrease)
            {
                Size newVisibleRange = VisibleRange;
                if (sizeIncrease.Width > 0)
                {
                    // Each axis grows only if the whole increase fits within the maximum, or if
                    // there is no maximum. Otherwise that axis stays as it is. Example: width 19,
                    // increase 3, maximum 20 leaves the width at 19.
                    if (MaximumRange.Width <= 0 || VisibleRange.Width + sizeIncrease.Width <= MaximumRange.Width)
                    {
                        newVisibleRange.Width += sizeIncrease.Width;
                    }
                }
                if (sizeIncrease.Height > 0)
                {
                    if (MaximumRange.Height <= 0 || VisibleRange.Height + sizeIncrease.Height <= MaximumRange.Height)
                    {
                        newVisibleRange.Height += sizeIncrease.Height;
                    }
                }
                VisibleRange = newVisibleRange;
            }

            /// <summary>
            /// Text for the drop-down header. It is either the default caption or the "W x H Table"
            /// form set by SelectedSize.
            /// </summary>
            public String SelectedText
            {
                get { return buttonText; }
            }

        }

        /// <summary>
        /// Drop-down that stacks a header caption, the hosted grid and the insert-table item. It
        /// turns the grid's events into its own events and closes itself after a commit or a
        /// cancel.
        /// </summary>
        private class TableSizeDropDown : ToolStripDropDown
        {
            private TableSizeControl tableSizeControl;
            private ToolStripControlHost tableSizeControlHost;
            private ToolStripHeaderSeparator header;
            private ToolStripColorMenuItem insertTable;

            public event EventHandler ShowTableDialog;
            public event TableSizeSelectedEventHandler TableSizeChanged;

            /// <summary>
            /// While true, ResizeControl returns at once. This keeps it from using header,
            /// insertTable or the host before the constructor has created them, if adding items
            /// triggers a resize.
            /// </summary>
            private bool isLoading = false;

            public TableSizeDropDown(ToolStripItem ownerItem)
            {
                isLoading = true;

                try
                {
                    OwnerItem = ownerItem;

                    header = new ToolStripHeaderSeparator();
                    insertTable = new ToolStripColorMenuItem();
                    insertTable.Text = "&Insert Table...";
                    insertTable.Image = IconLibrary.ToSmallBitmap(Icons.Table);
                    insertTable.SelectedColor = Color.Empty;
                    insertTable.DrawSideBar = true;
                    insertTable.AutoSize = false;
                    insertTable.Size = new Size(170, 24);
                    insertTable.Margin = new Padding(0, 1, 0, 1);
                    insertTable.Click += new EventHandler(insertTable_Click);
                    tableSizeControl = new TableSizeControl();
                    tableSizeControl.TableSizeSelected += new TableSizeSelectedEventHandler(control_TableSizeSelected);
                    tableSizeControl.SelectedTextChanged += new EventHandler(control_SelectedTextChanged);
                    tableSizeControl.SelectionCanceled += new EventHandler(tableSizeControl_SelectionCanceled);

                    Items.Add(header);
                    tableSizeControlHost = new ToolStripControlHost(tableSizeControl);
                    Items.Add(tableSizeControlHost);
                    Items.Add(insertTable);
                }
                finally
                {
                    isLoading = false;
                }

                // Runs once all items exist, so the header and the command start out as wide as
                // the grid.
                ResizeControl();
            }

            protected virtual void OnShowTableDialog()
            {
                if (ShowTableDialog != null)
                {
                    ShowTableDialog(this, EventArgs.Empty);
                }
            }

            protected virtual void OnTableSizeChanged(TableSizeEventArgs e)
            {
                if (TableSizeChanged != null)
                {
                    TableSizeChanged(this, e);
                }
            }

            private void control_SelectedTextChanged(object sender, EventArgs e)
            {
                header.Text = tableSizeControl.SelectedText;
            }

            private void control_TableSizeSelected(object sender, TableSizeEventArgs e)
            {
                // The size is reported before the drop-down closes, so handlers run while the menu
                // is still open.
                OnTableSizeChanged(e);
                Close(ToolStripDropDownCloseReason.CloseCalled);
            }

            private void tableSizeControl_SelectionCanceled(object sender, EventArgs e)
            {
                // A cancel closes the menu without raising TableSizeChanged.
                Close(ToolStripDropDownCloseReason.CloseCalled);
            }

            void insertTable_Click(object sender, EventArgs e)
            {
                OnShowTableDialog();
            }

            private void ResizeControl()
            {
                if (isLoading)
                {
                    return;
                }

                // Keeps the header and the command as wide as the grid, which itself changes width
                // as the visible range grows.
                header.Width = tableSizeControlHost.Width;
                insertTable.Width = tableSizeControlHost.Width;
            }

            protected override void OnResize(EventArgs e)
            {
                base.OnResize(e);
                ResizeControl();
            }

            protected override void OnOpened(EventArgs e)
            {
                base.OnOpened(e);
                // Focus on the grid sends the arrow keys, Cancel and Enter to its ProcessDialogKey
                // as soon as the menu opens.
                tableSizeControl.Focus();
            }
        }
    }
}
