using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Connectors.MailRules.Disclaimers.UI
{
	/// <summary>
	/// Asks for one reply separator: the text that marks where the quoted original of a reply
	/// starts.
	/// </summary>
	public class ReplySeparatorEditForm : Form
	{
		private readonly TextBox replySeparatorText;

		public ReplySeparatorEditForm()
		{
			Label prompt = new Label { Text = "Reply separator:", Location = new Point(12, 15), AutoSize = true };
			replySeparatorText = new TextBox { Location = new Point(12, 35), Size = new Size(360, 20), Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top };
			Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(216, 70), Size = new Size(75, 23), Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
			Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(297, 70), Size = new Size(75, 23), Anchor = AnchorStyles.Right | AnchorStyles.Bottom };

			Controls.AddRange(new Control[] { prompt, replySeparatorText, okButton, cancelButton });
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(384, 105);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Reply Separator";
		}

		/// <summary>
		/// The separator text shown for editing and returned after OK.
		/// </summary>
		public string ReplySeparator
		{
			get { return replySeparatorText.Text; }
			set { replySeparatorText.Text = value ?? string.Empty; }
		}
	}
}
