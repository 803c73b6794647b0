using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

using Melmeto.Common;
using Melmeto.Common.Framework35Compatibility;
using Melmeto.Console.Host.Interfaces;

namespace Melmeto.ManagementConsole
{

	/// <summary>
	/// Represents a plugin to the Management Console.
	/// </summary>
	///
	/// <remarks>
	/// <para>
	/// To write a plugin for the Management Console, the developer derives from this
	/// class and provides an implementation of the simple methods given.
	/// </para>
	/// </remarks>
	///
	public abstract class SnapInBase : ISynchronizeInvoke, INotifyPropertyChanged,
		Melmeto.Common.Framework35Compatibility.INotifyPropertyChanging
	{

		#region Fields

		/// <summary>
		/// Guards s_SnapInInstance. Statics are per AppDomain, so the single-instance rule holds
		/// per AppDomain.
		/// </summary>
		private static object s_SnapInLock = new object();

		/// <summary>
		/// Set by the first snap-in constructed; nothing here resets it, so every later
		/// construction of any derived type throws.
		/// </summary>
		private static SnapInBase s_SnapInInstance = null;

		private IConsoleHost m_Host;

		#endregion

		#region PropertyChanged

		[SuppressMessage("Microsoft.Design", "CA1200:AvoidUsingCrefTagsWithAWrongTarget",
			 Justification = "Suppress false warning in VS2010")]
		private EventRaiser<PropertyChangedEventArgs> m_PropertyChanged =
			EventRaiser<PropertyChangedEventArgs>.Create();

		void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			m_PropertyChanged.Raise(this, e);
		}

		[SuppressMessage("Microsoft.Design", "CA1200:AvoidUsingCrefTagsWithAWrongTarget",
		 Justification = "Suppress false warning in VS2010")]
		private EventRaiser<Melmeto.Common.Framework35Compatibility.PropertyChangingEventArgs> m_PropertyChanging =
			EventRaiser<Melmeto.Common.Framework35Compatibility.PropertyChangingEventArgs>.Create();

		void OnPropertyChanging(Melmeto.Common.Framework35Compatibility.PropertyChangingEventArgs e)
		{
			m_PropertyChanging.Raise(this, e);
		}
		#endregion

		#region Implementation

		/// <summary>
		/// Called to show the 'About' dialog for the snap-in
		/// </summary>
		///
		public abstract void ShowAboutDialog();

		#endregion

		/// <summary>
		/// Creates a new SnapIn instance.
		/// </summary>
		///
		protected SnapInBase()
		{
			// Runs in the base constructor, before the derived constructor body, so a second
			// instance fails before any derived setup.
			SnapInInstance = this;
		}

		/// <summary>
		/// Initializes the snap-in when the console host starts.
		/// </summary>
		///
		private void ConsoleHost_OnStartup(object sender, EventArgs e)
		{
			// SnapInLoader calls Initialize directly instead when the host is already running.
			Initialize();
		}

		private void ConsoleHost_OnShutdown(object sender, EventArgs e)
		{
			// Host events stay hooked after shutdown; only assigning a different Host unhooks
			// them.
			OnShutdown(new AsyncStatus());
		}

		private void CheckHost()
		{
			if (m_Host == null)
			{
				// The ISynchronizeInvoke members call this first, so a missing host gives
				// InvalidOperationException rather than NullReferenceException.
				throw new InvalidOperationException("Host Unavailable");
			}
		}

		private void HookHostEvents(IConsoleHost host, bool hookEvents)
		{
			if (host != null)
			{
				if (hookEvents)
				{
					host.ConsoleStartup += ConsoleHost_OnStartup;
					host.ConsoleShutdown += ConsoleHost_OnShutdown;
				}
				else
				{
					host.ConsoleStartup -= ConsoleHost_OnStartup;
					host.ConsoleShutdown -= ConsoleHost_OnShutdown;
				}
			}
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets a host object to be used to interact with the console.
		/// </summary>
		///
		protected internal virtual IConsoleHost Host
		{
			get { return m_Host; }
			set
			{
				if (m_Host != value)
				{
					// The old host is unhooked before the new one is hooked and stored.
					// HookHostEvents ignores null, so setting from or to null works, and equal
					// assignments are skipped, so nothing is subscribed twice.
					HookHostEvents(m_Host, false);
					HookHostEvents(value, true);
					m_Host = value;
				}
			}
		}

		#endregion

		#region Internal Interface Methods

		internal static SnapInBase SnapInInstance
		{
			get
			{
				// Reads take the lock too, so a value set on another thread is seen.
				lock (s_SnapInLock)
				{
					return s_SnapInInstance;
				}
			}
			private set
			{
				lock (s_SnapInLock)
				{
					// The field is shared by every derived type, so a second snap-in of any type
					// is rejected.
					if (s_SnapInInstance != null)
					{
						throw new InvalidOperationException("Second Snap in started");
					}
					s_SnapInInstance = value;
				}
			}
		}

		internal void Initialize()
		{
			// Host must be set first; with no host this throws NullReferenceException.
			OnInitialize(this.Host.StartupInfo);
		}

		#endregion


		#region Protected Methods

		/// <summary>
		/// Called during plugin initialization.
		/// </summary>
		///
		/// <param name="startupInfo">
		/// The startupInfo.
		/// </param>
		///
		/// <remarks>
		/// <para>
		/// After the plugin is constructed, this method is called to initialize the plugin.
		/// </para>
		/// </remarks>
		///
		protected virtual void OnInitialize(IConsoleStartupInfo startupInfo)
		{
		}

		/// <summary>
		/// Called during plugin shutdown.
		/// </summary>
		///
		/// <param name="status">The current status.</param>
		///
		/// <remarks>
		/// <para>
		/// When the management console shuts down, this method is called to signal the
		/// plugin to clean up any resources, and then it will terminate.
		/// </para>
		/// </remarks>
		///
		protected virtual void OnShutdown(AsyncStatus status)
		{
		}

		/// <summary>
		/// Gets the Name of the Property.
		/// </summary>
		///
		/// <returns>
		/// The name of the property.
		/// </returns>
		///
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected string GetPropertyName()
		{
			// Frame 0 is this method and frame 1 is its caller; NoInlining keeps this method from
			// being merged into the caller, which would shift the frames. Called from get_Status
			// or set_Status, dropping the first four characters gives Status. A caller whose name
			// is shorter than four characters makes Substring throw.
			var st = new StackTrace();
			var sf = st.GetFrame(1);
			string name = sf.GetMethod().Name;
			return name.Substring(4);
		}

		/// <summary>
		/// Called to notify of a property changed.
		/// </summary>
		///
		/// <param name="propertyName">
		/// The propertyName.
		/// </param>
		/// 
		protected void PropertyChanged(string propertyName)
		{
			// Carries the name as given; nothing checks it against a real property.
			OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Called to notify of a property changing.
		/// </summary>
		///
		/// <param name="propertyName">
		/// The propertyName.
		/// </param>
		/// 
		protected void PropertyChanging(string propertyName)
		{
			OnPropertyChanging(new Melmeto.Common.Framework35Compatibility.PropertyChangingEventArgs(propertyName));
		}

		#endregion

		#region ISynchronizeInvoke Members

		/// <summary>
		/// Singal that some async work needs to invoke.
		/// </summary>
		///
		/// <param name="method">
		/// The method.
		/// </param><param name="args">
		/// The args.
		/// </param>
		///
		/// <returns>
		/// The begin invoke.
		/// </returns>
		///
		public IAsyncResult BeginInvoke(Delegate method, object[] args)
		{
			CheckHost();
			// Calls are marshalled through the host's synchronizing object, so the delegate runs
			// wherever that object dispatches it.
			return m_Host.SynchronizingObject.BeginInvoke(method, args);
		}

		/// <summary>
		/// The end invoke.
		/// </summary>
		///
		/// <param name="result">
		/// The result.
		/// </param>
		///
		/// <returns>
		/// The end invoke.
		/// </returns>
		///
		public object EndInvoke(IAsyncResult result)
		{
			CheckHost();
			return m_Host.SynchronizingObject.EndInvoke(result);
		}

		/// <summary>
		/// The invoke.
		/// </summary>
		///
		/// <param name="method">
		/// The method.
		/// </param><param name="args">
		/// The args.
		/// </param>
		///
		/// <returns>
		/// The invoke.
		/// </returns>
		///
		public object Invoke(Delegate method, object[] args)
		{
			CheckHost();
			return m_Host.SynchronizingObject.Invoke(method, args);
		}

		/// <summary>
		/// Gets a value indicating whether the InvokeRequired.
		/// </summary>
		///
		/// <value>
		/// The invoke required.
		/// </value>
		///
		public bool InvokeRequired
		{
			get
			{
				CheckHost();
				// With no host this throws instead of answering false.
				return m_Host.SynchronizingObject.InvokeRequired;
			}
		}

		#endregion
		#region INotifyPropertyChanged Members

		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			// Same wrapping as BaseCollection: the wrapper built on remove equals the one built on
			// add for the same handler, because both use that handler as target and Invoke as
			// method.
			add { m_PropertyChanged.AddHandler(new EventHandler<PropertyChangedEventArgs>(value.Invoke)); }
			remove { m_PropertyChanged.RemoveHandler(new EventHandler<PropertyChangedEventArgs>(value.Invoke)); }
		}

		event Melmeto.Common.Framework35Compatibility.PropertyChangingEventHandler Melmeto.Common.Framework35Compatibility.INotifyPropertyChanging.PropertyChanging
		{
			// Wrapped the same way as PropertyChanged, so removal matches the handler that was
			// added.
			add { m_PropertyChanging.AddHandler(new EventHandler<Melmeto.Common.Framework35Compatibility.PropertyChangingEventArgs>(value.Invoke)); }
			remove { m_PropertyChanging.RemoveHandler(new EventHandler<Melmeto.Common.Framework35Compatibility.PropertyChangingEventArgs>(value.Invoke)); }
		}

		#endregion

	}

}
