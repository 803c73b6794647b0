/*
 * An IPv4 or IPv6 address held as a number, so ranges can compare and step through addresses.
 * None (the default value) stands for an address that is not set. Converts to IPAddress.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Numerics;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists
{
    /// <summary>
    /// Equality and ordering use the address family and the numeric value, not the array reference.
    /// The default value has a null array and is the same as None.
    /// </summary>
    [Serializable]
    public struct IPvxAddress : IEquatable<IPvxAddress>, IComparable<IPvxAddress>
    {
        public static readonly IPvxAddress None = new IPvxAddress();

        /// <summary>
        /// Bytes are in network order, most significant first, as GetAddressBytes returns them.
        /// There are 4 for IPv4 and 16 for IPv6, and the array is null for None.
        /// </summary>
        private readonly byte[] bytes;

        public IPvxAddress(IPAddress address)
        {
            bytes = address == null ? null : address.GetAddressBytes();
        }

        /// <summary>
        /// ToByteArray is little-endian and may add a trailing sign byte. The loop reverses it into
        /// network order and keeps only the low length bytes. 0xFFFFFF00 yields 00 FF FF FF 00, and
        /// the first four become FF FF FF 00. A short value leaves leading zeros, so 1 becomes
        /// 0.0.0.1.
        /// </summary>
        internal IPvxAddress(BigInteger value, AddressFamily family)
        {
            int length = family == AddressFamily.InterNetworkV6 ? 16 : 4;
            byte[] little = value.ToByteArray();
            bytes = new byte[length];
            for (int i = 0; i < length && i < little.Length; i++)
                bytes[length - 1 - i] = little[i];
        }

        public AddressFamily AddressFamily
        {
            get
            {
                if (bytes == null) return AddressFamily.Unspecified;
                // The family is taken from the array length alone.
                return bytes.Length == 16 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
            }
        }

        internal int BitLength
        {
            get { return bytes == null ? 0 : bytes.Length * 8; }
        }

        internal BigInteger Value
        {
            get
            {
                if (bytes == null) return BigInteger.Zero;
                byte[] little = new byte[bytes.Length + 1];
                for (int i = 0; i < bytes.Length; i++)
                    little[i] = bytes[bytes.Length - 1 - i];
                return new BigInteger(little);
            }
        }

        public static bool TryParse(string text, out IPvxAddress address)
        {
            IPAddress ip;
            if (!string.IsNullOrEmpty(text) && IPAddress.TryParse(text.Trim(), out ip))
            {
                address = new IPvxAddress(ip);
                return true;
            }
            address = None;
            return false;
        }

        public static IPvxAddress Parse(string text)
        {
            IPvxAddress address;
            if (!TryParse(text, out address))
                throw new FormatException(string.Format("'{0}' is not an IP address.", text));
            return address;
        }

        /// <summary>
        /// None converts to null.
        /// </summary>
        public static implicit operator IPAddress(IPvxAddress address)
        {
            return address.bytes == null ? null : new IPAddress(address.bytes);
        }

        public static bool operator ==(IPvxAddress a, IPvxAddress b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(IPvxAddress a, IPvxAddress b)
        {
            return !a.Equals(b);
        }

        public bool Equals(IPvxAddress other)
        {
            return AddressFamily == other.AddressFamily && Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is IPvxAddress && Equals((IPvxAddress)obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode() ^ (int)AddressFamily;
        }

        /// <summary>
        /// Orders by the family's enum value first, so Unspecified (None) sorts before every IPv4
        /// address, and IPv4 sorts before IPv6. Values are compared only within one family.
        /// </summary>
        public int CompareTo(IPvxAddress other)
        {
            int family = ((int)AddressFamily).CompareTo((int)other.AddressFamily);
            return family != 0 ? family : Value.CompareTo(other.Value);
        }

        public override string ToString()
        {
            // None prints as an empty string.
            return bytes == null ? string.Empty : new IPAddress(bytes).ToString();
        }
    }
}
