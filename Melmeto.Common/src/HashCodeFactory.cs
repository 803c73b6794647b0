/*
 * Builds hash codes by mixing several values, each through the same multiply-and-add step, so that
 * types can combine their fields into one hash code.
 */
using System.Collections.Generic;

namespace Melmeto.Common
{
    /// <exclude/>
    public static class HashCodeFactory
    {
        /// <summary>
        /// Maps a value equal to default(T) (null, zero, false) to 0 without calling GetHashCode,
        /// so null components never throw.
        /// </summary>
        private static int SafeGetHashCode<T>(T value)
        {
            if (EqualityComparer<T>.Default.Equals(value, default(T)) == false)
            {
                return value.GetHashCode();
            }
            return 0;
        }

        public static int Create<T1, T2>(T1 first, T2 second)
        {
            // Seed 23 and factor 37 make the order of the values matter; for example, Create(1, 2)
            // gives (23*37+1)*37+2 = 31526.
            int hash = 23;
            hash = (hash * 37) + SafeGetHashCode(first);
            hash = (hash * 37) + SafeGetHashCode(second);
            return hash;
        }

        public static int Create<T1, T2, T3>(T1 first, T2 second, T3 third)
        {
            int hash = 23;
            hash = (hash * 37) + SafeGetHashCode(first);
            hash = (hash * 37) + SafeGetHashCode(second);
            hash = (hash * 37) + SafeGetHashCode(third);
            return hash;
        }

        public static int Create<T1, T2, T3, T4>(T1 first, T2 second, T3 third, T4 fourth)
        {
            int hash = 23;
            hash = (hash * 37) + SafeGetHashCode(first);
            hash = (hash * 37) + SafeGetHashCode(second);
            hash = (hash * 37) + SafeGetHashCode(third);
            hash = (hash * 37) + SafeGetHashCode(fourth);
            return hash;
        }

        public static int Create(params object[] components)
        {
            // A null or empty array yields 0, not the seed 23.
            if (components == null || components.Length == 0)
                return 0;

            int hash = 23;
            foreach (var item in components)
            {
                hash = (hash * 37) + SafeGetHashCode(item);
            }
            return hash;
        }
    }
}
