/*
 * Exposes read-only progress of an aggregation run: work done against total, a message, whether it
 * is running, and the last run's time and outcome.
 */
using System;
using Melmeto.Data.Configuration;

namespace Melmeto.Data.Interfaces
{
  public interface IAggregationStatus
  {
    int CompletedWork { get; }
    int TotalWork { get; }
    string Message { get; }
    bool Running { get; }
    bool LastRunCompleted { get; }
    DateTime LastRun { get; }
  }
}
