using System;
using System.Collections.Generic;
using Melmeto.Common;

namespace Melmeto.Diagnostics
{
  /// <summary>
	/// This class supports many operation masters across many different threads.
	/// Handles registration updates
	/// </summary>
	[Serializable]
	public class OperationRegistrar : MarshalByRefObject
	{
		#region Public methods
		public OperationRegistrar()
		{
		}

		/// <summary>
		/// Lifetime is handed to LifetimeManagement so the remoted registrar is not collected when
		/// its remoting lease expires.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return LifetimeManagement.SingletonPattern(this);
		}

		public delegate void MasterRegistrationChangeHandler(object sender, MasterRegistrationChangeEventArgs args);
		
		/// <summary>
		/// Handlers are stored in a static event, so every registrar instance shares one subscriber
		/// list. The lock on the shared master list also orders handler changes against the firing
		/// of events.
		/// </summary>
		public void AddMasterRegistrationChangeDelegate(MasterRegistrationChangeHandler newChangeHandler)
		{
			// Synchronize for the event registration and the values
			lock(m_colMasters)
				m_MasterRegistrationChange+=newChangeHandler;
		}
		public void RemoveMasterRegistrationChangeDelegate(MasterRegistrationChangeHandler newChangeHandler)
		{
			// Synchronize for the event registration and the values
			lock(m_colMasters)
				m_MasterRegistrationChange-=newChangeHandler;
		}
		#endregion // Public methods

		#region Private methods & data
		private static event MasterRegistrationChangeHandler m_MasterRegistrationChange;
		/// <summary>
		/// Each handler is started with BeginInvoke and never ended, so exceptions thrown by
		/// handlers are not seen here. Handlers may also run after the lock is released and in any
		/// order.
		/// </summary>
		private void FireChange(OperationMaster master,bool fRegistered)
		{
			if (m_MasterRegistrationChange!=null)
			{
				foreach (Delegate del in m_MasterRegistrationChange.GetInvocationList())
				{
					MasterRegistrationChangeHandler handler = del as MasterRegistrationChangeHandler;

					// Make an async call for each of the resulting delegates
					handler.BeginInvoke(this,new MasterRegistrationChangeEventArgs(master,fRegistered),null,null);
				}
			}
		}
		#endregion // Private methods & data

		#region Registration and persistance methods

		/// <summary>
		/// This list is static and shared by all registrar instances. Every access locks on this
		/// list.
		/// </summary>
		private static List<OperationMaster> m_colMasters = new List<OperationMaster>();

		public OperationMaster RegisterOperationMaster(OperationMaster master)
		{
			// Synchronize
			lock(m_colMasters)
			{
				// Duplicates are not checked, so registering the same master twice lists it twice.
				m_colMasters.Add(master);
				FireChange(master,true);

				return master;
			}
		}

		public void UnregisterOperationsMaster(OperationMaster master)
		{
			// Synchronize
			lock(m_colMasters)
			{
				// Remove deletes only the first matching entry. The unregistered event is fired
				// even if the master was not in the list.
				m_colMasters.Remove(master);
				FireChange(master,false);
			}
		}



		/// <summary>
		/// The array is a copy, so callers may iterate it while other threads register or
		/// unregister masters.
		/// </summary>
		public OperationMaster[] GetList()
		{
			// Try to get a quick snapshot of the data
			OperationMaster[] masters;
			lock(m_colMasters)
				masters = m_colMasters.ToArray();

			return masters;
		}
		
		/// <summary>
		/// Name matching uses CompareTo, which is culture-sensitive. A master created here is not
		/// added to the list; callers must pass it to RegisterOperationMaster.
		/// </summary>
		public OperationMaster FindMaster(string Name, bool fCreateIfNotFound)
		{
			lock(m_colMasters)
			{
				foreach(OperationMaster master in m_colMasters)
					if (master.Name.CompareTo(Name)==0)
						return master;
				
				// Not found so create a new one
				if (fCreateIfNotFound)
				{
					return new OperationMaster(Name);
				}
				else
					return null;
			}
		}

		/// <summary>
		/// Listeners receive an unregistered event for every master before its Dispose call.
		/// Because handlers run asynchronously, they may receive a master that is already disposed.
		/// </summary>
		public void HostTerminate()
		{
			// Synchronize - throw and dispose of all the masters
			lock(m_colMasters)
			{
				foreach (OperationMaster master in m_colMasters)
				{
					FireChange(master,false);
					master.Dispose();
				}		

				m_colMasters.Clear();

				// Remove all of the event handling delegates
				m_MasterRegistrationChange = null;
			}
		}

		#endregion // Registration and persistance methods

	}
}
