using System;

namespace Melmeto.Diagnostics.Obsolete.Persistance
{
	/// <summary>
	/// EventArgs used for the new operation event in the PersistanceMaster.
	/// </summary>
	[Obsolete]
	[Serializable]
	public class NewPersistantOperationEventArgs : NewOperationEventArgs
	{
		// Data
		private int m_row;

		/// <summary>
		/// Initializes a new instance of the <see cref="NewPersistantOperationEventArgs"/> class
		/// using no parameters.
		/// </summary>
		public NewPersistantOperationEventArgs()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NewPersistantOperationEventArgs"/> class
		/// using an operation and row parameter.
		/// </summary>
		/// <param name="operation">The operation.</param>
		/// <param name="row">The row.</param>
		public NewPersistantOperationEventArgs(Operation operation, int row) : base(operation)
		{
			// The row is stored alongside the operation kept by the base constructor. Nothing here
			// checks its range, so any int, negative included, is kept.
			m_row = row;
		}
		
		
		/// <summary>
		/// Wraps the persistant variable m_row.
		/// </summary>
		/// <value>The row.</value>
		public int Row
		{
			get { return m_row; }
			set { m_row = value; }
		}		
	}
}
