using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common;

namespace Melmeto.Diagnostics
{
	/// <summary>
	/// Shows one operation: its caption, start and state above the tree of its details. When the
	/// caller handles NextEvent / PrevEvent, Next and Previous buttons let the user step through a
	/// list; the handler sets Operation to the entry to show.
	/// </summary>
	public class OperationHistoryForm : Form
	{
		private readonly Label labelCaption = new Label();
		private readonly OperationDetailView detailView = new OperationDetailView();
		private readonly Button buttonPrevious = new Button();
		private readonly Button buttonNext = new Button();
		private readonly Button buttonClose = new Button();
		private Operation m_operation;

		public OperationHistoryForm()
		{
			Text = "Operation History";
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			ShowInTaskbar = false;
			Size = new Size(640, 480);
			Icon = Resources.Icons.Information;

			labelCaption.Dock = DockStyle.Top;
			labelCaption.Height = 48;
			labelCaption.Padding = new Padding(6);

			detailView.Dock = DockStyle.Fill;

			var buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = 36;
			buttonClose.Text = "Close";
			buttonClose.DialogResult = DialogResult.Cancel;
			buttonNext.Text = "Next >";
			buttonNext.Click += (sender, e) => OnStep(NextEvent);
			buttonPrevious.Text = "< Previous";
			buttonPrevious.Click += (sender, e) => OnStep(PrevEvent);
			buttons.Controls.Add(buttonClose);
			buttons.Controls.Add(buttonNext);
			buttons.Controls.Add(buttonPrevious);

			Controls.Add(detailView);
			Controls.Add(labelCaption);
			Controls.Add(buttons);
			CancelButton = buttonClose;
		}

		/// <summary>
		/// Asks for the next entry.
		/// </summary>
		public event EventHandler<EventArgs> NextEvent;

		/// <summary>
		/// Asks for the previous entry.
		/// </summary>
		public event EventHandler<EventArgs> PrevEvent;

		/// <summary>
		/// The operation shown.
		/// </summary>
		public Operation Operation
		{
			get { return m_operation; }
			set
			{
				m_operation = value;
				if (value == null)
				{
					labelCaption.Text = string.Empty;
				}
				else
				{
					labelCaption.Text = string.Format("{0}{1}Started: {2}    Status: {3}", value.Caption, Environment.NewLine, value.Created, value.CurrentState);
				}
				detailView.Operation = value;
			}
		}

		/// <summary>
		/// The master the operation came from (for its custom detail icons).
		/// </summary>
		public OperationMaster Master
		{
			set { detailView.Master = value; }
		}

		protected override void OnLoad(EventArgs e)
		{
			buttonNext.Visible = NextEvent != null;
			buttonPrevious.Visible = PrevEvent != null;
			base.OnLoad(e);
		}

		private void OnStep(EventHandler<EventArgs> handler)
		{
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
