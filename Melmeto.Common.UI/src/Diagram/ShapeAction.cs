/*
 * A one-cell button on a shape: it sits at GridLocation (in grid units from the shape's top-left),
 * shows the diagram's action image ImageIndex, appears while the mouse is over its shape (or
 * always, when created as always visible) and runs its handler on a left click. The shape also
 * lists its actions in the diagram's context menu, where Caption is the menu text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Common.UI.Diagram
{
    public class ShapeAction : IDiagramElement
    {
        private readonly EventHandler handler;
        private bool mouseIsOver;

        public ShapeAction(Diagram site, Shape shape, PointF location, string caption, int imageIndex, EventHandler handler)
            : this(site, shape, location, caption, imageIndex, handler, false)
        {
        }

        public ShapeAction(Diagram site, Shape shape, PointF location, string caption, int imageIndex, EventHandler handler, bool alwaysVisible)
        {
            Site = site;
            Shape = shape;
            GridLocation = location;
            Location = location;
            Caption = caption;
            ImageIndex = imageIndex;
            this.handler = handler;
            AlwaysVisible = alwaysVisible;
        }

        public Shape Shape { get; private set; }
        /// <summary>
        /// Where the action sits, in grid units from the shape's top-left.
        /// </summary>
        public PointF GridLocation { get; private set; }

        /// <summary>
        /// Where the action sits in the diagram, as the diagram lays it out.
        /// </summary>
        public PointF Location { get; set; }
        public string Caption { get; set; }
        public int ImageIndex { get; set; }
        public bool AlwaysVisible { get; private set; }

        /// <summary>
        /// Set by the shape while the mouse is over it.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// The action's cell in pixels.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                RectangleF shapeBounds = Shape.Bounds;
                return Site.Convert(new RectangleF(shapeBounds.X + GridLocation.X, shapeBounds.Y + GridLocation.Y, 1, 1));
            }
        }

        private bool Shown
        {
            get { return Visible || AlwaysVisible; }
        }

        /// <summary>
        /// Runs the action's handler.
        /// </summary>
        public void ClickHander(object sender, EventArgs e)
        {
            if (handler != null)
                handler(sender, e);
        }

        #region IDiagramElement Members

        public Diagram Site { get; private set; }

        public IDiagramElement ParentElement
        {
            get { return Shape; }
        }

        public IDiagramElement SelectedElement { get; set; }

        public bool AcceptFocus
        {
            get { return false; }
        }

        public bool CheckMouseCapture(Point location)
        {
            if (Shown && Bounds.Contains(location))
            {
                if (!mouseIsOver)
                    AcquireCapture();
                return true;
            }
            if (mouseIsOver)
                ReleaseCapture();
            return false;
        }

        public bool CheckMouseClick(Point location, MouseButtons mouseButtons, int clicks)
        {
            if (mouseButtons == MouseButtons.Left && Shown && Bounds.Contains(location))
            {
                ClickHander(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        public void ReleaseCapture()
        {
            if (mouseIsOver)
            {
                mouseIsOver = false;
                Site.Invalidate(Bounds);
            }
        }

        public void AcquireCapture()
        {
            mouseIsOver = true;
            Site.Invalidate(Bounds);
        }

        public void Render(Graphics g, Rectangle clipRect)
        {
            if (!Shown)
                return;
            Rectangle bounds = Bounds;
            if (mouseIsOver)
                Office2007Renderer.DrawBackgroundOffice2007(g, bounds, false, true, true);
            if (ImageIndex >= 0 && ImageIndex < Site.ActionImages.Count && Site.ActionImages[ImageIndex] != null)
            {
                Image image = Site.ActionImages[ImageIndex];
                int x = bounds.X + (bounds.Width - image.Width) / 2;
                int y = bounds.Y + (bounds.Height - image.Height) / 2;
                g.DrawImage(image, new Rectangle(x, y, image.Width, image.Height));
            }
        }

        #endregion
    }
}
