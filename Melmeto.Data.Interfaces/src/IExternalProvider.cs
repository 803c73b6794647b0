/*
 * Defines how group sets are combined and the contract for an external data source that fills a
 * ProviderDataTable. It connects by connection string, runs a primary pass, then secondary passes
 * keyed by values of a source field, and reports completion through a check and an AutoResetEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Melmeto.Data.Configuration;

namespace Melmeto.Data.Interfaces
{
  public enum JoinType
  {
    InnerJoin = 0,
    Union = 1
  }

  public interface IExternalProvider : IDisposable
  {
    Source Config { get; set; }

    bool TopLevel { get; set; }

    ProviderDataTable Table { get; set; }

    AutoResetEvent WaitHandler { get; set; }

    void CreateConnection(string connectionString);

    void ProcessPrimary();

    void ProcessSecondary(IEnumerable<string> keys, string sourceField);

    bool ProcessingComplete();

    Type GetColumnType(string tableName, string columnName);
  }
}
