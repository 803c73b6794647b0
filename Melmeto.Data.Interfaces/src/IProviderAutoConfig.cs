/*
 * Defines a disposable source inspector that, once connected to a Source, reports its columns,
 * each column's type, and named groups with their contents.
 */
using System;
using System.Collections.Generic;

namespace Melmeto.Data.Interfaces
{
  public interface IProviderAutoConfig : IDisposable
  {

    void Connect(Configuration.Source source);

    IEnumerable<string> Columns { get; }

    Type ColumnsType(string columnName);

    IEnumerable<string> GroupNames { get; }

    IEnumerable<string> GroupContent(string groupName);
  }
}
