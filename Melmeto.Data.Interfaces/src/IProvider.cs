/*
 * Lists the states a provider can be in and the contract for a disposable provider that fills a
 * ProviderDataTable from a Source and is advanced by Pulse, which can be asked to flush. Providers
 * link into a tree through Parent and Dependents, with ParentFieldReference and Keys carrying the
 * linking field and key values.
 */
using System;
using System.Collections.Generic;
using Melmeto.Data.Configuration;

namespace Melmeto.Data.Interfaces
{
  public enum ProviderStateEnum
  {
    Processing,
    Complete,
    Flushing,
    Failed,
    Cancel
  }

  public interface IProvider : IDisposable
  {
    ProviderStateEnum State { get; set; }

    bool Overload { get; }

    Source Config { get; }

    ProviderDataTable Table { get; set; }

    IProvider Parent { get; set; }

    List<IProvider> Dependents { get; set; }

    bool TopLevel { get; set; }

    string ParentFieldReference { get; set; }

    List<string> Keys { get; set; }

    bool Paused { get; set; }

    bool AllowPartialUpdate { get; }

    DateTime? LastUpdate { get; set; }

    bool OutputRows { get; }

    void Connect(Source source);

    void Pulse(bool flush = false);

    Type GetColumnType(string tableName, string columnName);
  }
}
