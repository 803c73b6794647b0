using System;
using System.Data;

using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Interfaces
{
	/// <summary>
	/// An EnumerableDataTable that can expose additional field types to C#
	/// </summary>
	[Serializable]
	public class ProviderDataTable : DataTable
	{

		/// <summary>
		/// when canceled, you will at some point get a signal from
		/// the provider that the query has failed.
		/// </summary>
		public event EventHandler Failed;

		/// <summary>
		/// The provider guarantees that the Failed handler will not occur after
		/// Complete. You should unregister from the Failed event inside the
		/// Complete handler.
		/// </summary>
		public event EventHandler Complete;

		/// <summary>
		/// Occurs when [add result].
		/// </summary>
		public event EventHandler<AddRowEventArgs> AddResult;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProviderDataTable"/> class.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		public ProviderDataTable(string tableName) : base(tableName)
		{
		}

		/// <summary>
		/// Passes the row to the AddResult handlers.
		/// </summary>
		/// <param name="row">The row.</param>
		public void AddRow(DataRow row)
		{
			// The handler is copied to a local so a handler removed on another thread between the
			// check and the call cannot cause a null call.
			var del = AddResult;
			if (del != null)
			{
				// Rows are not added to the DataTable itself; they only reach AddResult
				// subscribers, and are dropped when there are none.
				del(this, new AddRowEventArgs(row));
			}
		}

		/// <summary>
		/// Sets the complete.
		/// </summary>
		public void SetComplete()
		{
			// Nothing here prevents SetFailed after SetComplete; ordering is left to the provider
			// that calls these.
			var del = Complete;
			if (del != null)
			{
				del(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Sets the failed.
		/// </summary>
		public void SetFailed()
		{
			var del = Failed;
			if (del != null)
			{
				del(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the provider.
		/// </summary>
		/// <value>The provider.</value>
		public IProvider Provider { get; set; }
	}

	/// <summary>
	/// Event Argument Class for our AddRow event.
	/// </summary>
	public class AddRowEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AddRowEventArgs"/> class.
		/// </summary>
		/// <param name="row">The row.</param>
		public AddRowEventArgs(DataRow row)
		{
			Row = row;
		}

		/// <summary>
		/// Gets or sets the row.
		/// </summary>
		/// <value>The row.</value>
		[PublicAPI]
		public DataRow Row { get; set; }
	}
}
