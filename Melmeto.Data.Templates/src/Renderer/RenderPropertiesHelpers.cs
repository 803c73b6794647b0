/*
 * Collects static helpers for template rendering: reading field metadata from property attributes,
 * mostly through CustomAttributesCache, and producing server and calendar values.
 * User-property-name lookups go through a lock-guarded dictionary that also remembers properties
 * without the attribute, and ClearUserProperties empties it. The server helpers query DNS, the
 * directory settings and the current culture on each call, with no caching.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.RenderProperties;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;

namespace Melmeto.Data.Templates.Renderer
{
    public static class RenderPropertiesHelpers
    {
        /// <summary>
        /// Get the nth level of the default category
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static string GetMessageSenderCategory(int level)
        {
            // Expects the sender DisplayName property to carry a CategoryAttribute; example: a
            // category "A.B.C" gives "B" for level 1 and null for level 3.
            string[] categoryList = GetCategoryFieldFrom(typeof (ADPropertyStore).GetProperty("DisplayName")).Split('.');
            if (level >= categoryList.Length)
            {
                return null;
            }
            return categoryList[level];
        }

        public static RenderSourceKeyPair GetUserPropertyNameFieldFrom(PropertyInfo propInfo)
        {
            object propNameAttr = CustomAttributesCache.GetCustomAttribute<UserPropertyNameAttribute>(propInfo);
            if (propNameAttr != null)
            {
                UserPropertyNameAttribute propName = propNameAttr as UserPropertyNameAttribute;
                if (propName != null)
                {
                    // Unlike ExtractKey, the pair built here carries no syntax.
                    return new RenderSourceKeyPair(propName.Source, propName.Key);
                }
            }
            return null;
        }

        private static string GetCategoryFieldFrom(PropertyInfo propInfo)
        {
            object catAttr = CustomAttributesCache.GetCustomAttribute<CategoryAttribute>(propInfo);
            if (catAttr != null)
            {
                CategoryAttribute category = catAttr as CategoryAttribute;
                if (category != null)
                {
                    return category.Category;
                }
            }
            return null;
        }

        public static string GetADFieldFrom(PropertyInfo propInfo)
        {
            object adNameAttr = CustomAttributesCache.GetCustomAttribute<ADFieldNameAttribute>(propInfo);
            if (adNameAttr != null)
            {
                ADFieldNameAttribute adField = adNameAttr as ADFieldNameAttribute;
                if (adField != null)
                {
                    return adField.ADFieldName;
                }
            }
            // Returns an empty string rather than null when there is no AD field name, so callers
            // test with IsNullOrEmpty.
            return string.Empty;
        }
        /// <summary>
        /// Cache of the attribute for each property, where a null value records that the property
        /// has none; guarded by LockUserProperties.
        /// </summary>
        private static readonly Dictionary<PropertyInfo, UserPropertyNameAttribute> UserPropertyNames = new Dictionary<PropertyInfo, UserPropertyNameAttribute>();
        private static readonly object LockUserProperties = new object();
        public static UserPropertyNameAttribute GetUserPropertyName(PropertyInfo propInfo)
        {
            if (propInfo == null)
            {
                return null;
            }
            lock (LockUserProperties)
            {
                if (UserPropertyNames.ContainsKey(propInfo))
                {
                    return UserPropertyNames[propInfo];
                }
                UserPropertyNameAttribute userProp = GetCustomAttribute<UserPropertyNameAttribute>(propInfo) as UserPropertyNameAttribute;
                // A null result is stored too, so a property without the attribute is not looked
                // up again until ClearUserProperties.
                UserPropertyNames.Add(propInfo, userProp);
                return userProp;
            }
        }

        public static DisplayNameAttribute GetDisplayName(PropertyInfo propInfo)
        {
            return GetCustomAttribute<DisplayNameAttribute>(propInfo) as DisplayNameAttribute;
        }

        public static LegacyNameAttribute GetLegacyPropertyName(PropertyInfo propInfo)
        {
            return GetCustomAttribute<LegacyNameAttribute>(propInfo) as LegacyNameAttribute;
        }

        public static object GetCustomAttribute<T>(PropertyInfo propInfo)
        {
            return CustomAttributesCache.GetCustomAttribute<T>(propInfo);
        }

        public static object GetCustomAttribute<T>(Type type)
        {
            // Only attributes declared directly on the type are read, and the first one found is
            // returned.
            object[] customAttributes = type.GetCustomAttributes(typeof (T), false);
            if (customAttributes.Length > 0)
            {
                return (T) customAttributes[0];
            }
            return null;
        }

        public static string GetIPAddress()
        {
            StringBuilder ips = new StringBuilder();
            foreach (IPAddress ipAddress in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                // Wildcard, loopback and none addresses are left out; the rest are joined by
                // newlines, and with none left the result is an empty string.
                if (!(ipAddress.Equals(IPAddress.IPv6Any) || ipAddress.Equals(IPAddress.IPv6Loopback) || ipAddress.Equals(IPAddress.IPv6None) || ipAddress.Equals(IPAddress.Any) || ipAddress.Equals(IPAddress.Loopback) || ipAddress.Equals(IPAddress.None) || IPAddress.IsLoopback(ipAddress)))
                {
                    if (ips.Length > 0)
                    {
                        ips.Append(Environment.NewLine);
                    }
                    ips.Append(ipAddress);
                }
            }
            return ips.ToString();
        }

        public static string GetServerDistinguishedName()
        {
            if (!DirectoryServicesSettings.ActiveDirectoryEnabled)
            {
                // With Active Directory disabled, the machine name stands in for the distinguished
                // name.
                return Environment.MachineName;
            }
            var dns = LocalDirectoryEntry.ThisComputer.PropertyValues[DirectoryAttributes.DistinguishedName];
            if (dns.Count > 0)
            {
                return dns[0].ToString();
            }
            // An empty string means this computer's directory entry has no distinguished name
            // value.
            return string.Empty;
        }

        public static string GetServerLocale()
        {
            return Thread.CurrentThread.CurrentCulture.Name;
        }

        public static string GetServerName()
        {
            return Dns.GetHostName();
        }

        public static string GetServerQualifiedDomainName()
        {
            return Dns.GetHostEntry(Dns.GetHostName()).HostName;
        }

        public static int GetWeekOfYear(DateTime now)
        {
            // With CalendarWeekRule.FirstDay, week 1 is the week that contains January 1, and
            // weeks start on Monday whatever the culture says.
            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(now, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
        }

        public static int GetDayOfWeek(DateTime now)
        {
            DayOfWeek currentDayOfWeek = now.DayOfWeek;
            int firstDayOfWeek = (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            // Gives the 1-based position of the day within the culture's week; example: with
            // Monday (1) first, Sunday (0) gives (0 - 1 + 7) % 7 + 1 = 7, and Monday gives 1.
            return (((int)currentDayOfWeek - firstDayOfWeek + 7) % 7) + 1;
        }

        public static void ClearUserProperties()
        {
            lock (LockUserProperties)
            {
                if (UserPropertyNames != null)
                {
                    UserPropertyNames.Clear();
                }                                       
            }
        }
    }
}
