/*
 * Obsolete disposable store of Operation items, which can be added, counted, read by index or
 * queried through a filter.
 */
using System;

// ReSharper disable once CheckNamespace
namespace Melmeto.Diagnostics.Obsolete.Persistance
{
  [Obsolete]
  public interface IOperationMasterPersistance : IDisposable
  {
    IOperationMasterQuery CreateQuery(OperationFilter filter);
    void Add(Operation operation);

    int Count { get; }
    Operation this[int index] { get; }
  }
}
