using System;
using System.Diagnostics.CodeAnalysis;

using Melmeto.Common;
using Melmeto.Console.Host.Interfaces;

namespace Melmeto.ManagementConsole
{
	/// <summary>
	/// Represents the basic view for displaying custom UI.
	/// </summary>
	///
	[SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", 
		Justification = "Microsoft request using the name 'View'")]
	public abstract class View
	{

		#region Fields

		private IConsoleHost m_Host;

		/// <summary>
		/// Created with EventRaiserMode.Synchronized, unlike the other raisers in this library,
		/// which use the default mode.
		/// </summary>
		private EventRaiser<ScopeNodeEventArgs> m_ScopeNodeSelected =
			EventRaiser<ScopeNodeEventArgs>.Create(EventRaiserMode.Synchronized);

		#endregion

		#region ScopeNodeSelected

		/// <summary>
		/// Occurs when a new scope node is selected.
		/// </summary>
		///
		public event EventHandler<ScopeNodeEventArgs> ScopeNodeSelected
		{
			add
			{
				m_ScopeNodeSelected.AddHandler(value);
			}

			remove
			{
				m_ScopeNodeSelected.RemoveHandler(value);
			}
		}

		/// <summary>
		/// Raises the <see cref="ScopeNodeSelected"/> event.
		/// </summary>
		///
		/// <param name="e">An <see cref="ScopeNodeEventArgs"/> instance containing the event data.</param>
		///
		protected virtual void OnScopeNodeSelected(ScopeNodeEventArgs e)
		{
			m_ScopeNodeSelected.Raise(this, e);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new view instance
		/// </summary>
		///
		protected View()
		{

		}

		#endregion

		/// <summary>
		/// OnShutdown runs while Host is still set. Clearing Host then unsubscribes this handler,
		/// so a view is shut down at most once per host.
		/// </summary>
		void Host_ConsoleShutdown(object sender, EventArgs e)
		{
			OnShutdown(new SyncStatus());
			Host = null;
		}

		/// <summary>
		/// SnapInLoader.CreateView calls this only after Host, SnapIn, ViewDescription and
		/// ScopeNode are set, so OnInitialize can use them.
		/// </summary>
		internal void Initialise()
		{
			OnInitialize(new AsyncStatus());
		}

		#region Internal Public Properties

		internal ViewDescription ViewDescription
		{
			get;
			set;
		}

		internal IConsoleHost Host
		{
			get { return m_Host; }

			set
			{
				// Reassigning the same host is skipped, so the shutdown handler is never
				// subscribed twice.
				if (m_Host != value)
				{
					// remove any connection to old host
					if (m_Host != null)
					{
						m_Host.ConsoleShutdown -= Host_ConsoleShutdown;
					}
					// make new connection to host object
					if (value != null)
					{
						value.ConsoleShutdown += Host_ConsoleShutdown;
					}

					// Stored after rewiring. With null, the view has no host and gets no shutdown
					// notice.
					m_Host = value;
				}
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Called to initialize the view.
		/// </summary>
		///
		/// <param name="status">Used to report the current status.</param>
		///
		protected virtual void OnInitialize(AsyncStatus status)
		{

		}

		/// <summary>
		/// Called to shutdown the View
		/// </summary>
		///
		/// <param name="status">Used to report the current status.</param>
		///
		protected virtual void OnShutdown(SyncStatus status)
		{

		}

		/// <summary>
		/// Called when the view must be hidden.
		/// </summary>
		///
		protected virtual void OnHide()
		{

		}

		/// <summary>
		/// Called when view becomes active
		/// </summary>
		///
		protected virtual void OnShow()
		{

		}

		/// <summary>
		/// Called when retrieving custom data to be stored in an mmc saved console file.
		/// </summary>
		///
		/// <param name="status">Status object to be updates as appropriate</param>
		///
		/// <returns>
		/// The data to be stored, or <see langword="null"/> if this plugin doesn't require it.
		/// </returns>
		///	
		/// <remarks>
		/// This method will be called when the console file is being saved, and this plugin was 
		/// interested in storing its configuration information.
		/// </remarks>
		///
		protected virtual byte[] OnSaveCustomData(SyncStatus status)
		{
			return null;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets a reference to the containing snap-in.
		/// </summary>
		///
		public NamespaceSnapInBase SnapIn
		{
			get;
			internal set;
		}

		/// <summary>
		/// Gets the assoiated scope node.
		/// </summary>
		///
		public ScopeNode ScopeNode
		{
			get;
			internal set;
		}

		/// <summary>
		/// Gets or sets runtime data associated with the instance.
		/// </summary>
		///
		public object Tag
		{
			get;
			set;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the <see cref="Tag"/> object managed by the runtime view
		/// of this description.
		/// </summary>
		///
		public object ViewDescriptionTag
		{
			get
			{
				// Null when no description has been assigned.
				if (ViewDescription != null)
				{
					return ViewDescription.Tag;
				}

				return null;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Selects the specified scope node.
		/// </summary>
		///
		/// <param name="scopeNode">The scope node to select.</param>
		///
		public void SelectScopeNode(ScopeNode scopeNode)
		{
			// Only raises ScopeNodeSelected; the node is not stored, and ScopeNode is unchanged.
			OnScopeNodeSelected(new ScopeNodeEventArgs(scopeNode));
		}


		/// <summary>
		/// Notifies the view that it should Show itself
		/// </summary>
		///
		public void Show()
		{
			OnShow();
		}

		/// <summary>
		/// Notifies the view that it should Hide itself.
		/// </summary>
		///
		public void Hide()
		{
			OnHide();
		}
		#endregion
	}

}
