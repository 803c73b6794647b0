// Stand-in for DevExpress XtraBars' BarManager, BarDockControl and PopupControlContainer used by the
// evidence grids: the bar manager keeps its dock controls; the popup container is a borderless form
// shown at a screen point. Only the members the callers use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraBars
{
    public class BarDockControl : Control
    {
    }

    public class BarDockControls : List<BarDockControl>
    {
    }

    public class BarManager : Component, ISupportInitialize
    {
        private readonly BarDockControls dockControls = new BarDockControls();

        public BarManager()
        {
        }

        public BarManager(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public BarDockControls DockControls { get { return dockControls; } }
        public Control Form { get; set; }
        public int MaxItemId { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A borderless pop-up window holding its controls, shown at a screen point.</summary>
    public class PopupControlContainer : UserControl
    {
        private Form popup;

        public PopupControlContainer()
        {
        }

        public PopupControlContainer(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public new BorderStyles BorderStyle { get; set; }
        public BarManager Manager { get; set; }

        public void ShowPopup(Point location)
        {
            if (popup == null)
            {
                popup = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, TopMost = true };
                popup.Deactivate += delegate { HidePopup(); };
                Dock = DockStyle.Fill;
                popup.Controls.Add(this);
            }
            popup.ClientSize = Size;
            popup.Location = location;
            popup.Show();
        }

        public virtual void HidePopup()
        {
            if (popup != null)
                popup.Hide();
        }
    }
}
