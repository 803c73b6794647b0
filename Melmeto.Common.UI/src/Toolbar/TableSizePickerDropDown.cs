/*
 * Builds a drop-down toolbar button whose popup holds a header label, a hosted grid control for
 * sweeping out a table size and, optionally, a button that asks for the insert-table dialog. The
 * grid control owns all selection state: mouse moves or arrow keys change its selected size, it
 * grows its visible grid toward a maximum, and it resizes itself to fit. The drop-down listens to
 * the grid's events, copies its caption into the header, re-raises a committed size as
 * TableSizeChanged and collapses the popup on commit or cancel. The popup content is built at
 * construction and rebuilt whenever the dialog button's visibility is set.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using DevComponents.DotNetBar;
using Melmeto.Common.UI.Resources;

namespace Melmeto.Common.UI.Toolbar
{
    [DefaultEvent("TableSizeChanged"), Description("ToolStripItem that allows selecting a table size."), ToolboxItem(false)]
    public class TableSizePickerDropDown : ButtonItem
    {
        /// <summary>
        /// True once InitializeDropDown has populated SubItems; OnPopupOpen builds the content only
        /// while this is still false.
        /// </summary>
        bool m_TableSizePickerInitialized;
        TableSizeControl tableSizeControl;
        ControlContainerItem tableSizeControlHost;
        LabelItem header;
        ButtonItem insertTable;

        /// <summary>
        /// Read by InitializeDropDown to decide whether the dialog button is appended after the
        /// grid.
        /// </summary>
        bool insertTableMenuItemVisible;
        [DefaultValue(true)]
        public bool InsertTableMenuItemVisible
        {
            get { return insertTableMenuItemVisible; }
            // Every assignment, even of the same value, clears and rebuilds the popup items, so a
            // new grid control is created and any selection in the old one is lost.
            set
            {
                insertTableMenuItemVisible = value;
                InitializeDropDown();
            }
        }

        public TableSizePickerDropDown(): this(string.Empty, string.Empty)
        {
        }

        public TableSizePickerDropDown(string sItemName) : this(sItemName, string.Empty)
        {
        }

        /// <summary>
        /// Setting InsertTableMenuItemVisible here is what first builds the popup, so the header
        /// and grid exist before any popup opens.
        /// </summary>
        public TableSizePickerDropDown(string sItemName, string ItemText) : base(sItemName, ItemText)
        {
            AutoExpandOnClick = true;
            InsertTableMenuItemVisible = true;
        }

        /// <summary>
        /// The new instance builds its own popup in its constructor; the base class then copies the
        /// shared item settings onto it.
        /// </summary>
        public override BaseItem Copy()
        {
            TableSizePickerDropDown oCopy = new TableSizePickerDropDown();
            this.CopyToItem(oCopy);
            return oCopy;
        }

        protected override void CopyToItem(BaseItem item)
        {
            TableSizePickerDropDown ci = item as TableSizePickerDropDown;
            base.CopyToItem(ci);
        }

        /// <summary>
        /// Returning false keeps the designer from persisting the popup items, which
        /// InitializeDropDown generates in code.
        /// </summary>
        protected override bool ShouldSerializeSubItems()
        {
            return false;
        }

        protected override void OnPopupOpen(PopupOpenEventArgs e)
        {
            if (!m_TableSizePickerInitialized)
            {
                InitializeDropDown();
            }
            // Focusing the grid lets arrow keys and Return reach its ProcessDialogKey as soon as
            // the popup shows.
            tableSizeControl.Focus();
            base.OnPopupOpen(e);
        }
 
        private void InitializeDropDown()
        {
            // Clearing first stops a rebuild from stacking a second header, grid and button after
            // the existing ones.
            SubItems.Clear();

            Image = IconLibrary.ToSmallBitmap(Resources.Icons.Table);

            header = new LabelItem();
            header.CanCustomize = false;
            header.Text = "Insert Table"; 
            header.BackColor = ColorScheme.GetColor("DDE7EE");
            header.ForeColor = ColorScheme.GetColor("00156E");
            header.PaddingBottom = 1;
            header.PaddingLeft = 8;
            header.PaddingRight = 0;
            header.PaddingTop = 1;
            header.BorderSide = eBorderSide.Bottom;
            header.SingleLineColor = ColorScheme.GetColor("C5C5C5");
            header.BorderType = eBorderType.SingleLine;
            // Disabled so the header acts as a caption that cannot be clicked; its Text is later
            // replaced by the grid's caption.
            header.Enabled = false;
            SubItems.Add(header);

            tableSizeControl = new TableSizeControl();

            // These four subscriptions are the only link between the grid and this item: caption
            // updates, commit, cancel and size changes all flow through them.
            tableSizeControl.TableSizeSelected += new TableSizeSelectedEventHandler(control_TableSizeSelected);
            tableSizeControl.SelectedTextChanged += new EventHandler(control_SelectedTextChanged);
            tableSizeControl.SelectionCanceled += new EventHandler(tableSizeControl_SelectionCanceled);
            // The grid changes its own Size whenever its visible range changes, so the host must
            // be re-measured to keep the popup fitting the grid.
            tableSizeControl.Resize += new EventHandler(tableSizeControl_Resize);

            tableSizeControlHost = new ControlContainerItem();
            tableSizeControlHost.Control = tableSizeControl;
            tableSizeControlHost.AllowItemResize = true;

            ItemContainer ic = new ItemContainer();
            ic.SubItems.Add(tableSizeControlHost);
            SubItems.Add(ic);

            // Insert table dialog menu item
            if (InsertTableMenuItemVisible)
            {
                insertTable = new ButtonItem("InsertTableDialog", "&Insert Table");
                insertTable.Click += new EventHandler(insertTable_Click);
                insertTable.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Table);
                // BeginGroup separates the dialog button from the grid above it.
                insertTable.BeginGroup = true;
                insertTable.CanCustomize = false;
                SubItems.Add(insertTable);
            }
            
            m_TableSizePickerInitialized = true;
        }

        private void insertTable_Click(object sender, EventArgs e)
        {
            OnShowTableDialog();
        }

        private void tableSizeControl_Resize(object sender, EventArgs e)
        {
            // For example, growing the default grid from 10 to 11 columns resizes the control from
            // 168 by 136 to 184 by 136 pixels, and the host follows.
            tableSizeControlHost.RecalcSize(); 
        }

        IWin32Window _OwnerWindow;
        [Browsable(false), DefaultValue(null)]
        public IWin32Window OwnerWindow
        {
            get { return _OwnerWindow; }
            set { _OwnerWindow= value; }
        }


        protected override void OnCommandChanged()
        {
            // We don't want the default behavior, since this item will never represent
            // any Command object.
        }

        /// <summary>
        /// Occurs when the insert table dialog is requested.
        /// </summary>
        public event EventHandler ShowTableDialog;

        /// <summary>
        /// Occurs when a table size is selected in the control.
        /// </summary>
        public event TableSizeSelectedEventHandler TableSizeChanged;

        /// <summary>
        /// Raises the ShowTableDialog event.
        /// </summary>
        protected virtual void OnShowTableDialog()
        {
            if (ShowTableDialog != null)
            {
                ShowTableDialog(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the TableSizeChanged event.
        /// </summary>
        /// <param name="e">Contains event data.</param>
        protected virtual void OnTableSizeChanged(TableSizeEventArgs e)
        {
            if (TableSizeChanged != null)
            {
                // Handlers receive the grid's own event data, so SelectedSize.Width is the column
                // count and Height the row count.
                TableSizeChanged(this, e);
            }
        }

        private void control_SelectedTextChanged(object sender, EventArgs e)
        {
            // Gives live feedback in the header, e.g. "3 x 2 Table" while the pointer is over the
            // third column of the second row, or the default caption when the selection is empty.
            header.Text = tableSizeControl.SelectedText;
        }

        private void control_TableSizeSelected(object sender, TableSizeEventArgs e)
        {
            OnTableSizeChanged(e);
            // The size is reported before the popup collapses, so handlers run while it is still
            // open.
            BaseItem.CollapseAll(this);
        }

        private void tableSizeControl_SelectionCanceled(object sender, EventArgs e)
        {
            // Cancel closes the popup without raising TableSizeChanged; the grid keeps its last
            // selection.
            BaseItem.CollapseAll(this);
        }

        /// <summary>
        /// Represents the <see cref="TableSizePickerDropDown.TableSizeChanged"/> event.
        /// </summary>
        public class TableSizeEventArgs : EventArgs
        {
            private Size selectedSize;

            /// <summary>
            /// Initializes a new instance of the <see cref="TableSizeEventArgs"/> class.
            /// </summary>
            /// <param name="selectedSize">The selected table size.</param>
            public TableSizeEventArgs(Size selectedSize)
            {
                this.selectedSize = selectedSize;
            }

            /// <summary>
            /// Gets the selected table size.
            /// </summary>
            public Size SelectedSize
            {
                get
                {
                    return this.selectedSize;
                }
            }
        }

        /// <summary>
        /// A control UI to select a Table size
        /// Please note that the dropdown containing this control will not
        /// close if clicked inside and seems hang, so use the button's click event
        /// of the containing UI element
        /// </summary>
        private class TableSizeControl : Control
        {
            /// <summary>
            /// Caption used whenever either axis of the selection is zero.
            /// </summary>
            private const string buttonTextDefault = "Insert Table";

            public event TableSizeSelectedEventHandler TableSizeSelected;
            public event EventHandler SelectedTextChanged;
            public event EventHandler SelectionCanceled;
            
            /// <summary>
            /// A zero on an axis of minimumRange or maximumRange means that axis has no limit, as
            /// ConstrainSizeToLimits shows.
            /// </summary>
            private Size minimumRange = new Size(0, 0);
            private Size maximumRange = new Size(20, 16);
            /// <summary>
            /// Columns and rows currently drawn; starts at 10 by 8, grows through SelectedSize and
            /// ExpandPool, and can be clamped down when MaximumRange changes.
            /// </summary>
            private Size visibleRange = new Size(10, 8);
            /// <summary>
            /// Selected columns (Width) by rows (Height), counted from the top-left cell; zero on
            /// either axis means nothing is selected.
            /// </summary>
            private Size checkedRange = new Size(0, 0);
            private string buttonText = buttonTextDefault;

            /// <summary>
            /// Pitch in pixels from one cell to the next; cellSpacing is the gap inside that pitch
            /// and also the margin around the grid.
            /// </summary>
            private int cellSize = 16;
            private int cellSpacing = 4;

            private Color innerSelectionColor = Color.FromArgb(255, 226, 148);
            private Color outerSelectionColor = Color.FromArgb(239, 72, 16);

            private Color borderColor = SystemColors.WindowText;
            private Color textColor = SystemColors.WindowText;

            /// <summary>
            /// Cleared by any arrow key; mouse moves then stop changing the selection until the
            /// control becomes visible again.
            /// </summary>
            private bool selectUsingMouse = true;

            public TableSizeControl()
            {
                // Double buffering and ResizeRedraw avoid flicker, since the grid is repainted on
                // every pointer move and resize.
                this.DoubleBuffered = true;

                this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                this.SetStyle(ControlStyles.ResizeRedraw, true);
                this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

                this.BackColor = Color.Transparent;

                // Sizes the control for the default 10 by 8 grid: 16 pixel cells with 4 pixel
                // spacing give 168 by 136 pixels.
                this.UpdateLayout();
            }

            public int CellSpacing
            {
                get { return cellSpacing; }
                set
                {
                    // Spacing must be at least 1 and at most CellSize - 1, which keeps the drawn
                    // cell width CellSize - CellSpacing - 1 at zero or more; with 16 pixel cells,
                    // 15 is the largest allowed.
                    if (value <= 0 || value + 1 > this.CellSize)
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    if (cellSpacing != value)
                    {
                        cellSpacing = value;
                        this.UpdateLayout();
                    }
                }
            }

            public int CellSize
            {
                get { return cellSize; }
                set
                {
                    // 5 is the minimum cell size required.
                    if (value <= 4)
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    if (cellSize != value)
                    {
                        cellSize = value;
                        this.UpdateLayout();
                    }
                }
            }

            public Size MinimumRange
            {
                get { return minimumRange; }
                set
                {
                    // Negative values are rejected; a positive minimum must also be strictly below
                    // the stored maximum on that axis, and because that test also applies when the
                    // maximum is zero, a positive minimum needs a positive maximum.
                    if ((value.Width < 0) || (value.Height < 0))
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                    // Minimum range cannot be greater than maximum.
                    if (((value.Width > 0) && (value.Width >= this.maximumRange.Width)) || ((value.Height > 0) && (value.Height >= this.maximumRange.Height)))
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    minimumRange = value;

                    // Re-clamps the selection at once, so raising the minimum can change it: a
                    // minimum of 2 by 2 turns an empty selection into 2 by 2 with the caption "2 x
                    // 2 Table".
                    this.SelectedSize = this.ConstrainSizeToLimits(this.SelectedSize);
                }
            }

            public Size MaximumRange
            {
                get { return maximumRange; }
                set
                {
                    if ((value.Width < 0) || (value.Height < 0))
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    // A positive maximum must exceed the minimum on that axis; zero, meaning
                    // unbounded, always passes.
                    if (((value.Width > 0) && (value.Width <= this.minimumRange.Width)) || ((value.Height > 0) && (value.Height <= this.minimumRange.Height)))
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    maximumRange = value;

                    // Both selection and visible grid are clamped, so a maximum of 6 by 6 shrinks
                    // the default 10 by 8 grid, and the control, to 6 by 6.
                    this.SelectedSize = this.ConstrainSizeToLimits(this.SelectedSize);
                    this.VisibleRange = this.ConstrainSizeToLimits(this.VisibleRange);
                }
            }

            public Size VisibleRange
            {
                get { return visibleRange; }
                set
                {
                    // The control is resized only when the clamped value differs from the current
                    // one.
                    Size size = this.ConstrainSizeToLimits(value);

                    if (visibleRange != size)
                    {
                        visibleRange = size;
                        this.UpdateLayout();
                    }
                }
            }

            public Size SelectedSize
            {
                get { return checkedRange; }
                set
                {
                    Size size = this.ConstrainSizeToLimits(value);

                    if (checkedRange != size)
                    {
                        checkedRange = size;
                        // A 3 by 2 selection gives "3 x 2 Table"; a selection with a zero axis
                        // falls back to the default caption.
                        this.buttonText = ((checkedRange.Width > 0) && (checkedRange.Height > 0) ? string.Format("{0} x {1} Table", checkedRange.Width, checkedRange.Height) : buttonTextDefault);

                        this.OnSelectedTextChanged(EventArgs.Empty);
                        this.Invalidate();
                    }

                    // Runs on every assignment, changed or not: the visible grid is widened to
                    // cover the selection and never shrunk here, e.g. visible 10 by 8 with a
                    // selection of 11 by 3 becomes 11 by 8.
                    size.Width = Math.Max(size.Width, this.VisibleRange.Width);
                    size.Height = Math.Max(size.Height, this.VisibleRange.Height);

                    this.VisibleRange = size;
                }
            }

            /// <summary>
            /// Result of QueryHit: Pool with a zero-based column and row, or Border with both set
            /// to -1.
            /// </summary>
            protected struct HitInfo
            {
                public HitPart part;
                public int col;
                public int row;
            }

            protected enum HitPart
            {
                Border,
                Pool
            }

            protected HitInfo QueryHit(Point pt)
            {
                HitInfo hitInfo;

                hitInfo = new HitInfo();

                Rectangle bounds = this.PoolBounds;

                if (bounds.Contains(pt))
                {
                    hitInfo.part = HitPart.Pool;
                    // The pool covers each cell's whole pitch, gaps included; e.g. point (45, 30)
                    // with pool origin (8, 4) and 16 pixel cells gives column 2, row 1.
                    hitInfo.col = (pt.X - bounds.X) / CellSize;
                    hitInfo.row = (pt.Y - bounds.Y) / CellSize;
                }
                else
                {
                    hitInfo.part = HitPart.Border;
                    hitInfo.col = -1;
                    hitInfo.row = -1;
                }

                return hitInfo;
            }

            /// <summary>
            /// Raises the SelectedTextChanged event.
            /// </summary>
            /// <param name="e">Contains event data.</param>
            protected virtual void OnSelectedTextChanged(EventArgs e)
            {
                if (this.SelectedTextChanged != null)
                {
                    this.SelectedTextChanged(this, e);
                }
            }

            /// <summary>
            /// Raises the TableSizeSelected event.
            /// </summary>
            /// <param name="e">Contains event data.</param>
            protected virtual void OnTableSizeSelected(TableSizeEventArgs e)
            {
                if (this.TableSizeSelected != null)
                {
                    this.TableSizeSelected(this, e);
                }
            }

            /// <summary>
            /// Raises the SelectionCanceled event.
            /// </summary>
            /// <param name="e">Contains event data.</param>
            protected virtual void OnSelectionCanceled(EventArgs e)
            {
                if (this.SelectionCanceled != null)
                {
                    this.SelectionCanceled(this, e);
                }
            }

            /// <summary>
            /// Raises the VisibleChanged event.
            /// </summary>
            /// <param name="e">Contains event data.</param>
            protected override void OnVisibleChanged(EventArgs e)
            {
                base.OnVisibleChanged(e);

                if (this.Visible)
                {
                    // Each time the grid is shown again, mouse selection is re-enabled, undoing a
                    // switch made by the keyboard.
                    this.selectUsingMouse = true;
                }
            }

            /// <summary>
            /// Paints the grid of cells, highlighting the selected ones.
            /// </summary>
            /// <param name="e">Contains event data.</param>
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                using (Pen selectedInnerPen = new Pen(this.innerSelectionColor))
                using (Pen selectedOuterPen = new Pen(this.outerSelectionColor))
                using (Pen pen = new Pen(this.borderColor))
                {
                    // Since DrawRectangle covers width + 1 pixels, a 16 pixel pitch with 4 pixel
                    // spacing draws an 11 wide outline spanning 12 pixels, leaving a 4 pixel gap.
                    int width = this.CellSize - this.CellSpacing - 1;
                    Rectangle rect = new Rectangle(0, this.PoolBounds.Top, width, width);

                    for (int row = 0; row < this.visibleRange.Height; row++)
                    {
                        rect.X = this.PoolBounds.Left;
                        for (int col = 0; col < this.visibleRange.Width; col++)
                        {
                            // Selected cells get an inner outline plus one inflated by a pixel on
                            // each side.
                            if (col < this.checkedRange.Width && row < this.checkedRange.Height)
                            {
                                e.Graphics.DrawRectangle(selectedInnerPen, rect);
                                e.Graphics.DrawRectangle(selectedOuterPen, Rectangle.Inflate(rect, 1, 1));
                            }
                            else
                            {
                                e.Graphics.DrawRectangle(pen, rect);
                            }
                            rect.X += this.CellSize;
                        }

                        rect.Y += this.CellSize;
                    }
                }
            }

            /// <summary>
            /// Changes the selection with the arrow keys.
            /// </summary>
            /// <param name="keyData">The key that was pressed.</param>
            protected override bool ProcessDialogKey(Keys keyData)
            {
                bool retVal = true;
                // Works on a copy of the selection and applies it once after the switch.
                Size size = this.SelectedSize;

                switch (keyData)
                {
                    case Keys.Up:
                        this.selectUsingMouse = false;
                        // Up and Left stop at zero; reaching zero on either axis restores the
                        // default caption while the other axis keeps its value.
                        if (size.Height > 0) size.Height--;
                        break;
                    case Keys.Down:
                        this.selectUsingMouse = false;
                        // Down and Right also raise the other axis to at least 1, so the first
                        // such key from an empty grid selects a single 1 by 1 cell.
                        size.Height++;
                        size.Width = Math.Max(1, size.Width);
                        break;
                    case Keys.Left:
                        this.selectUsingMouse = false;
                        if (size.Width > 0) size.Width--;
                        break;
                    case Keys.Right:
                        this.selectUsingMouse = false;
                        size.Width++;
                        size.Height = Math.Max(1, size.Height);
                        break;
                    // Leaves the selection unchanged and lets the drop-down close the popup.
                    case Keys.Escape:
                        this.OnSelectionCanceled(new EventArgs());
                        break;
                    case Keys.Return:
                        // Commits the current selection; EndSelection ignores it when either axis
                        // is zero.
                        this.EndSelection();
                        break;
                    default:
                        retVal = false;
                        break;
                }

                // For Escape, Return and unhandled keys the size is unchanged, so SetSelection
                // does nothing.
                this.SetSelection(size);

                // Handled keys return true and stop here; any other key goes to the base
                // implementation.
                return retVal || base.ProcessDialogKey(keyData);
            }

            /// <summary>
            /// Starts a mouse selection.
            /// </summary>
            /// <param name="e">Contains event data.</param>
            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);

                HitInfo hitInfo = this.QueryHit(e.Location);

                // After keyboard use, a click anywhere commits the keyboard selection instead of
                // starting a drag.
                if (!this.selectUsingMouse)
                {
                    this.Capture = false;
                    this.EndSelection();
                    return;
                }

                // In mouse mode only a press inside the grid starts a drag; capturing the mouse
                // keeps moves beyond the control arriving, so ExpandPoolToPt can grow the grid.
                if (hitInfo.part == HitPart.Pool)
                {
                    if (selectUsingMouse)
                        this.ExpandPoolToPt(e.Location);
                    this.Capture = true;
                }
            }

            /// <summary>
            /// Ends a mouse selection.
            /// </summary>
            /// <param name="e">Contains event data.</param>
            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);

                // Releasing a captured drag commits the swept size; EndSelection ignores an empty
                // one.
                if (this.Capture == true)
                {
                    this.Capture = false;
                    this.EndSelection();
                }
            }

            /// <summary>
            /// Updates the selection to follow the mouse.
            /// </summary>
            /// <param name="e">Contains event data.</param>
            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);

                if (selectUsingMouse)
                {
                    HitInfo hit = this.QueryHit(e.Location);

                    // While dragging, a pointer near or past the right or bottom edge adds columns
                    // or rows before the selection is recalculated.
                    if (this.Capture == true)
                    {
                        this.ExpandPoolToPt(e.Location);
                    }

                    // A pointer over cell (col, row) selects col + 1 by row + 1 cells; outside the
                    // grid the selection becomes empty.
                    this.SelectedSize = ((hit.part == HitPart.Pool) ? new Size(hit.col + 1, hit.row + 1) : new Size(0, 0));
                }
            }

            private Rectangle PoolBounds
            {
                get
                {
                    int width = this.CellSize * this.VisibleRange.Width;
                    int height = this.CellSize * this.VisibleRange.Height;

                    // The grid starts twice the spacing from the left and one spacing from the
                    // top; with defaults that is (8, 4) with a 160 by 128 pool.
                    return new Rectangle((this.CellSpacing * 2), this.CellSpacing, width, height);
                }
            }

            private Size LayoutSize
            {
                get
                {
                    // Adds twice the spacing to each axis, e.g. a 160 by 128 pool gives a 168 by
                    // 136 control.
                    return (this.PoolBounds.Size + new Size(this.CellSpacing * 2, this.CellSpacing * 2));
                }
            }

            private void UpdateLayout()
            {
                // Assigning a different Size raises Resize, which the drop-down uses to re-measure
                // its host.
                this.Size = this.LayoutSize;
            }

            private void SetSelection(Size size)
            {
                // Comparing with the clamped value means a key press that only pushes past a limit
                // changes nothing.
                if (this.SelectedSize != this.ConstrainSizeToLimits(size))
                {
                    this.SelectedSize = size;
                    this.ExpandPool(new Size(Math.Max(0, this.SelectedSize.Width - this.VisibleRange.Width), Math.Max(0, this.SelectedSize.Height - this.VisibleRange.Height)));
                }
            }

            private void EndSelection()
            {
                // Only a selection of at least one column and one row is reported.
                if (this.SelectedSize.Width > 0 && this.SelectedSize.Height > 0)
                    this.OnTableSizeSelected(new TableSizeEventArgs(this.SelectedSize));
            }

            /// <summary>
            /// Each bound applies only when it is positive; e.g. with a maximum of 20 by 16, 25 by
            /// 3 becomes 20 by 3, and with the default zero minimum small sizes pass through.
            /// </summary>
            private Size ConstrainSizeToLimits(Size size)
            {
                if (this.MinimumRange.Width > 0)
                {
                    size.Width = Math.Max(this.MinimumRange.Width, size.Width);
                }

                if (this.MaximumRange.Width > 0)
                {
                    size.Width = Math.Min(this.MaximumRange.Width, size.Width);
                }

                if (this.MinimumRange.Height > 0)
                {
                    size.Height = Math.Max(this.MinimumRange.Height, size.Height);
                }

                if (this.MaximumRange.Height > 0)
                {
                    size.Height = Math.Min(this.MaximumRange.Height, size.Height);
                }

                return size;
            }

            private void ExpandPoolToPt(Point pt)
            {
                Rectangle bounds = this.PoolBounds;
                Size size = new Size(0, 0);

                // Triggers once the point is within CellSpacing of the right edge; integer
                // division truncates toward zero, so with the edge at 168 and 16 pixel cells, x =
                // 166 gives -2 / 16 + 1 = 1 column and x = 190 gives 22 / 16 + 1 = 2.
                if (pt.X > bounds.Right - this.CellSpacing)
                    size.Width = ((pt.X - bounds.Right) / this.CellSize) + 1;
                if (pt.Y > bounds.Bottom - this.CellSpacing)
                    size.Height = ((pt.Y - bounds.Bottom) / this.CellSize) + 1;

                this.ExpandPool(size);
            }

            private void ExpandPool(Size sizeIncrease)
            {
                Size size = this.VisibleRange;

                // An axis grows only if the whole increase fits within its positive maximum;
                // otherwise it stays as is, e.g. 19 columns plus 2 with a maximum of 20 stays at
                // 19.
                if (sizeIncrease.Width > 0 &&
                    (this.MaximumRange.Width <= 0 ||
                    this.VisibleRange.Width + sizeIncrease.Width <= this.MaximumRange.Width))
                {
                    size.Width += sizeIncrease.Width;
                }
                if (sizeIncrease.Height > 0 &&
                    (this.MaximumRange.Height <= 0 ||
                    this.VisibleRange.Height + sizeIncrease.Height <= this.MaximumRange.Height))
                {
                    size.Height += sizeIncrease.Height;
                }

                this.VisibleRange = size;
            }

            public string SelectedText
            {
                // Caption the drop-down copies into its header through SelectedTextChanged.
                get { return buttonText; }
            }


        }

        /// <summary>
        /// Represents a method that will handle the <see cref="TableSizePickerDropDown.TableSizeChanged"/> event.
        /// </summary>
        public delegate void TableSizeSelectedEventHandler(object sender, TableSizeEventArgs e);
    }
}
