/*
 * Answers whether a name is among the value names of a registry key under HKEY_LOCAL_MACHINE.
 * IsValueSet reloads through Load whenever the cached set is older than the maximum age; Load
 * rebuilds a case-insensitive set from the key and stamps the refresh time. Empty or null names
 * return false without touching the registry. The two factories use the same key and differ only
 * in reload interval, one second or sixty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmeto.Data.Configuration;
using Melmeto.Data.Configuration.ReSharper;
using Microsoft.Win32;

namespace Melmeto.Data.Interfaces
{
  /// <summary>
  /// In-process key cache backed by a registry key, lazily reloaded at a configurable
  /// interval.
  /// </summary>
  sealed class SettingsCache
  {
    [NotNull]
    [Pure]
    TimeSpan Age
    {
      get { return DateTime.Now - _lastRefreshedAt; }
    }

    [Pure]
    bool IsGettingOnABit
    {
      get { return Age > _maxAge; }
    }


    const int DebugReloadPollSeconds = 1;


    const string DefaultDebugAreasKey =
      @"SOFTWARE\Melmeto Ltd\DebugAreas";

    const int ReleaseReloadPollSeconds = 60;

    [Pure]
    [NotNull]
    [PublicAPI]
    internal static SettingsCache MakeDebugCache()
    {
      return new SettingsCache(
        DefaultDebugAreasKey,
        TimeSpan.FromSeconds(DebugReloadPollSeconds)
      );
    }

    [PublicAPI]
    [Pure]
    [NotNull]
    internal static SettingsCache MakeReleaseCache()
    {
      return new SettingsCache(
        DefaultDebugAreasKey,
        TimeSpan.FromSeconds(ReleaseReloadPollSeconds)
      );
    }




    [PublicAPI]
    internal bool IsValueSet([NotNull] string v)
    {
      if (string.IsNullOrEmpty(v))
        return false;
      if (IsGettingOnABit) Load();
      return _hash != null && _hash.Contains(v);
    }


    HashSet<string> _hash;


    /// <summary>
    /// Starting at MinValue makes the first IsValueSet call find the cache stale and load it.
    /// </summary>
    DateTime _lastRefreshedAt = DateTime.MinValue;


    readonly string _backingRegistryKeyPath;
    readonly TimeSpan _maxAge;


    void Load()
    {
      using (var regBase = Registry.LocalMachine.OpenSubKey(_backingRegistryKeyPath))
      {
        // A missing key leaves the old set and timestamp unchanged, so each later check retries
        // the registry read, and lookups return false if nothing was ever loaded.
        if (regBase == null) return;
        _hash = new HashSet<string>(
          regBase.GetValueNames(),
          StringComparer.OrdinalIgnoreCase
        );
      }
      Stamp();
    }


    void Stamp()
    {
      _lastRefreshedAt = DateTime.Now;
    }


    SettingsCache(string backingRegistryKeyPath, TimeSpan maxAge)
    {
      _backingRegistryKeyPath = backingRegistryKeyPath;
      _maxAge = maxAge;
    }
  }
}
