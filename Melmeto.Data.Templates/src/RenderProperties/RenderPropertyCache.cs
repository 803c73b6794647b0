/*
 * Stores values in a two-level map keyed by a RenderSourceKeyPair's Source and then its Key, and
 * ADSyntax plays no part in any lookup. SetValue creates the inner map for a new source on demand,
 * and GetValue and Contains report missing entries without throwing. The class does no locking.
 */
using System.Collections.Generic;

namespace Melmeto.Data.Templates.RenderProperties
{
    public sealed class RenderPropertyCache
    {
        private readonly Dictionary<string, Dictionary<string, object>> _previewProperties;

        public RenderPropertyCache()
        {
            _previewProperties = new Dictionary<string, Dictionary<string, object>>();
        }

        /// <summary>
        /// Returns null both for a missing entry and for a stored null, so use Contains to tell
        /// them apart.
        /// </summary>
        public object GetValue(RenderSourceKeyPair sourceKeyPair)
        {
            if (!_previewProperties.ContainsKey(sourceKeyPair.Source) || !_previewProperties[sourceKeyPair.Source].ContainsKey(sourceKeyPair.Key))
            {
                return null;
            }

            return _previewProperties[sourceKeyPair.Source][sourceKeyPair.Key];
        }

        public void SetValue(RenderSourceKeyPair sourceKeyPair, object value)
        {
            if (!_previewProperties.ContainsKey(sourceKeyPair.Source))
            {
                _previewProperties.Add(sourceKeyPair.Source, new Dictionary<string, object>());
            }

            // Indexer assignment replaces an existing value for the same source and key instead of
            // throwing as Add would.
            _previewProperties[sourceKeyPair.Source][sourceKeyPair.Key] = value;
        }

        public bool Contains(RenderSourceKeyPair sourceKeyPair)
        {
            return _previewProperties.ContainsKey(sourceKeyPair.Source) && _previewProperties[sourceKeyPair.Source].ContainsKey(sourceKeyPair.Key);
        }
    }
}
