using System;
using Melmeto.Console.Host.Interfaces;

namespace Melmeto.ManagementConsole.Internal
{
	///<summary>
	///Creates snapin and attaches the host.
	///</summary>
	internal class SnapInLoader
	{
		#region Constructor

		/// <summary>
		/// Constructor for <see cref="SnapInLoader"/>.
		/// </summary>
		/// <param name="host">The host instance for the loader.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="host"/> is <see langword="null"/>
		/// </exception>
		public SnapInLoader(IConsoleHost host)
		{
			if (host == null)
			{
				throw new ArgumentNullException("host");
			}
			m_Host = host;
		}

		#endregion

		#region Fields

		private IConsoleHost m_Host;

		#endregion

		#region Public API

		/// <summary>
		/// Describes the host associated with the SnapInLoader.
		/// </summary>
		public IConsoleHost Host
		{
			get { return m_Host; }
		}

		/// <summary>
		/// Creates a snapin instance..
		/// </summary>
		/// <typeparam name="T">
		/// Type of snapin to create.
		/// </typeparam>
		/// <returns>
		/// Snapin instance.
		/// </returns>
		public T CreateSnapIn<T>() where T : SnapInBase, new()
		{
			// The initializer sets Host, so the snap-in is subscribed to host startup and shutdown
			// at once. Its base constructor registers it as the single instance, so a second call
			// throws InvalidOperationException.
			var snapIn = new T { Host = m_Host };

			// If the host is already running, the startup event has passed, so initialization runs
			// here; otherwise the ConsoleStartup handler runs it.
			if (Host.IsRunning)
			{
				snapIn.Initialize();
			}
			return snapIn;
		}

		/// <summary>
		/// Creates a new view.
		/// </summary>
		/// <param name="description">Description of the view.</param>
		/// <param name="owner">Snap in that owns the view.</param>
		/// <param name="associatedNode">Node with which the view is associated.</param>
		/// <returns>
		/// View instance.
		/// </returns>
		public View CreateView(ViewDescription description, SnapIn owner, ScopeNode associatedNode)
		{
			if (description == null)
			{
				throw new ArgumentNullException("description");
			}
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}

			// ViewType must derive from View and have a public parameterless constructor, or
			// Activator or the cast throws.
			View view = (View)Activator.CreateInstance(description.ViewType);
			view.Host = Host;
			view.SnapIn = owner;
			view.ViewDescription = description;
			view.ScopeNode = associatedNode;
			// associatedNode is not checked and may be null. Initialise runs last, once every
			// property is assigned.
			view.Initialise();

			return view;
		}

		#endregion

	}
}
