// Own UI class, written from its caller (SettingsEditPanel): the dialog that adds or edits one
// handled message class.
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;

namespace Melmeto.Connectors.MailRules
{
	/// <summary>
	/// Asks for a message class (for example IPM.Note). OK is offered only for a class that is not
	/// empty; the class is given without surrounding blanks.
	/// </summary>
	public class MessageClassEditForm : MelmetoForm
	{
		private readonly Label lblMessageClass;
		private readonly TextBox txtMessageClass;
		private readonly Button btnOK;
		private readonly Button btnCancel;

		public MessageClassEditForm()
		{
			lblMessageClass = new Label { Text = "&Message class:", AutoSize = true, Location = new Point(12, 15) };
			txtMessageClass = new TextBox { Location = new Point(105, 12), Size = new Size(220, 20), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
			btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(169, 45), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(250, 45), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			txtMessageClass.TextChanged += delegate { UpdateButtons(); };

			// Sized before the controls are added: Mono fixes their anchors against the size the form has then.
			ClientSize = new Size(337, 80);
			Controls.Add(lblMessageClass);
			Controls.Add(txtMessageClass);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Message Class";
			UpdateButtons();
		}

		/// <summary>
		/// The message class shown, and the one entered when the user pressed OK.
		/// </summary>
		public string MessageClass
		{
			get { return txtMessageClass.Text.Trim(); }
			set { txtMessageClass.Text = value ?? string.Empty; }
		}

		private void UpdateButtons()
		{
			btnOK.Enabled = MessageClass.Length > 0;
		}
	}
}
