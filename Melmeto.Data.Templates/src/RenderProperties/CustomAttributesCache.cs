/*
 * Caches the attribute arrays that reflection returns for properties. Entries are keyed first by
 * SupportedProductsAttribute.CurrentProduct and then by PropertyInfo, so each property's
 * attributes are read once with GetCustomAttributes(false), which skips inherited ones, and then
 * reused for that product. Every public method locks the outer dictionary and lets
 * CheckContainsAndPopulateUserProperties add any missing entries. It then reads from the current
 * product's map. ClearCustomAttributes empties all products under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Melmeto.Common;
using Melmeto.Common.Attributes;

namespace Melmeto.Data.Templates.RenderProperties
{
    public static class CustomAttributesCache
    {
        /// <summary>
        /// This dictionary is also the lock object for every read, fill and clear in this class.
        /// </summary>
        private static readonly Dictionary<SupportedProductFlags, Dictionary<PropertyInfo, object[]>> UserPropertyNames =
            new Dictionary<SupportedProductFlags, Dictionary<PropertyInfo, object[]>>();

        /// <summary>
        /// Matches with IsInstanceOfType, so an attribute derived from T also counts. With no
        /// match, FirstOrDefault gives null and the method returns null.
        /// </summary>
        public static object GetCustomAttribute<T>(PropertyInfo propInfo)
        {
            lock (UserPropertyNames)
            {
                CheckContainsAndPopulateUserProperties(propInfo);
                return (T)ExtractCustomAttribute(typeof(T), UserPropertyNames[SupportedProductsAttribute.CurrentProduct][propInfo]);
            }
        }

        /// <summary>
        /// Unlike GetCustomAttribute&lt;T&gt;, this compares exact runtime types, so subclasses of
        /// T are left out. No match gives an empty array.
        /// </summary>
        public static object[] GetCustomAttributes<T>(PropertyInfo propInfo)
        {
            lock (UserPropertyNames)
            {
                CheckContainsAndPopulateUserProperties(propInfo);
                return ExtractCustomAttributes(typeof(T), UserPropertyNames[SupportedProductsAttribute.CurrentProduct][propInfo]);
            }
        }

        public static object[] GetAllCustomAttributes(PropertyInfo propInfo)
        {
            lock (UserPropertyNames)
            {
                CheckContainsAndPopulateUserProperties(propInfo);
                // Hands back the cached array itself, so a caller that changes its elements also
                // changes what later calls for this property return.
                return UserPropertyNames[SupportedProductsAttribute.CurrentProduct][propInfo];
            }
        }

        /// <summary>
        /// Must run under the lock its callers take. It creates the product's map on first use and
        /// stores one reflection result per property.
        /// </summary>
        private static void CheckContainsAndPopulateUserProperties(PropertyInfo propInfo)
        {
            if (!UserPropertyNames.ContainsKey(SupportedProductsAttribute.CurrentProduct))
            {
                UserPropertyNames.Add(SupportedProductsAttribute.CurrentProduct, new Dictionary<PropertyInfo, object[]>());
            }

            if (!UserPropertyNames[SupportedProductsAttribute.CurrentProduct].ContainsKey(propInfo))
            {
                UserPropertyNames[SupportedProductsAttribute.CurrentProduct].Add(propInfo, propInfo.GetCustomAttributes(false));
            }
        }

        private static object ExtractCustomAttribute(Type type, IEnumerable<object> attributes)
        {
            return attributes.FirstOrDefault(type.IsInstanceOfType);
        }

        private static object[] ExtractCustomAttributes(Type type, IEnumerable<object> attributes)
        {
            return attributes.Where(attribute => attribute.GetType() == type).ToArray();
        }

        public static void ClearCustomAttributes()
        {
            lock (UserPropertyNames)
            {
                // After clearing, the next call for any property runs reflection again and
                // rebuilds its entry.
                UserPropertyNames.Clear();
            }
        }
    }
}
