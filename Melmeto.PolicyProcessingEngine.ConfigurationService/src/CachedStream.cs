/*
 * Wraps a stream together with an expiry time that is fixed when the wrapper is built. The wrapped
 * stream is handed out only while it is non-null, still readable and not yet expired; otherwise
 * the wrapper yields null. Two wrappers are equal only when both the expiry and the stream match.
 * Disposing the wrapper disposes the stream it holds.
 */
using System;
using System.IO;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine.ConfigurationService
{
    internal struct CachedStream : IDisposable, IEquatable<CachedStream>
    {
        /// <summary>
        /// Lifetime used by the one-argument constructor and by the implicit conversion from
        /// Stream.
        /// </summary>
        private static readonly TimeSpan DefaultCacheDuration = TimeSpan.FromMinutes(1);
        
        private readonly DateTime _expires;
        private readonly Stream _stream;

        public CachedStream(Stream stream)
            : this(stream, DefaultCacheDuration)
        {
        }

        public CachedStream(Stream stream, TimeSpan cacheDuration)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            _stream = stream;
            // Expiry is computed once in UTC, so a wrapper built at time t with the default
            // lifetime stays alive until t plus one minute.
            _expires = DateTime.UtcNow + cacheDuration;
        }

        public bool IsAlive
        {
            // A default(CachedStream) has a null stream, so it is never alive; the same check
            // makes Dispose a no-op for it.
            get { return _stream != null && _stream.CanRead && DateTime.UtcNow < _expires; }
        }

        public Stream Stream
        {
            get { return IsAlive ? _stream : null; }
        }

        public static bool operator ==(CachedStream left, CachedStream right)
        {
            return left.Equals(right);
        }

        public static explicit operator Stream(CachedStream cachedStream)
        {
            return cachedStream.Stream;
        }

        /// <summary>
        /// A null stream reaches the constructor, so converting null throws ArgumentNullException
        /// rather than producing an empty wrapper.
        /// </summary>
        public static implicit operator CachedStream(Stream stream)
        {
            return new CachedStream(stream);
        }

        public static bool operator !=(CachedStream left, CachedStream right)
        {
            return !left.Equals(right);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;

            return (obj is CachedStream) && Equals((CachedStream) obj);
        }

        public override int GetHashCode()
        {
            return HashCodeFactory.Create(_expires, _stream);
        }
        
        public void Dispose()
        {
            if (_stream != null)
                _stream.Dispose();
        }

        public bool Equals(CachedStream other)
        {
            // Two wrappers around the same stream made at different moments compare unequal,
            // because their expiry times differ.
            return _expires.Equals(other._expires) && Equals(_stream, other._stream);
        }
    }
}
