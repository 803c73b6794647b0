using System;

namespace Melmeto.Diagnostics
{
	/// <summary>
	/// Arguements that are passed to a OperationCompleteArgs delegate
	/// </summary>
	[Serializable]
	public class OperationCompleteArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OperationCompleteArgs"/> class.
		/// </summary>
		public OperationCompleteArgs()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OperationCompleteArgs"/> class.
		/// </summary>
		/// <param name="operation">The operation.</param>
		internal OperationCompleteArgs(Operation operation)
		{
			// Only this assembly can pass an operation in. The public parameterless constructor
			// leaves Operation null until a caller sets it.
			Operation = operation;
		}

		/// <summary>
		/// The operation are that has completed
		/// </summary>
		/// <value>The operation.</value>
		public Operation Operation { get; set; }
	}
}
