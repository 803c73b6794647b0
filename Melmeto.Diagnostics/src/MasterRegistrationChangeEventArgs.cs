/*
 * Carries an operation master and a flag that is true when the master was registered and false
 * when it was unregistered.
 */
using System;
using Melmeto.Common;

namespace Melmeto.Diagnostics
{
	/// <summary>
	/// Describes an operation master being registered or unregistered
	/// </summary>
	[Serializable]
	public class MasterRegistrationChangeEventArgs : MelmetoEventArgs
	{
		#region Private fields
		private OperationMaster m_master;
		private bool m_fRegistered;
		#endregion // Private fields

		#region Construct & destruct
		/// <summary>
		/// Leaves Master null and Registered false until the setters fill them.
		/// </summary>
		public MasterRegistrationChangeEventArgs()
		{
		}

		internal MasterRegistrationChangeEventArgs(OperationMaster master, bool fRegistered)
		{
			Master = master;
			m_fRegistered = fRegistered;
		}
		#endregion // Construct & destruct

		#region Public Properties
		public OperationMaster Master
		{
			get {return m_master;}
			set {m_master = value;}
		}

		public bool Registered
		{
			get {return m_fRegistered;}
			set {m_fRegistered = value;}
		}
		#endregion // Public Properties
	}
}
