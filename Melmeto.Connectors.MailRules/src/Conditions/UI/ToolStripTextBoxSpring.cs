using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Connectors.MailRules.Conditions.UI
{
	/// <summary>
	/// A tool strip text box that takes the width the other items of its strip leave free.
	/// </summary>
	public class ToolStripTextBoxSpring : ToolStripTextBox
	{
		public override Size GetPreferredSize(Size constrainingSize)
		{
			if (IsOnOverflow || Owner == null || Owner.Orientation == Orientation.Vertical)
				return DefaultSize;

			int width = Owner.DisplayRectangle.Width;

			if (Owner.OverflowButton.Visible)
				width -= Owner.OverflowButton.Width + Owner.OverflowButton.Margin.Horizontal;

			foreach (ToolStripItem item in Owner.Items)
			{
				if (item == this || item.IsOnOverflow || !item.Visible)
					continue;

				width -= item.Width + item.Margin.Horizontal;
			}

			width -= Margin.Horizontal;

			Size size = base.GetPreferredSize(constrainingSize);
			size.Width = width < DefaultSize.Width ? DefaultSize.Width : width;
			return size;
		}
	}
}
