using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace Melmeto.Diagnostics
{
	/// <summary>
	/// A node in an operation, can store information, warnings and errors, as well as contain
	/// other nodes.
	/// </summary>
	public partial class OperationDetail
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="OperationDetail"/> class.
		/// </summary>
		/// <param name="op">The op.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="ex">The ex.</param>
		public OperationDetail(Operation op, OperationDetail parent, Exception ex) : this(op)
		{
			Parent = parent;
			Exception = ex;
			// Message is left null, so ToString prints an empty message for such a detail.
			Type = DetailType.Error;
		}

		#endregion

		#region Attributes
		/// <summary>
		/// Gets the exception.
		/// </summary>
		/// <value>The exception.</value>
		[XmlIgnore]
		public Exception Exception { get; private set; }

		#endregion
		#region Methods
		/// <summary>
		/// Tracks exceptions in the operation detail list.
		/// </summary>
		/// <param name="ex">The ex.</param>
		/// <returns></returns>
		public OperationDetail Except(Exception ex)
		{
			// ex must be non-null. For example, an exception "Timeout" yields an Error child
			// "Timeout" holding one Information child with ex.ToString().
			OperationDetail d = NewDetail(ex.Message, DetailType.Error);
			for (OperationDetail od = this; od != null; od = od.Parent) od.Type = DetailType.Error;
			d.Info(ex.ToString());
			return d;
		}

		#endregion
	}
}
