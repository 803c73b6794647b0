/*
 * Panel whose content follows the scroll thumb while it is dragged, by rewriting scroll messages
 * before the base Panel handles them.
 */
using System.Windows.Forms;
using Melmeto.Common.Win32;

namespace Melmeto.Common.UI
{
	/// <summary>
	/// Panel with scrollign ability
	/// </summary>
	public class ScrollablePanel : Panel
	{
		/// <summary>
		/// Overrides managed callback interface <see cref="WndProc"/>.
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case NativeMethods.WM_HSCROLL:
				case NativeMethods.WM_VSCROLL:
					// The high word carries the thumb position and is kept; only the low-word
					// request code is swapped. For example, position 120 becomes (120 << 16) |
					// SB_THUMBPOSITION.
					if (NativeMethods.LOWORD(m.WParam) == NativeMethods.SB_THUMBTRACK)
					{
						// Treat thumb tracking as thumb position so the content scrolls while the thumb is dragged.
						m.WParam = new System.IntPtr((NativeMethods.HIWORD(m.WParam) << 16) | NativeMethods.SB_THUMBPOSITION);
					}
					break;
				default:
					break;
			}
			base.WndProc(ref m);
		}
	}
}
