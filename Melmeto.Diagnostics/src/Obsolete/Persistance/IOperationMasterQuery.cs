using System;

// ReSharper disable once CheckNamespace
namespace Melmeto.Diagnostics.Obsolete.Persistance
{
  /// <summary>
  /// RunAsync returns nothing, so start, count, pause, error and completion are reported only
  /// through the events. Filter can only be set, and results are read either by position or by a
  /// DateTime key.
  /// </summary>
  [Obsolete]
  public interface IOperationMasterQuery : IDisposable
  {
    /// <summary>
    /// Occurs when an asynchronous query starts.
    /// </summary>
    event QueryStartedHandler QueryStarted;

    /// <summary>
    /// Occurs when an asynchronous query completes.
    /// </summary>
    event QueryCompleteHandler QueryComplete;

    /// <summary>
    /// Occurs when the query count changes.
    /// </summary>
    event QueryCountChangedHandler QueryCountChanged;

    /// <summary>
    /// Occurs when a query throws an exception.
    /// </summary>
    event QueryExceptionHandler QueryException;

    /// <summary>
    /// Occurs when the Paused property has changed.
    /// </summary>
    event QueryPausedChangedHandler QueryPausedChanged;

    /// <summary>
    /// Asynchronously runs the query.
    /// </summary>
    void RunAsync();

    /// <summary>
    /// Gets an operation from its index range.
    /// </summary>
    Operation this[int index] { get; }

    /// <summary>
    /// Gets an operation by a date key.
    /// </summary>
    Operation this[DateTime key] { get; }

    /// <summary>
    /// Pauses the query.
    /// </summary>
    bool Paused { get; set; }

    /// <summary>
    /// Sets the query filter.
    /// </summary>
    OperationFilter Filter { set; }

    /// <summary>
    /// Gets the number of operations found by the query.
    /// </summary>
    int Count { get; }
  }
}
