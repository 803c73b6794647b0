using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.DirectoryServices;
using Melmeto.Common.UI;

namespace Melmeto.DirectoryServices.UI
{
	/// <summary>
	///		Display a list of Local Directory Entries that match a search
	/// </summary>
	public class DirectoryEntryPicker : VistaListView
	{
		/// <summary>
		///		Raised when a directory entry is found.
		/// </summary>
		/// <param name="sender">Who raised the event.</param>
		/// <param name="args">Arguments for the event.</param>
		public delegate void DirectoryPickerEntryFound(object sender, DirectoryEntryFoundEventArgs args);

		/// <summary>
		///		Raised when a directory search is started.
		/// </summary>
		/// <param name="sender">Who raised the event.</param>
		/// <param name="args">Arguments for the event.</param>
		public delegate void DirectoryPickerStartSearch(object sender, EventArgs args);

		/// <summary>
		///		Raised when a directory search stops.
		/// </summary>
		/// <param name="sender">Who raised the event.</param>
		/// <param name="args">Arguments for the event.</param>
		public delegate void DirectoryPickerStopSearch(object sender, DirectoryEntrySearchCompleteEventArgs args);
		
		/// <summary>
		///		Event handler for a DirectoryEntryPickerSearchStarted event
		/// </summary>
		public event DirectoryPickerStartSearch SearchStarted;

		/// <summary>
		///		Event handler for a DirectoryEntryPickerSearchComplete event
		/// </summary>
		public event DirectoryPickerStopSearch SearchStopped;

		/// <summary>
		///		Event handler for a DirectoryEntryFound event
		/// </summary>
		public event DirectoryPickerEntryFound EntryFound;

		#region Private fields

		private AsyncLocalDirectoryEntrySet asyncLDESet;

		private LocalDirectoryEntry searchRoot;
		/// <summary>
		/// Reset when a search starts and set when it completes or is cancelled.
		/// CancelCurrentSearch waits on it.
		/// </summary>
		private ManualResetEvent searchCompletionEvent = new ManualResetEvent(false);
		private StringCollection requiredProperties = new StringCollection();
		private StringCollection findProperties = new StringCollection();
		/// <summary>
		/// Filled on the search thread and drained on the UI thread, always under a lock on the
		/// list itself.
		/// </summary>
		private List<LocalDirectoryEntryPresentation> listLDESet;
		private String ldapFilter = "(cn=*)";
		private string findText;

		#endregion

		private System.ComponentModel.IContainer components;
		private ColumnHeader DisplayName;
		private ColumnHeader Alias;
		private ColumnHeader RecipientType;
		private ColumnHeader primarySMTPAddress;

		/// <summary>
		///		Directory entry picker.
		/// </summary>
		public DirectoryEntryPicker()
		{
			this.listLDESet = new List<LocalDirectoryEntryPresentation>();

			// Each of these attributes is prefix-matched against FindText in BuildFilter.
			this.FindProperties.Add(DirectoryAttributes.DisplayName);
			this.FindProperties.Add(DirectoryAttributes.CN);
			this.FindProperties.Add(DirectoryAttributes.Mail);
			this.FindProperties.Add(DirectoryAttributes.Name);

			this.InitializeComponent();

			this.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			// Double buffering limits flicker while batches of rows are added.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | 
						  ControlStyles.OptimizedDoubleBuffer, 
							 true);

            this.SmallImageList = LocalDirectoryEntryPresentation.IconLibrary.SmallImageList;
		}

		#region Public methods

		/// <summary>
		///		Fills the users list.
		/// </summary>
		public void FillList()
		{
			this.SelectedItems.Clear();
			this.Items.Clear();
			// Waits for the running search to end before a new one replaces asyncLDESet.
			this.CancelCurrentSearch();

			// Clears rows that batches posted by the old search added while CancelCurrentSearch
			// pumped messages.
			this.Items.Clear();
			this.Refresh();
			this.SearchDirectory();
		}

		#endregion

		/// <summary>
		///		Cancels the current search.
		/// </summary>
		private void CancelCurrentSearch()
		{
			if (this.asyncLDESet != null)
			{
				this.asyncLDESet.Cancel();

				// A search that finishes normally reports completion on this UI thread through
				// BeginInvoke, and its batches arrive the same way. The wait therefore pumps
				// messages every 10 ms instead of blocking. If the search already ended, the event
				// is still set and the loop exits at once.
				while (!this.searchCompletionEvent.WaitOne(10, false))
				{
					Application.DoEvents();
				}
			}
		}

		/// <summary>
		///		Builds a search request.
		/// </summary>
		/// <returns></returns>
		private StringCollection BuildSearchRequiredProperties()
		{
			// Presentation properties come first, then the caller's. Duplicates between the two
			// are kept.
			string[] required = new string[LocalDirectoryEntryPresentation.RequiredProperties.Count];
			string[] requiredCurrent = new string[this.RequiredProperties.Count];
			LocalDirectoryEntryPresentation.RequiredProperties.CopyTo(required, 0);
			this.RequiredProperties.CopyTo(requiredCurrent, 0);

			StringCollection requiredResult = new StringCollection();
			requiredResult.AddRange(required);
			requiredResult.AddRange(requiredCurrent);

			return requiredResult;
		}

		/// <summary>
		///		Builds the filter 
		/// </summary>
		/// <returns></returns>
		private string BuildFilter()
		{
			// With FindProperties {A, B}, FindText smi and Filter (cn=*), this yields
			// (&(|(A=smi*)(B=smi*))(cn=*)). The find text is escaped and gets a trailing * so it
			// matches as a prefix. Null or empty FindText returns Filter unchanged.
			if (this.FindText != null && this.FindText.Length > 0)
			{
				StringBuilder filter = new StringBuilder();
				filter.Append("(");
				filter.Append("&");
				filter.Append("(");
				filter.Append("|");
				foreach (string prop in this.FindProperties)
				{
					filter.Append("(");
					filter.Append(prop);
					filter.Append("=");
					filter.Append(LocalDirectoryEntrySet.EscapeForLDAPQuery(this.FindText, true));
					filter.Append("*");
					filter.Append(")");
				}
				filter.Append(")");
				filter.Append(this.Filter);
				filter.Append(")");

				return filter.ToString();
			}
			else
			{
				return this.Filter;
			}
		}

		/// <summary>
		///		Searchs the directory.
		/// </summary>
		private void SearchDirectory()
		{
			// Reset before the search is created, so a completion signalled during Create is not
			// wiped out.
			this.searchCompletionEvent.Reset();
			this.asyncLDESet = AsyncLocalDirectoryEntrySet.Create(
				this.SearchRoot,
				this.BuildFilter(),
				this.BuildSearchRequiredProperties(),
				true,
				new LocalDirectoryEntrySet.DirectoryEntryFound(this.OnEntryFound),
				new AsyncLocalDirectoryEntrySet.DirectorySearchComplete(this.OnSearchComplete),
				new SortOption("cn", SortDirection.Ascending));
			if (SearchStarted != null)
			{
				SearchStarted(this, new EventArgs());
			}
		}

		#region Public Properties

		/// <summary>
		///		Gets or sets the search root.
		/// </summary>
		/// <value>The search root.</value>
		public LocalDirectoryEntry SearchRoot
		{
			get
			{
				return this.searchRoot;
			}
			set
			{
				this.searchRoot = value;
			}
		}

		/// <summary>
		///		Gets or sets the filter.
		/// </summary>
		/// <value>The filter.</value>
		public string Filter
		{
			get
			{
				return this.ldapFilter;
			}
			set
			{
				this.ldapFilter = value;
			}
		}

		/// <summary>
		///		Gets the LDE set.
		/// </summary>
		/// <value>The LDE set.</value>
		public AsyncLocalDirectoryEntrySet LDESet
		{
			get
			{
				return this.asyncLDESet;
			}
		}

		/// <summary>
		///		Gets or sets the required properties.
		/// </summary>
		/// <value>The required properties.</value>
		public StringCollection RequiredProperties
		{
			get
			{
				return this.requiredProperties;
			}
			set
			{
				this.requiredProperties = value;
			}
		}

		/// <summary>
		///		Gets the find properties.
		/// </summary>
		/// <value>The find properties.</value>
		public StringCollection FindProperties
		{
			get
			{
				return this.findProperties;
			}
		}

		/// <summary>
		///		Gets or sets the find text.
		/// </summary>
		/// <value>The find text.</value>
		public string FindText
		{
			get
			{
				return this.findText;
			}
			set
			{
				this.findText = value;
			}
		}

		#endregion

		#region Add batches

		/// <summary>
		///		Adds the batch.
		/// </summary>
		private void AddBatch()
		{
			// Holds the lock while draining so the search thread cannot add entries between the
			// loop and Clear.
			lock (this.listLDESet)
			{
				this.BeginUpdate();
				foreach (LocalDirectoryEntryPresentation ldePresentation in this.listLDESet)
				{
					ldePresentation.AddToListView(this);
					if (EntryFound != null)
					{
						EntryFound(this, new DirectoryEntryFoundEventArgs(ldePresentation.LDE));
					}
				}
				this.VirtualListSize = this.asyncLDESet.Count;
				this.listLDESet.Clear();
				this.EndUpdate();
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		///		Handles the OnEntryFound event of the asyncLDESet control.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="args">Arguments for the event.</param>
		private void OnEntryFound(object sender, DirectoryEntryFoundEventArgs args)
		{
            if (this.InvokeRequired)
			{
				// Entries reported after cancellation are dropped.
				if (!args.CancelSearch)
				{
					bool addNow = false;

					LocalDirectoryEntrySet.DirectoryEntryFound delegateEvent = new LocalDirectoryEntrySet.DirectoryEntryFound(OnEntryFound);
					lock (listLDESet)
					{
						this.listLDESet.Add(new LocalDirectoryEntryPresentation(args.LDE));
						// Presentations are built on the search thread, and the UI thread is
						// posted to only once 50 or more are buffered. Every entry added while the
						// buffer holds 50 or more posts again, and a post that finds the buffer
						// drained adds nothing. Any remainder below 50 is flushed by
						// OnSearchComplete.
						addNow = (this.listLDESet.Count >= 50);
					}

					if (addNow)
					{
						this.BeginInvoke(delegateEvent, new object[] { sender, args });
					}
				}
			}
			else
			{
				// Reached through the BeginInvoke above, on the UI thread, and drains the whole
				// buffer.
				this.AddBatch();
			}
		}

		/// <summary>
		///		Handles the OnSearchComplete event of the asyncLDESet control.
		/// </summary>
		/// <param name="sender">Who sent the event.</param>
		/// <param name="args">Arguments for the event.</param>
		private void OnSearchComplete(object sender, DirectoryEntrySearchCompleteEventArgs args)
		{
			if (this.InvokeRequired)
			{
				// A cancelled search sets the event straight from the search thread, because
				// CancelCurrentSearch is then pumping messages on the UI thread while it waits.
				if (args.Cancelled)
				{
					lock (this.listLDESet)
					{
						this.listLDESet.Clear();
					}
					this.searchCompletionEvent.Set();
				}
				else
				{
					AsyncLocalDirectoryEntrySet.DirectorySearchComplete dlg = new AsyncLocalDirectoryEntrySet.DirectorySearchComplete(this.OnSearchComplete);
					this.BeginInvoke(dlg, new object[] { sender, args });
				}
			}
			else
			{
				// Flushes the last partial batch, then raises SearchStopped, and signals
				// completion last.
				if (!args.Cancelled)
				{
					AddBatch();
				}

				if (SearchStopped != null)
				{
					SearchStopped(this, args);
				}

				this.searchCompletionEvent.Set();
			}
		}

		#endregion

		/// <summary>
		///		Releases unmanaged resources and performs other cleanup operations before the
		///		<see cref="DirectoryEntryPicker"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> [disposing].</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Cancels and waits so the search does not post into a disposed control.
				this.CancelCurrentSearch();
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
            this.DisplayName = new System.Windows.Forms.ColumnHeader();
			this.Alias = new System.Windows.Forms.ColumnHeader();
			this.RecipientType = new System.Windows.Forms.ColumnHeader();
			this.primarySMTPAddress = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// DisplayName
			// 
			this.DisplayName.Text = "Display Name";
			this.DisplayName.Width = 160;
			// 
			// Alias
			// 
			this.Alias.Text = "Alias";
			this.Alias.Width = 120;
			// 
			// RecipientType
			// 
			this.RecipientType.Text = "Recipient Type";
			this.RecipientType.Width = 150;
			// 
			// primarySMTPAddress
			// 
			this.primarySMTPAddress.Text = "Primary SMTP Address";
			this.primarySMTPAddress.Width = 150;
			// 
			// DirectoryEntryPicker
			// 
			this.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																			  this.DisplayName,
																			  this.Alias,
																			  this.RecipientType,
																			  this.primarySMTPAddress});
			this.FullRowSelect = true;
			this.HideSelection = false;
			this.View = System.Windows.Forms.View.Details;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
