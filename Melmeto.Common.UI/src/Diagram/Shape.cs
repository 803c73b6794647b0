/*
 * Serves as the base for every shape on the grid. A derived class supplies Size and Actions, and
 * this class provides the anchor points that connectors attach to, hover handling, focus and the
 * context menu. Hovering captures the mouse, shows the shape's actions and registers the shape as
 * its cell's selection, and losing capture hides the actions again. A left click goes to the
 * actions first and can then focus the cell. A right click rebuilds the diagram's ContextMenu from
 * the actions and asks the diagram to show it. Render draws the focus background, image, anchor
 * texts and actions, in that order.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Melmeto.Common.UI.DotNetBar;

namespace Melmeto.Common.UI.Diagram
{
    public abstract class Shape : IDiagramElement
    {
        /// <summary>
        /// Each anchor is built on first access and then cached, so a later change in Size does not
        /// move it.
        /// </summary>
        private Anchor topAnchor;
        private Anchor bottomAnchor;
        private Anchor leftAnchor;
        private Anchor rightAnchor;

        public abstract SizeF Size { get; }

        public virtual Anchor TopAnchor
        {
            get
            {
                // Top middle, shifted 0.1 left of centre. Example: a 2 by 2 shape gives (0.9, 0),
                // and the bottom anchor is (0.9, 1.9).
                if (topAnchor == null) topAnchor = new Anchor(new PointF(Size.Width/2 - 0.1f, 0));
                return topAnchor;
            }
        }

        public virtual Anchor BottomAnchor
        {
            get
            {
                if (bottomAnchor == null)
                {
                    bottomAnchor = new Anchor(new PointF(Size.Width/2 - 0.1f, Size.Height - 0.1f));
                }
                return bottomAnchor;
            }
        }

        public virtual Anchor LeftAnchor
        {
            get
            {
                // The left anchor is the middle of the left edge; the right anchor is the middle
                // of the right edge, for example (0, 1) and (2, 1) for a 2 by 2 shape.
                if (leftAnchor == null) leftAnchor = new Anchor(new PointF(0, Size.Height/2));
                return leftAnchor;
            }
        }

        public virtual Anchor RightAnchor
        {
            get
            {
                if (rightAnchor == null) rightAnchor = new Anchor(new PointF(Size.Width, Size.Height/2));
                return rightAnchor;
            }
        }

        #region IDiagramElement Members
        public object Tag { get; set; }

        public virtual Image BackgroungImage
        {
            get { return null; }
        }

        /// <summary>
        /// Taken from the parent cell's ShapeBounds, so the parent must be a Cell.
        /// </summary>
        public virtual RectangleF Bounds
        {
            get { return (ParentElement as Cell).ShapeBounds; }
        }

        /// <summary>
        /// False unless a derived shape sets it; only then does a left click focus the cell.
        /// </summary>
        public bool AcceptFocus { get; protected set; }

        public virtual bool TerminateFlow
        {
            get { return false; }
        }
        #endregion
        #region Actions

        /// <summary>
        /// Read on every pointer move, click, release and render.
        /// </summary>
        public abstract IList<ShapeAction> Actions { get; }
        #endregion
        public Shape(Diagram site, Cell cell)
        {
            Site = site;
            ParentElement = cell;
        }

        #region Render
        /// <summary>
        /// The text position is the anchor's TextLocation converted to pixels and offset from the
        /// shape's pixel origin; the text is drawn in the diagram's connector colour.
        /// </summary>
        private void DrawAnchorText(Graphics g, Rectangle shapeRect, Anchor anchor)
        {
            if (!string.IsNullOrEmpty(anchor.Text))
            {
                using (var b = new SolidBrush(Site.ConnectorColor))
                {
                    var anchorTextLocation = Site.Convert(anchor.TextLocation);
                    var anchorTextLocationF = new PointF(shapeRect.X + anchorTextLocation.X, shapeRect.Y + anchorTextLocation.Y);
                    g.DrawString(anchor.Text, Site.Font, b, anchorTextLocationF);
                }
            }
        }
        #endregion

        #region IDiagramElement Members

        public Diagram Site { get; private set; }

        public IDiagramElement ParentElement { get; private set; }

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
        /// All actions are checked. The pointer counts as inside when it is within the shape's
        /// bounds or over any action, so an action outside the bounds still keeps the shape
        /// captured.
        /// </summary>
        public bool CheckMouseCapture(Point location)
        {
            var elementHit = false;
            foreach (ShapeAction action in Actions)
            {
                if (action.CheckMouseCapture(location))
                    elementHit = true;
            }
            if (!elementHit)
                SelectedElement = null;
            // If action didn't capture mouse
            // check whether it's inside
            if (Site.Convert(Bounds).Contains(location) || elementHit)
            {
                if (!MouseIsInElement)
                    AcquireCapture();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Always returns false after its own handling, so the caller goes on offering the click to
        /// later elements; only an action that handles a left click stops the search with true.
        /// </summary>
        public bool CheckMouseClick(Point location, MouseButtons mouseButtons, int clicks)
        {
            if (mouseButtons == MouseButtons.Left)
            {
                foreach (ShapeAction action in Actions)
                {
                    // action handled mouse click, return
                    if (action.CheckMouseClick(location, mouseButtons, clicks))
                        return true;
                }
                // Check whether we need to fire focus changed event
                if (MouseIsInElement && AcceptFocus)
                    Site.FocusedCell = ParentElement as Cell;
            }
            if (mouseButtons == MouseButtons.Right)
            {
                // Check is mouse in vinidow and has actions
                if (MouseIsInElement && Actions.Count > 0)
                {
                    if (Site.ContextMenu != null)
                    {
                        // Menu bar items and images
                        var menuItems = Site.ContextMenu;
                        // The menu is rebuilt on every right click. Each item shows the image at
                        // the action's ImageIndex and carries its action in Tag, which
                        // menuItem_Click uses to dispatch.
                        menuItems.SubItems.Clear();
                        foreach (var action in Actions)
                        {
                            var item = new ButtonItem { Image = Site.ActionImages[action.ImageIndex] };
                            item.Text = action.Caption;
                            item.Tag = action;
                            var menuItem = item;
                            menuItem.Click += menuItem_Click;
                            menuItems.SubItems.Add(menuItem);
                        }
                        // The event carries the click location, so the menu can open where the
                        // user clicked.
                        Site.FireShowContextMenu(new MouseEventArgs(mouseButtons, clicks, location.X, location.Y, 0));
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the clicked item's action through the Tag set when the menu was built.
        /// </summary>
        void menuItem_Click(object sender, System.EventArgs e)
        {
            var element = sender as ButtonItem;
            (element.Tag as ShapeAction).ClickHander(sender, e);
        }

        /// <summary>
        /// Releases and hides every action only while the shape is captured.
        /// </summary>
        public void ReleaseCapture()
        {
            if (MouseIsInElement)
            {
                MouseIsInElement = false;
                foreach (ShapeAction action in Actions)
                {
                    action.ReleaseCapture();
                    action.Visible = false; // Hide actions
                }
            }
        }

        /// <summary>
        /// Registers the shape with its cell and makes every action visible.
        /// </summary>
        public void AcquireCapture()
        {
            MouseIsInElement = true;
            (ParentElement).SelectedElement = this;
            foreach (ShapeAction action in Actions)
                action.Visible = true;    // Show actions
        }

        public virtual void Render(Graphics g, Rectangle clipRect)
        {
            var shapeSize = Site.Convert(Size);
            var shapeBounds = Site.Convert(Bounds);
            // The Office 2007 style background is drawn over the cell's SelectionBounds only when
            // this shape's cell is the focused one; Site.Focused is passed for the active look.
            if (Site.FocusedCell == ParentElement)
                Office2007Renderer.DrawBackgroundOffice2007(g, Site.Convert((ParentElement as Cell).SelectionBounds), false, true, Site.Focused);
            if (BackgroungImage != null)
                g.DrawImage(BackgroungImage, shapeBounds.Location);
            DrawAnchorText(g, shapeBounds, TopAnchor);
            DrawAnchorText(g, shapeBounds, RightAnchor);
            DrawAnchorText(g, shapeBounds, BottomAnchor);
            DrawAnchorText(g, shapeBounds, LeftAnchor);
            // Actions are drawn last, so they sit on top of the image and the anchor texts, and
            // only when their Bounds intersect the clip rectangle.
            foreach (ShapeAction action in Actions)
            {
                if (action.Bounds.IntersectsWith(clipRect))
                    action.Render(g, clipRect);
            }
        }
        // private fields
        IDiagramElement selectedElement;
        bool MouseIsInElement;
        #endregion
    }
}
