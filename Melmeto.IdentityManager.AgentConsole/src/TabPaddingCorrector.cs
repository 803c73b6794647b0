/*
 * Hooks a TabControl's window and repaints edge areas after each normal paint. A thin right and
 * bottom strip below the tab row is filled with the parent's back colour. A frame around the
 * selected page is filled with that page's colour. Selecting a tab invalidates the control so this
 * repaint runs again.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Melmeto.IdentityManager.AgentConsole
{
    public sealed class TabPaddingCorrector : NativeWindow
    {
        private readonly TabControl _tabControl;
        private const int WM_PAINT = 0x000F;

        public TabPaddingCorrector(TabControl tc)
        {
            _tabControl = tc;
            _tabControl.Selected += TabControlSelected;
            // AssignHandle sends the control's window messages through WndProc below.
            AssignHandle(tc.Handle);
        }

        protected override void WndProc(ref Message m)
        {
            // Default painting runs first so the fills below draw over it.
            base.WndProc(ref m);

            if (m.Msg == WM_PAINT)
            {
                using (Graphics g = Graphics.FromHwnd(m.HWnd))
                {
                    if (_tabControl.Parent != null)
                    {
                        // Excluding the rectangle inset 2 px on the right and 1 px at the bottom
                        // leaves only those strips paintable. The fill then limits them further to
                        // the area below the tab row, ItemSize.Height + 2.
                        g.SetClip(new Rectangle(0, 0, _tabControl.Width - 2, _tabControl.Height - 1), CombineMode.Exclude);
                        using (SolidBrush bkgrTopBrush = new SolidBrush(_tabControl.Parent.BackColor))
                        {
                            g.FillRectangle(bkgrTopBrush, new Rectangle(0, _tabControl.ItemSize.Height + 2, _tabControl.Width, _tabControl.Height - (_tabControl.ItemSize.Height + 2)));
                        }
                    }

                    if (_tabControl.SelectedTab != null)
                    {
                        g.ResetClip();
                        Rectangle tb = _tabControl.SelectedTab.Bounds;
                        g.SetClip(tb, CombineMode.Exclude);
                        using (SolidBrush bkgrBrush = new SolidBrush(_tabControl.SelectedTab.BackColor))
                        {
                            // With the page bounds excluded, this fills a frame 3 px on the left,
                            // 1 px on the right, 1 px at the top and 2 px at the bottom of the
                            // page.
                            g.FillRectangle(bkgrBrush, new Rectangle(tb.Left - 3, tb.Top - 1, tb.Width + 4, tb.Height + 3));
                        }
                    }
                }
            }
        }

        private void TabControlSelected(object sender, TabControlEventArgs e)
        {
            _tabControl.Invalidate();
        }
    }
}
