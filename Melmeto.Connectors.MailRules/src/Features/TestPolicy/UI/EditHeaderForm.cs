// Own UI class, written from its caller (MessageOptionsForm): the dialog that asks for one
// message header of the test message.
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI
{
	/// <summary>
	/// Asks for a header name and value. OK is offered once both are filled in.
	/// </summary>
	public class EditHeaderForm : MelmetoForm
	{
		private readonly TextBox txtName;
		private readonly TextBox txtValue;
		private readonly Button btnOK;

		public EditHeaderForm()
		{
			Label lblName = new Label { Text = "&Name:", AutoSize = true, Location = new Point(12, 15) };
			Label lblValue = new Label { Text = "&Value:", AutoSize = true, Location = new Point(12, 41) };
			txtName = new TextBox { Location = new Point(70, 12), Size = new Size(255, 20), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
			txtValue = new TextBox { Location = new Point(70, 38), Size = new Size(255, 20), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
			btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(169, 70), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(250, 70), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			txtName.TextChanged += delegate { UpdateButtons(); };
			txtValue.TextChanged += delegate { UpdateButtons(); };

			Controls.AddRange(new Control[] { lblName, txtName, lblValue, txtValue, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(337, 105);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Message Header";
			UpdateButtons();
		}

		/// <summary>The header name entered, without surrounding blanks.</summary>
		public string HeaderName
		{
			get { return txtName.Text.Trim(); }
			set { txtName.Text = value ?? string.Empty; }
		}

		/// <summary>The header value entered.</summary>
		public string HeaderValue
		{
			get { return txtValue.Text; }
			set { txtValue.Text = value ?? string.Empty; }
		}

		private void UpdateButtons()
		{
			btnOK.Enabled = HeaderName.Length > 0 && HeaderValue.Length > 0;
		}
	}
}
