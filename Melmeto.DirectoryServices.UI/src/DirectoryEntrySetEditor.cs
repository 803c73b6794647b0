// Own UI class, written from its callers (007 people conditions, 041 user/group conditions): the
// dialog round the directory entry set editor panel.
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.DirectoryServices.UI.Resources;

namespace Melmeto.DirectoryServices.UI
{
	/// <summary>
	///		A dialog that edits a set of directory entries: the user resolves names and adds them,
	///		or removes entries. OK keeps a name still resolved in the box as well.
	/// </summary>
	public class DirectoryEntrySetEditor : Form
	{
		private readonly DirectoryEntrySetEditorPanel editorPanel;
		private readonly Button btnOK;
		private readonly Button btnCancel;

		public DirectoryEntrySetEditor()
		{
			this.editorPanel = new DirectoryEntrySetEditorPanel();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 37 };

			this.editorPanel.Dock = DockStyle.Fill;
			this.editorPanel.Name = "editorPanel";

			this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnOK.Location = new Point(buttons.Width - 168, 7);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = Localize.DirectoryEntrySetEditor_btnOK_Text;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);

			this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(buttons.Width - 87, 7);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = Localize.DirectoryEntrySetEditor_btnCancel_Text;

			buttons.Controls.Add(this.btnOK);
			buttons.Controls.Add(this.btnCancel);
			this.Controls.Add(this.editorPanel);
			this.Controls.Add(buttons);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(460, 380);
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
		}

		/// <summary>
		///		The entries being edited.
		/// </summary>
		public LocalDirectoryEntrySet DirectoryEntrySet
		{
			get { return this.editorPanel.DirectoryEntrySet; }
		}

		/// <summary>
		///		LDAP filter of the entries the user may pick.
		/// </summary>
		public string Filter
		{
			get { return this.editorPanel.Filter; }
			set { this.editorPanel.Filter = value; }
		}

		/// <summary>
		///		Where the search starts.
		/// </summary>
		public LocalDirectoryEntry SearchRoot
		{
			get { return this.editorPanel.SearchRoot; }
			set { this.editorPanel.SearchRoot = value; }
		}

		/// <summary>
		///		The caption of the name box, naming the kind of entry.
		/// </summary>
		public string SearchType
		{
			get { return this.editorPanel.SearchType; }
			set { this.editorPanel.SearchType = value; }
		}

		/// <summary>
		///		Directory properties loaded for every entry the user picks.
		/// </summary>
		public System.Collections.Specialized.StringCollection RequiredProperties
		{
			get { return this.editorPanel.RequiredProperties; }
		}

		private Panel optionPanel;

		/// <summary>
		///		A panel above the buttons that callers fill with their own options; made on first use.
		/// </summary>
		public Panel OptionPanel
		{
			get
			{
				if (this.optionPanel == null)
				{
					this.optionPanel = new Panel { Dock = DockStyle.Bottom, Height = 40, Name = "optionPanel" };
					this.Controls.Add(this.optionPanel);
					this.Controls.SetChildIndex(this.optionPanel, 1);
				}
				return this.optionPanel;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// A name resolved but not yet added is added before the dialog closes.
			this.editorPanel.Close();
			this.DialogResult = DialogResult.OK;
		}
	}
}
