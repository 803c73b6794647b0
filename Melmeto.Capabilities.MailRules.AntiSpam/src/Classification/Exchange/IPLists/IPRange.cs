/*
 * An IP address range as the IP allow and block lists write it: a single address ("1.2.3.4"), a
 * CIDR block ("1.2.3.0/24"), a low-high pair ("1.2.3.4-1.2.3.9") or an address with a netmask
 * ("1.2.3.0(255.255.255.0)"). Parse reads any of these; ToString writes the same form back.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Numerics;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists
{
    /// <summary>
    /// Instances are immutable once built: the private constructor is reached only through Parse
    /// and the Create methods, which check their input first, so LowerBound is never above
    /// UpperBound and both bounds share one address family.
    /// </summary>
    [Serializable]
    public class IPRange
    {
        public enum Format
        {
            SingleAddress,
            CIDR,
            LoHi,
            Netmask
        }

        /// <summary>
        /// Stores the values as given without checking them; every caller has already validated the
        /// bounds.
        /// </summary>
        private IPRange(Format format, IPvxAddress lowerBound, IPvxAddress upperBound, int cidrLength, IPAddress netmask)
        {
            RangeFormat = format;
            LowerBound = lowerBound;
            UpperBound = upperBound;
            CIDRLength = cidrLength;
            Netmask = netmask;
        }

        public Format RangeFormat { get; private set; }

        public IPvxAddress LowerBound { get; private set; }

        public IPvxAddress UpperBound { get; private set; }

        /// <summary>
        /// Holds the prefix for CIDR, the bit length (32 or 128) for a single address, the count of
        /// leading mask bits for Netmask, and 0 for LoHi.
        /// </summary>
        public int CIDRLength { get; private set; }

        public IPAddress Netmask { get; private set; }

        /// <summary>
        /// Both bounds are inclusive. An address of another family, or None, whose family is
        /// Unspecified, never matches.
        /// </summary>
        public bool Contains(IPvxAddress address)
        {
            return address.AddressFamily == LowerBound.AddressFamily
                && address.CompareTo(LowerBound) >= 0 && address.CompareTo(UpperBound) <= 0;
        }

        /// <summary>
        /// The forms are tried in a fixed order: a trailing netmask in parentheses, then a slash,
        /// then a dash, and last a plain address. A separator at index 0 skips its form, so that
        /// text falls through to a later test.
        /// </summary>
        public static IPRange Parse(string text)
        {
            if (text == null)
                throw new FormatException("No IP range given.");
            text = text.Trim();

            int open = text.IndexOf('(');
            if (open > 0 && text.EndsWith(")"))
            {
                IPAddress mask;
                if (!IPAddress.TryParse(text.Substring(open + 1, text.Length - open - 2).Trim(), out mask))
                    throw new FormatException(string.Format("'{0}' has no valid netmask.", text));
                return CreateIPAndMask(IPvxAddress.Parse(text.Substring(0, open)), mask);
            }

            int slash = text.IndexOf('/');
            if (slash > 0)
            {
                IPvxAddress address = IPvxAddress.Parse(text.Substring(0, slash));
                int length;
                // A prefix that is not a number throws FormatException here. A number outside 0 to
                // the address's bit length throws ArgumentOutOfRangeException from CreateCIDR.
                if (!int.TryParse(text.Substring(slash + 1).Trim(), out length))
                    throw new FormatException(string.Format("'{0}' has no valid prefix length.", text));
                return CreateCIDR(address, length);
            }

            int dash = text.IndexOf('-');
            if (dash > 0)
            {
                return CreateIPRange(IPvxAddress.Parse(text.Substring(0, dash)), IPvxAddress.Parse(text.Substring(dash + 1)));
            }

            IPvxAddress single = IPvxAddress.Parse(text);
            return new IPRange(Format.SingleAddress, single, single, single.BitLength, null);
        }

        /// <summary>
        /// Equal bounds are allowed and give a range of one address. Mixed families, None, or
        /// reversed bounds throw.
        /// </summary>
        public static IPRange CreateIPRange(IPvxAddress lowerBound, IPvxAddress upperBound)
        {
            if (lowerBound == IPvxAddress.None || upperBound == IPvxAddress.None
                || lowerBound.AddressFamily != upperBound.AddressFamily || lowerBound.CompareTo(upperBound) > 0)
                throw new ArgumentOutOfRangeException("upperBound", "The range's lower bound must not be above its upper bound.");
            return new IPRange(Format.LoHi, lowerBound, upperBound, 0, null);
        }

        public static IPRange CreateIPAndMask(IPvxAddress address, IPAddress netmask)
        {
            if (address == IPvxAddress.None || netmask == null || address.AddressFamily != AddressFamily.InterNetwork
                || netmask.AddressFamily != AddressFamily.InterNetwork)
                throw new ArgumentOutOfRangeException("netmask", "A netmask range needs an IPv4 address and mask.");

            BigInteger mask = new IPvxAddress(netmask).Value;
            int length = 0;
            while (length < 32 && (mask & (BigInteger.One << (31 - length))) != 0)
                length++;
            if (mask != ((BigInteger.One << 32) - (BigInteger.One << (32 - length))))
                throw new ArgumentOutOfRangeException("netmask", "The netmask's bits must be contiguous.");

            BigInteger low = address.Value & mask;
            BigInteger high = low | (((BigInteger.One << 32) - 1) ^ mask);
            return new IPRange(Format.Netmask, new IPvxAddress(low, AddressFamily.InterNetwork), new IPvxAddress(high, AddressFamily.InterNetwork), length, netmask);
        }

        private static IPRange CreateCIDR(IPvxAddress address, int length)
        {
            int bits = address.BitLength;
            if (length < 0 || length > bits)
                throw new ArgumentOutOfRangeException("length", "The prefix length is out of range.");

            BigInteger all = (BigInteger.One << bits) - 1;
            BigInteger hostMask = (BigInteger.One << (bits - length)) - 1;
            BigInteger low = address.Value & (all ^ hostMask);
            return new IPRange(Format.CIDR, new IPvxAddress(low, address.AddressFamily), new IPvxAddress(low | hostMask, address.AddressFamily), length, null);
        }

        public override string ToString()
        {
            switch (RangeFormat)
            {
                case Format.CIDR:
                    return string.Format("{0}/{1}", LowerBound, CIDRLength);
                case Format.LoHi:
                    return string.Format("{0}-{1}", LowerBound, UpperBound);
                case Format.Netmask:
                    return string.Format("{0}({1})", LowerBound, Netmask);
                default:
                    return LowerBound.ToString();
            }
        }
    }
}
