using System;
using System.Text;

namespace Melmeto.Diagnostics
{
	/// <summary>
	/// Used when an information event is "dispatched" from a operation detail object
	/// </summary>
	[Serializable]
	public class OperationInformationEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OperationInformationEventArgs"/> class.
		/// </summary>
		public OperationInformationEventArgs()
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="OperationInformationEventArgs"/> class.
		/// </summary>
		/// <param name="details">The details.</param>
		internal OperationInformationEventArgs(OperationDetail details)
		{
			// Operation passes its root detail here, not the child just added.
			Details = details;
		}

		/// <summary>
		/// Gets or sets the operation detail that initiated the event.
		/// </summary>
		/// <value>The details.</value>
		public OperationDetail Details { get; set; }

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the information in this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the information in this instance.
		/// </returns>
		public override string ToString()
		{
			var sb = new StringBuilder();
			// Details must be non-null; the parameterless constructor leaves it null. The text
			// covers the whole tree below Details, one tab per level.
			Details.ToString(sb, string.Empty);
			return sb.ToString();
		}
	}
}
