using System;

namespace Melmeto.Diagnostics.Obsolete.Persistance
{
	/// <summary>
	/// Writing to this class mocks the event log.
	/// The Querying functionality is disabled.
	/// </summary>
	[Obsolete]
	[Serializable]
	public class EventLogPersistence : MarshalByRefObject, IOperationMasterPersistance, IDisposable
	{
		/// <summary>
		/// Gets the number of results in the database.
		/// </summary>
		/// <value>The count.</value>
		public int Count
		{
			get
			{
				// Count and the indexer always throw. Only Add, Dispose and operation_Complete can
				// be called without an exception. As a MarshalByRefObject, calls from another app
				// domain reach this instance through a proxy.
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Gets the <see cref="Melmeto.Diagnostics.Operation"/> at the specified index.
		/// </summary>
		/// <value></value>
		public Operation this[int index]
		{
			get
			{
				// Any index, valid or not, throws NotSupportedException.
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Accepts the provided operation; nothing is written.
		/// </summary>
		/// <param name="operation">The operation to add.</param>
		public void Add(Operation operation)
		{
		}

		/// <summary>
		/// Creates a default query object to search the given resource for values.
		/// Cannot be used to query this resource as it not fully implemented.
		/// </summary>
		/// <param name="filter">The filter with which to filter the results that the query
		/// will return. See Melmeto.Diagnostics.Event.OperationFilter for more details.</param>
		/// <returns>Returns the query object which can be used to query the resource via the
		/// interface Melmeto.Diagnostics.Event.Internal.IOperationMasterQuery.</returns>
		public IOperationMasterQuery CreateQuery(OperationFilter filter)
		{
			// Always throws, whatever the filter, so this persistence cannot be queried.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Deinitialises the Event Log
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Handler for the complete event of an operation; does nothing.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="Melmeto.Diagnostics.OperationCompleteArgs"/> instance containing the event data.</param>
		public void operation_Complete(object sender, OperationCompleteArgs args)
		{
		}
	}
}
