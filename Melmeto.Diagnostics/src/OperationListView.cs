using System;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using Melmeto.Common;
using Melmeto.Diagnostics.Persistance;

namespace Melmeto.Diagnostics
{
	/// <summary>
	/// Lists the operations of a (possibly remote) master, newest first, as a query of its logs
	/// keeps them: a virtual list whose rows are read from the query as they are shown. Each item's
	/// Tag is its operation.
	/// </summary>
	public class OperationListView : ListView
	{
		private readonly ImageList imageListStates = new ImageList();
		private OperationMaster m_master;
		private IOperationMasterQuery m_query;

		public OperationListView()
		{
			// Indexes follow Operation.State: started, error, warning, completed.
			imageListStates.ColorDepth = ColorDepth.Depth32Bit;
			imageListStates.Images.Add(Resources.Icons.Progress);
			imageListStates.Images.Add(Resources.Icons.Error);
			imageListStates.Images.Add(Resources.Icons.Warning);
			imageListStates.Images.Add(Resources.Icons.Complete);
			SmallImageList = imageListStates;
			StateImageList = imageListStates;

			Columns.Add("Time", 140);
			Columns.Add("Operation", 300);
			Columns.Add("Status", 80);
		}

		/// <summary>
		/// Raised when the master can no longer be reached.
		/// </summary>
		public event EventHandler MasterDisconnected;

		/// <summary>
		/// The master listed; setting it starts a new query of its logs.
		/// </summary>
		public OperationMaster Master
		{
			get { return m_master; }
			set
			{
				CloseQuery();
				m_master = value;
				if (value != null)
				{
					try
					{
						m_query = value.QueryLogs(new OperationFilter());
						m_query.QueryCountChanged += OnQueryCountChanged;
						m_query.QueryComplete += OnQueryComplete;
						value.OperationCompleted += OnOperationCompleted;
					}
					catch (Exception ex)
					{
						if (!IsDisconnection(ex))
						{
							throw;
						}
						m_query = null;
						OnMasterDisconnected();
					}
				}
				UpdateCount();
			}
		}

		/// <summary>
		/// The query of the master's logs, null without a master.
		/// </summary>
		public IOperationMasterQuery Query
		{
			get { return m_query; }
		}

		/// <summary>
		/// Whether the list stays as it is while new operations arrive.
		/// </summary>
		public bool Paused
		{
			get { return m_query != null && m_query.Paused; }
			set
			{
				if (m_query != null)
				{
					m_query.Paused = value;
				}
			}
		}

		protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
		{
			Operation operation = null;
			try
			{
				if (m_query != null)
				{
					operation = m_query[e.ItemIndex];
				}
			}
			catch (Exception ex)
			{
				if (!IsDisconnection(ex))
				{
					throw;
				}
				OnMasterDisconnected();
			}

			var item = new ListViewItem();
			if (operation != null)
			{
				var state = operation.CurrentState;
				item.Text = operation.Created.ToString("G");
				item.SubItems.Add(operation.Caption);
				item.SubItems.Add(state.ToString());
				item.ImageIndex = (int)state;
				item.Tag = operation;
			}
			else
			{
				item.SubItems.Add(string.Empty);
				item.SubItems.Add(string.Empty);
			}
			e.Item = item;
			base.OnRetrieveVirtualItem(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				CloseQuery();
				imageListStates.Dispose();
			}
			base.Dispose(disposing);
		}

		public override object InitializeLifetimeService()
		{
			return LifetimeManagement.SingletonPattern(this);
		}

		private void OnQueryCountChanged(object sender, QueryCountChangedArgs args)
		{
			UpdateCount();
		}

		private void OnQueryComplete(object sender, MelmetoEventArgs args)
		{
			UpdateCount();
		}

		/// <summary>
		/// A listed operation completed: its row is drawn again with its new state. One way, so the master's
		/// thread that completes the operation does not wait for the console.
		/// </summary>
		[OneWay]
		public void OnOperationCompleted(object sender, OperationCompleteArgs args)
		{
			UpdateCount();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			UpdateCount();
		}

		/// <summary>
		/// Sizes the list to the query's count, on the control's thread. Until the control has its
		/// window that thread is not known (a query event comes on a remoting thread while the master
		/// holds the query's lock, so reading Count there would wait for ever): the list is sized when
		/// the window is created.
		/// </summary>
		private void UpdateCount()
		{
			if (IsDisposed || !IsHandleCreated)
			{
				return;
			}
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(UpdateCount));
				return;
			}
			var count = 0;
			try
			{
				count = m_query == null ? 0 : m_query.Count;
			}
			catch (Exception ex)
			{
				if (!IsDisconnection(ex))
				{
					throw;
				}
				OnMasterDisconnected();
			}
			VirtualListSize = count;
			Invalidate();
		}

		private void CloseQuery()
		{
			if (m_query == null)
			{
				return;
			}
			try
			{
				m_query.QueryCountChanged -= OnQueryCountChanged;
				m_query.QueryComplete -= OnQueryComplete;
				m_master.OperationCompleted -= OnOperationCompleted;
				m_query.Dispose();
			}
			catch (Exception ex)
			{
				if (!IsDisconnection(ex))
				{
					throw;
				}
			}
			m_query = null;
		}

		private void OnMasterDisconnected()
		{
			var handler = MasterDisconnected;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private static bool IsDisconnection(Exception ex)
		{
			return ex is SocketException || ex is RemotingException;
		}
	}
}
