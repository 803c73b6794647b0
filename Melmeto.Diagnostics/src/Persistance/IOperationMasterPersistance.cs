using System;
using Melmeto.Common;
using Melmeto.Diagnostics;

namespace Melmeto.Diagnostics.Persistance
{
	#region Public delegates
	public delegate void QueryStartedHandler(object sender,MelmetoEventArgs args);
	public delegate void QueryCountChangedHandler(object sender,QueryCountChangedArgs args);
	public delegate void QueryCompleteHandler(object sender,MelmetoEventArgs args);
	public delegate void QueryExceptionHandler(object sender, ExceptionEventArgs args);
	public delegate void QueryPausedChangedHandler(object sender,MelmetoEventArgs args);
	#endregion // Public delegates

	/// <summary>
	/// This interface will provide the framework to store the OperationMaster data in any database implementation
	/// </summary>
	public interface IOperationMasterPersistance :IDisposable
	{
		/// <summary>
		/// Raised when an operation is stored through Add.
		/// </summary>
		event NewPersistantOperationHandler NewOperation;

		// To execute a 'query'
		IOperationMasterQuery CreateQuery(OperationFilter filter);

		// You can add any operation (manual or otherwise)
		void Add(Operation operation);
		int Count
		{
			get;
		}

		// Get's an operation at the index value specified
		Operation this[int index]{get;}
	}


	/// <summary>
	/// This interface will support querying the persistance (database)
	/// </summary>
	public interface IOperationMasterQuery : IDisposable
	{
		event QueryStartedHandler QueryStarted;
		event QueryCountChangedHandler QueryCountChanged;
		event QueryCompleteHandler QueryComplete;
		event QueryExceptionHandler QueryException;
		event QueryPausedChangedHandler QueryPausedChanged;

		// Async query will cause query started and query complete to fire
		void RunAsync();

		// Query[key] will cause query count changed to fire
		// Indexer
		Operation this[int index]{get;}
		/// <summary>
		/// Looks up an operation by its DateTime key rather than by position.
		/// </summary>
		Operation this[DateTime key]{get;}

		/// <summary>
		/// The count may keep rising while an asynchronous query is still running.
		/// </summary>
		int Count
		{
			get;
		}

		// Pausing this object will slightly break the 'real-time' nature of the query and allow
		// the client to scroll around as if it is stuck in the current position.  Any silent updates will not
		// be transmitted to the client
		bool Paused
		{
			get;set;
		}

		// The operation filter must be specified before RunAsync is called.
		OperationFilter Filter
		{
			set;
		}
	}
}
