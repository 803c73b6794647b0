/*
 * Answers whether a name exists as a value name under a fixed HKLM registry key, caching the names
 * and rereading the key once the cache is older than its maximum age (1 second for the debug
 * cache, 60 for release). IsValueSet checks the age and calls Load, which rebuilds the set and
 * stamps the refresh time only after a successful read.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

// ReSharper disable once CheckNamespace

namespace Melmeto.Diagnostics
{
  internal sealed class SettingsCache
  {
    private const int ReleaseReloadPollSeconds = 60;

    private const int DebugReloadPollSeconds = 1;
    private const string DefaultDebugAreasKey = @"SOFTWARE\Melmeto Ltd\DebugAreas";

    private HashSet<string> _hash;
    /// <summary>
    /// Starting at MinValue makes the first IsValueSet call load the key.
    /// </summary>
    private DateTime _lastRefreshedAt = DateTime.MinValue;

    private readonly string _backingRegistryKeyPath;
    private readonly TimeSpan _maxAge;

    SettingsCache(string backingRegistryKeyPath, TimeSpan maxAge)
    {
      _backingRegistryKeyPath = backingRegistryKeyPath;
      _maxAge = maxAge;
    }

    TimeSpan Age
    {
      get { return DateTime.Now - _lastRefreshedAt; }
    }

    bool IsGettingOnABit
    {
      get { return Age > _maxAge; }
    }

    internal static SettingsCache MakeDebugCache()
    {
      return new SettingsCache(DefaultDebugAreasKey, TimeSpan.FromSeconds(DebugReloadPollSeconds));
    }

    internal static SettingsCache MakeReleaseCache()
    {
      return new SettingsCache(DefaultDebugAreasKey, TimeSpan.FromSeconds(ReleaseReloadPollSeconds));
    }

    internal bool IsValueSet(string v)
    {
      if (string.IsNullOrEmpty(v))
        return false;

      if (IsGettingOnABit)
        Load();

      return _hash != null && _hash.Contains(v);
    }

    private void Load()
    {
      using (var key = Registry.LocalMachine.OpenSubKey(_backingRegistryKeyPath))
      {
        // A missing key skips Stamp, so the next call retries, and any earlier set stays in use.
        if (key == null)
          return;

        // Matching ignores case, so "Net" and "NET" both match.
        _hash = new HashSet<string>(key.GetValueNames(), StringComparer.OrdinalIgnoreCase);
      }

      Stamp();
    }

    private void Stamp()
    {
      _lastRefreshedAt = DateTime.Now;
    }
  }
}
