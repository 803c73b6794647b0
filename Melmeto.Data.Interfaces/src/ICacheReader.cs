/*
 * Defines where a cache reader reads from and the read contract over cached data: listing groups
 * and keys with optional match filters, paging by limit and offset, filtering by included and
 * excluded groups, reading single values, and adding or removing column indexes while the reader
 * is live.
 */
using System.Collections.Generic;
using Melmeto.Data.Configuration;

namespace Melmeto.Data.Interfaces
{
  public enum CacheReaderLocationEnum
  {
    Local,
    LocalOnly,
    Remote,
    Cloud
  }

  public interface ICacheReaderV1
  {
    Configuration.Configuration Config { get; }

    void AddIndexLive(string column);

    void CloseReader();

    IEnumerable<string> ReadGroups(string match = null, bool allowPartial = false);

    IEnumerable<string> ReadKeys(string column, string match = null, bool allowPartial = false);

    IEnumerable<string> ReadKeysEx(string table, string column, string match = null, bool allowPartial = false);

    IEnumerable<string> ReadKeysEx(string table, string column, int limit, int offset, string match = null, bool allowPartial = false);

    /// <summary>
    /// The included and excluded group sets each take their own JoinType.
    /// </summary>
    IEnumerable<string> ReadKeysEx(IEnumerable<GroupEntry> includedGroups, JoinType includedJoin, IEnumerable<GroupEntry> excludedGroups, JoinType excludedJoin, string column, string match = null, bool allowPartial = false);

    object ReadValue(string column, string key, string keyValue);

    void RemoveIndexLive(string column);
  }
}
