using System;

namespace Melmeto.Diagnostics.Obsolete
{
	/// <summary>
	/// NewOperationEventArgs delegate, to catch a completed operation as an event.
	/// </summary>
	[Serializable]
	[Obsolete]
	public class NewOperationEventArgs : EventArgs
	{
		// Data
		private Operation m_operation;

		// Constructors

		public NewOperationEventArgs()
		{
		}

		/// <summary>
		/// The reference is stored as given and null is accepted. The parameterless constructor
		/// also leaves Operation null.
		/// </summary>
		public NewOperationEventArgs(Operation Operation)
		{
			m_operation = Operation;
		}

		/// <summary>
		/// Wraps the persistant variable m_operation.
		/// </summary>
		/// <value>The operation.</value>
		public Operation Operation
		{
			get { return m_operation; }
			set { m_operation = value; }
		}
	}
}
