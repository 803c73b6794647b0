/*
 * Replaces the native painting of the list view's column header and adds column sizing and
 * selection-reset blocking. Once the handle exists, CreateHandle applies the explorer theme and
 * attaches a nested NativeWindow to the header control. That window takes over every header
 * WM_PAINT and calls back into the parent to draw the background, then each column in display
 * order with its image, sort arrow and text, using colors from the DotNetBar list view color
 * table. The list's own WndProc filters mouse presses when selection reset is disabled. Column
 * widths are recomputed on size changes and whenever a sizing option is set, but only in Details
 * view.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Rendering;

using Melmeto.Common.Win32;

#endregion

namespace Melmeto.Common.UI
{
  public class VistaListView : ListView
  {
    /// <summary>
    /// Stays null until CreateHandle runs, because the header window handle can only be obtained
    /// from an existing list view handle.
    /// </summary>
    private HeaderHandler m_HeaderHandler = null;
    private bool m_EnableSelectionReset = true;
    private bool m_EnableVistaStyle = true;
    private bool _lastColumnFillsWidth = false;
    private bool _allColumnsEvenSpread = false;
    private eRenderMode m_RenderMode = eRenderMode.Global;
    private BaseRenderer m_DefaultRenderer = null;
    private BaseRenderer m_Renderer = null;
    /// <summary>
    /// Cached on first use by GetColorTable and never refreshed afterwards, even if the renderer
    /// changes.
    /// </summary>
    private Office2007ListViewColorTable m_ListViewColorTable = null;
    /// <summary>
    /// Width of the last column captured the first time fill layout runs, used as its lower bound;
    /// 0 means "not yet captured", and it is reset to 0 whenever fill is off, so turning fill back
    /// on captures the current width again.
    /// </summary>
    private int _lastColumnMinWidth = 0;

    #region Public
    /// <summary>
    /// Gets or sets value indicating whether to allow reset selected item by clicking away from the item.
    /// </summary>
    [DefaultValue(true),
    Description("Gets or sets value indicating whether to allow reset selected item by clicking away from the item."),
    Category("Behavior")]
    public bool AllowSelectionReset
    {
      get
      {
        return this.m_EnableSelectionReset;
      }
      set
      {
        this.m_EnableSelectionReset = value;
      }
    }

    [DefaultValue(true),
    Description("Gets or sets value indicating whether to support Vista List View style (will work only on Vista operating system)."),
    Category("Appearance")]
    public bool EnableVistaStyle
    {
      get
      {
        return this.m_EnableVistaStyle;
      }
      set
      {
        this.m_EnableVistaStyle = value;
        // The theme is applied at once, and only a true value has any effect here;
        // EnableVistaListViewStyle reads Handle, which makes WinForms create the handle if it does
        // not exist yet.
        this.EnableVistaListViewStyle();
      }
    }

    [DefaultValue(false),
    Description("Gets or sets value indicating whether last column (when in detail view) will fill the remainder of the list view size"),
    Category("Column Behavior")]
    public bool LastColumnFillsWidth
    {
      get
      {
        return _lastColumnFillsWidth;
      }
      set
      {
        this._lastColumnFillsWidth = value;
        // Re-runs the layout immediately, so the new setting takes effect without waiting for a
        // resize.
        this.LayoutColumns();
      }
    }

    [DefaultValue(false),
    Description("Gets or sets value indicating whether all the column (when in detail view) will evenly fill the list view width"),
    Category("Column Behavior")]
    public bool AllColumnsEvenSpread
    {
      get
      {
        return _allColumnsEvenSpread;
      }
      set
      {
        _allColumnsEvenSpread = value;
        LayoutColumns();
      }
    }

    [DefaultValue(SortOrder.None),
    Description("Gets or sets value indicating whether or not to display the sorted column header arrow for direction, and if so which direction"),
    Category("Column Behavior")]
    public SortOrder SortingHeaders { get; set; }

    [DefaultValue(0),
    Description("Gets or sets value specifying the column to display the sorted column header arrows on. If GroupingSorting is SortOrder.None this value is ignored"),
    Category("Column Behavior")]
    public int SortingHeadersColumnIndex { get; set; }
    #endregion

    public VistaListView()
    {
      this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
    }

    protected override void CreateHandle()
    {
      base.CreateHandle();

      this.EnableVistaListViewStyle();

      // Must come after base.CreateHandle, because the handler asks this control's handle for its
      // header window.
      this.m_HeaderHandler = new HeaderHandler(this);

      // In Windows XP groups header text are rendered somewhat below it should be
      // to fix the problem shift the group header to left, which causes text to shift
      // towards top.
      if (System.Environment.OSVersion.Version.Major < 6)
      {
        NativeMethods.LVGROUPMETRICS lvgmetrics = new NativeMethods.LVGROUPMETRICS();
        lvgmetrics.cbSize = Marshal.SizeOf(lvgmetrics);
        lvgmetrics.mask = 1;
        lvgmetrics.left = -15;
        NativeMethods.SendMessage(this.Handle, NativeMethods.LVM_SETGROUPMETRICS, IntPtr.Zero, ref lvgmetrics);
      }
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);

      // The sortcol header resizes the listview and it flickers quite a lot,
      // this resolves the problem.
      this.Invalidate();
    }

    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
      switch (m.Msg)
      {
        case NativeMethods.WM_LBUTTONDOWN:
        case NativeMethods.WM_LBUTTONDBLCLK:
        case NativeMethods.WM_MBUTTONDOWN:
        case NativeMethods.WM_MBUTTONDBLCLK:
          // With reset disabled, a left or middle press whose hit test finds no item returns
          // without calling base.WndProc, so the native list never sees it and the current
          // selection stays; presses on an item pass through normally.
          if (AllowSelectionReset == false)
          {
            // LOWORD and HIWORD of LParam carry the client x and y of the press.
            ListViewHitTestInfo listInfo = this.HitTest(m.LParam.LOWORD(), m.LParam.HIWORD());
            if (listInfo != null)
            {
              if (listInfo.Item == null)
              {
                m.Msg = 0x0;
                return;
              }
            }
          }
          break;
        case NativeMethods.WM_RBUTTONDOWN:
        case NativeMethods.WM_RBUTTONDBLCLK:
          // With reset disabled, every right press is swallowed, whether on an item or not, and a
          // synthetic right-button MouseUp with click count 1 is raised instead, even for a
          // double-click. MouseUp subscribers still see the click while the native control never
          // changes selection from it.
          if (AllowSelectionReset == false)
          {
            this.OnMouseUp(new MouseEventArgs(MouseButtons.Right, 1, m.LParam.LOWORD(), m.LParam.HIWORD(), 0));
            m.Msg = 0x0;
            return;
          }
          break;
      }
      
      base.WndProc(ref m);
    }
    
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);

      // Keeps fill or even spread in step with the new control width.
      LayoutColumns();
    }

    #region Privates
    private void EnableVistaListViewStyle()
    {
      if (this.EnableVistaStyle == true)
      {
        try
        {
          // Applies the "explorer" visual theme to the list view window.
          NativeMethods.SetWindowTheme(this.Handle, "explorer", null);
        }
        catch
        {
          // Wine explorer doesn't like SetWindowTheme
        }
      }
    }

    /// <summary>
    /// Retrieves the current renderer object.
    /// </summary>
    /// <returns></returns>
    public virtual DevComponents.DotNetBar.Rendering.BaseRenderer GetRenderer()
    {
      // The global renderer is used in Global mode, the own renderer in Custom mode, and otherwise
      // a lazily created Office2007Renderer, which is then reused on later calls.
      if (m_RenderMode == eRenderMode.Global && GlobalManager.Renderer != null)
        return GlobalManager.Renderer;
      if (m_RenderMode == eRenderMode.Custom && m_Renderer != null)
        return m_Renderer;

      if (m_DefaultRenderer == null)
        m_DefaultRenderer = new DevComponents.DotNetBar.Rendering.Office2007Renderer();
      return m_DefaultRenderer;
    }

    private Office2007ListViewColorTable GetColorTable()
    {
      if (m_ListViewColorTable == null)
      {
        // If the renderer is not an Office2007Renderer, the cache stays null and the lookup is
        // tried again on the next call.
        DevComponents.DotNetBar.Rendering.Office2007Renderer renderer = this.GetRenderer() as DevComponents.DotNetBar.Rendering.Office2007Renderer;
        if (renderer != null)
          m_ListViewColorTable = renderer.ColorTable.ListViewEx;
      }

      return m_ListViewColorTable;
    }

    private void PaintHeaderBackground(Graphics g, Rectangle r)
    {
      Office2007ListViewColorTable ct = this.GetColorTable();

      DisplayHelp.FillRectangle(g, r, ct.ColumnBackground);

      using (Pen p = new Pen(ct.Border))
      {
        // Draws a one-pixel border along the bottom edge of the header strip.
        g.DrawLine(p, r.X, r.Bottom - 1, r.Right, r.Bottom - 1);
      }
    }

    private IList GetOrderedColumnList()
    {
      IList columnCol = this.Columns;

      if (this.AllowColumnReorder == true)
      {
        // Copies Columns first so the list already has one slot per column, then moves each column
        // to the slot of its DisplayIndex. For example, A at 2, B at 0 and C at 1 gives [B, C, A],
        // the left-to-right order on screen.
        ArrayList arraylist = new ArrayList(this.Columns);
        foreach (ColumnHeader col in columnCol)
        {
          arraylist[col.DisplayIndex] = col;
        }
        columnCol = arraylist;
      }

      return columnCol;
    }

    private void DrawColumnHeaderInternal(DrawListViewColumnHeaderEventArgs e)
    {
      Graphics g = e.Graphics;
      Rectangle r = e.Bounds;

      Office2007ListViewColorTable ct = this.GetColorTable();

      Color colorLT = ct.ColumnBackground.Start;
      Color colorRB = ct.ColumnBackground.End;

      // A pressed column swaps the gradient ends so it appears pushed in; this is skipped when the
      // End color is empty.
      if ((e.State & ListViewItemStates.Selected) == ListViewItemStates.Selected && !colorRB.IsEmpty)
      {
        Color colorTemp = colorLT;
        colorLT = colorRB;
        colorRB = colorTemp;
      }

      DisplayHelp.FillRectangle(g, r, colorLT, colorRB, ct.ColumnBackground.GradientAngle);
    
      using (Pen p = new Pen(ct.Border))
      {
        g.DrawLine(p, r.X, r.Bottom - 1, r.Right, r.Bottom - 1);
      }

      using (Pen p = new Pen(ct.ColumnSeparator))
      {
        // Vertical separator at the column's right edge, inset 3 pixels from the top and 4 from
        // the bottom.
        g.DrawLine(p, r.Right - 1, r.Y + 3, r.Right - 1, r.Bottom - 4);
      }

      const TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis;

      TextFormatFlags newFlags = flags;

      // Left alignment adds no flag, because left is the TextRenderer default.
      switch (e.Header.TextAlign)
      {
        case HorizontalAlignment.Right:
          newFlags |= TextFormatFlags.Right;
          break;

        case HorizontalAlignment.Center:
          newFlags |= TextFormatFlags.HorizontalCenter;
          break;
      }

      if (e.Header.ImageList != null)
      {
        if (e.Header.ImageIndex >= 0 || (e.Header.ImageKey != null && e.Header.ImageKey.Length > 0))
        {
          Image image = null;

          // ImageIndex wins over ImageKey when both are set.
          if (e.Header.ImageIndex >= 0)
          {
            image = e.Header.ImageList.Images[e.Header.ImageIndex];
          }
          else
          {
            image = e.Header.ImageList.Images[e.Header.ImageKey];
          }


          if (image != null)
          {
            Rectangle imageRect = new Rectangle(r.X + 2, r.Y + (r.Height - image.Height) / 2, image.Width, image.Height);

            // With right-to-left layout the image sits 2 pixels from the right edge and the text
            // area loses its width plus 2. Otherwise the text area starts right after the image,
            // so the 2-pixel left padding overlaps the text area.
            if (this.RightToLeft == RightToLeft.Yes)
            {
              imageRect.X = r.Right - imageRect.Width - 2;
              r.Width -= (imageRect.Width + 2);
            }
            else
            {
              r.Width -= imageRect.Width;
              r.X += imageRect.Width;
            }

            g.DrawImage(image, imageRect);
          }
        }
      }

      // Render sorting headers
      if (this.SortingHeaders != SortOrder.None && (e.ColumnIndex == this.SortingHeadersColumnIndex))
      {
        // Receives the rectangle already narrowed by any image, so the arrow centers over the text
        // area rather than the whole column.
        DrawDirectionalArrowsToIndicateSortingDirection(g, r, ct);
      }

      this.DrawHeaderText(g, e.Font, e.ForeColor, newFlags, e.Header.Text, r);
    }

    private void DrawDirectionalArrowsToIndicateSortingDirection(Graphics g, Rectangle colBounds, Office2007ListViewColorTable ct)
    {
      // Builds a 6-pixel-wide triangle centered on the column. For X 100, Width 80 and Y 0, the x
      // values are 137, 143 and 140, y1 is 2, and y3 is 0 + 0 + 5 = 5. Descending puts the base at
      // y 2 and the tip at y3, pointing down; any other order flips it to point up.
      int xPoint1 = (colBounds.X) + (colBounds.Width / 2) - 3;
      int yPoint1 = colBounds.Y + 2;

      int xPoint2 = (colBounds.X) + (colBounds.Width / 2) + 3;
      int yPoint2 = colBounds.Y + 2;

      int xPoint3 = (colBounds.X) + (colBounds.Width / 2);
      int yPoint3 = colBounds.Y + (colBounds.Y / 2) + 5;

      Point[] pathStr;

      if (this.SortingHeaders == SortOrder.Descending)
      {
        pathStr = new Point[] {
        new Point(xPoint1, yPoint2), 
        new Point(xPoint2, yPoint2), 
        new Point(xPoint3, yPoint3), 
        new Point(xPoint1, yPoint2)
      };
      }
      else
      {
        pathStr = new Point[] { 
        new Point(xPoint1, yPoint3), 
        new Point(xPoint2, yPoint3), 
        new Point(xPoint3, yPoint1),
        new Point(xPoint1, yPoint3)
      };
      }

      using (GraphicsPath path = new GraphicsPath())
      {
        path.AddPolygon(pathStr);

        Color colorLT = ct.SelectionBackground.Start;
        Color colorRB = ct.SelectionBackground.End;

        DisplayHelp.FillPath(g, path, colorLT, colorRB, ct.ColumnBackground.GradientAngle);
        // Outlines the triangle's edges from its first point to the second and third with gradient
        // lines.
        DisplayHelp.DrawGradientLine(g, pathStr[0], pathStr[1], ct.ColumnSeparator, colorRB, ct.ColumnBackground.GradientAngle, 1);
        DisplayHelp.DrawGradientLine(g, pathStr[0], pathStr[2], ct.ColumnSeparator, colorRB, ct.ColumnBackground.GradientAngle, 1);
      }
    }

    private void DrawHeaderText(Graphics g, Font font, Color c, TextFormatFlags flags, string text, Rectangle r)
    {
      Size spaceSize = TextRenderer.MeasureText(" ", font);
      int inflate = spaceSize.Width;

      // Insets the text by half a space width on each side; with a 4-pixel space, each side
      // shrinks by 2.
      r.Inflate(-(inflate / 2), 0);
      TextRenderer.DrawText(g, text, font, r, c, flags);
    }

    private void LayoutColumns()
    {
      if (this.View != View.Details)
        return;
      // Also prevents a divide by zero in the even-spread width.
      if (this.Columns.Count == 0)
        return;
      if (this.AllColumnsEvenSpread == true)
      {
        // Even spread takes precedence over LastColumnFillsWidth. For a width of 400 and 3
        // columns, (400 - 3 - 3) / 3 is 131 by integer division.
        int newWidth = ((this.Width - 3 - this.Columns.Count) / this.Columns.Count);

        foreach (ColumnHeader header in this.Columns)
        {
          header.Width = newWidth;
        }
      }
      else
      {
        if (LastColumnFillsWidth == true)
        {
          // For example, the last column is 100 wide at first capture, the others total 270 and
          // Width is 500, so the last column gets 500 - 5 - 270 = 225. At Width 300 the result,
          // 25, is raised to 100.
          if (_lastColumnMinWidth == 0)
            _lastColumnMinWidth = Columns[Columns.Count - 1].Width;

          int width = 0;
          for (int i = 0; i < Columns.Count - 1; i++)
            width += Columns[i].Width;

          int newWidth = this.Width - 5 - width;
          if (newWidth < _lastColumnMinWidth)
            newWidth = _lastColumnMinWidth;

          Columns[Columns.Count - 1].Width = newWidth;
        }
        else
        {
          _lastColumnMinWidth = 0;
        }
      }
    }

    #endregion

    #region Private classes
    /// <summary>
    /// Subclasses the header window so it can paint columns itself and track a left-button press
    /// for the pressed look.
    /// </summary>
    private class HeaderHandler : NativeWindow
    {
      private VistaListView m_Parent = null;
      private bool m_MouseDown = false;
      private Point m_MouseDownPoint = Point.Empty;

      #region Public Constructors
      public HeaderHandler(VistaListView parent)
      {
        this.m_Parent = parent;
        // LVM_GETHEADER returns the header control's window; if it is zero, no handle is assigned
        // and this window never receives messages.
        IntPtr handle = NativeMethods.SendMessage(parent.Handle, NativeMethods.LVM_GETHEADER, 0, 0);
        if (handle != IntPtr.Zero)
        {
          base.AssignHandle(handle);
        }
      }
      #endregion

      #region Protected Methods
      protected override void WndProc(ref System.Windows.Forms.Message m)
      {
        // WM_PAINT is fully handled here and returns without base.WndProc, so the native header
        // never paints. BeginPaint and EndPaint bracket the drawing, and EndPaint sits in a
        // finally block so it runs even if drawing throws.
        if (m.Msg == NativeMethods.WM_PAINT)
        {
          NativeMethods.PAINTSTRUCT ps = new NativeMethods.PAINTSTRUCT();

          IntPtr hdc = NativeMethods.BeginPaint(m.HWnd, ref ps);
          try
          {
            Graphics g = Graphics.FromHdc(hdc);
            try
            {
              NativeMethods.RECT headerRect = new NativeMethods.RECT();
              NativeMethods.GetWindowRect(m.HWnd, ref headerRect);
              // Only the size of the window rectangle is used; drawing is in header-local
              // coordinates starting at 0,0.
              Rectangle r = new Rectangle(0, 0, headerRect.Width, headerRect.Height);

              // All drawing goes to the buffer's Graphics and reaches the screen only through
              // buff.Render.
              using (BufferedBitmap buff = new BufferedBitmap(hdc, r))
              {
                m_Parent.PaintHeaderBackground(buff.Graphics, r);
                IList columnCol = m_Parent.GetOrderedColumnList();

                // Render the columns
                int colLeft = 0;
                // colLeft adds up column widths in display order to place each column's bounds.
                foreach (ColumnHeader col in columnCol)
                {
                  Rectangle colBounds = new Rectangle(colLeft, 0, col.Width, headerRect.Height);
                  
                  ListViewItemStates state = ListViewItemStates.ShowKeyboardCues;
                  // A column looks pressed only while the button is down and the tracked point
                  // lies inside it, at least 6 pixels from either edge, so presses on the divider
                  // strip do not show as pressed.
                  if (m_MouseDown == true && colBounds.Contains(m_MouseDownPoint))
                  {
                    Rectangle r1 = colBounds;
                    r1.Inflate(-6, 0);

                    if (r1.Contains(m_MouseDownPoint))
                    {
                      state = state | ListViewItemStates.Selected;
                    }
                  }

                  // DisplayIndex is passed as the column index, which is what
                  // SortingHeadersColumnIndex is matched against.
                  m_Parent.DrawColumnHeaderInternal(new DrawListViewColumnHeaderEventArgs(buff.Graphics,
                                                                                          colBounds,
                                                                                          col.DisplayIndex,
                                                                                          col,
                                                                                          state,
                                                                                          SystemColors.ControlText,
                                                                                          Color.Empty,
                                                                                          m_Parent.Font));

                  colLeft += col.Width;
                }

                buff.Render(g);
              }
            }
            finally
            {
              g.Dispose();
            }
          }
          finally
          {
            NativeMethods.EndPaint(m.HWnd, ref ps);
          }

          return;
        } 
        else if (m.Msg == NativeMethods.WM_LBUTTONDOWN)
        {
          // Press tracking only happens for clickable headers. The invalidation repaints the
          // pressed look, and the message still falls through to base.WndProc so native header
          // behavior continues.
          if (m_Parent.HeaderStyle == ColumnHeaderStyle.Clickable)
          {
            this.m_MouseDown = true;
            m_MouseDownPoint = new Point(m.LParam.LOWORD(), m.LParam.HIWORD());
            NativeMethods.RedrawWindow(m.HWnd, IntPtr.Zero, IntPtr.Zero, NativeMethods.RedrawWindowFlags.Invalidate);
          }
        }
        else if (m.Msg == NativeMethods.WM_LBUTTONUP)
        {
          // Clears the press without invalidating, so the pressed look stays until something else
          // repaints the header.
          this.m_MouseDown = false;
          m_MouseDownPoint = Point.Empty;
        }
        else if (m.Msg == NativeMethods.WM_MOUSEMOVE)
        {
          if (m_MouseDown == true)
          {
            // While the button is held, the tracked point follows the cursor, so the pressed look
            // moves to whichever column it lies over on the next paint.
            m_MouseDownPoint = new Point(m.LParam.LOWORD(), m.LParam.HIWORD());
          }
        }
        
        base.WndProc(ref m);
      }
      #endregion
    }
    #endregion
  }
}
