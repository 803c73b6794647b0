/*
 * Converts directory attribute values into strings, numbers, images and other displayable objects.
 * Values arrive either as a List<object> of an entry's loaded property values or as a single
 * cached value. GetValue dispatches on the first list element's type, or on the value itself, and
 * passes byte arrays to ConvertFromByteArray. That method decodes by the attribute's
 * ActiveDirectorySyntax and otherwise tries to read an image. The manager helpers load a second
 * entry with only display name and mail and read the first value of each.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.DirectoryServices.ActiveDirectory;
using Melmeto.DirectoryServices;
using System.DirectoryServices;
using Melmeto.Messaging;
using System.IO;
using System.Security.Principal;
using Melmeto.Common;
using System.Drawing;

#pragma warning disable 1591

namespace Melmeto.Data.Templates.PropertyStores
{
    internal class ADPropertyStoreHelpers
    {

        #region Type Conversion Helpers

        /// <summary>
        /// A list is joined by GetMultiValueString, and any other non-string value falls back to
        /// its ToString.
        /// </summary>
        internal static string GetObjectValue(object objData)
        {
            if (objData == null) return null;
            if (objData is List<object>)
                return GetMultiValueString((List<object>)objData);
            else if (objData is string)
                return (string)objData;
            else
                return objData.ToString();
        }

        /// <summary>
        /// Like the other typed getters, this reads only the first list element and gives null for
        /// a non-list value; GetValue runs the matching type test first so the unboxing cast fits.
        /// </summary>
        private static bool? GetBoolValue(object objData)
        {
            if (objData == null) return null;
            if (objData is List<object>)
                return (bool?)((List<object>)objData)[0];

            return null;
        }

        private static byte[] GetByteArrayValue(object objData)
        {
            if (objData == null) return null;
            if (objData  is List<object>)
                return (byte[])((List<object>)objData)[0];
            return null;
        }

        private static int? GetIntValue(object objData)
        {
            if (objData == null) return null;
            if (objData is List<object>)
                return (int?)((List<object>)objData)[0];
            return null;
        }

        private static long? GetLongValue(object objData)
        {
            if (objData == null) return null;
            if (objData is List<object>)
                return (long?)((List<object>)objData)[0];
            return null;
        }

        private static DateTime? GetDateTimeValue(object objData)
        {
            if (objData == null) return null;

            if (objData is List<object>)
                return (DateTime?)((List<object>)objData)[0];

            return null;
        }

        /// <summary>
        /// Example: ["a","b"] yields "a", a newline, then "b". A single element goes through an
        /// as-cast, so a lone non-string gives null; a null or empty list gives an empty string.
        /// </summary>
        internal static string GetMultiValueString(IList<object> objData)
        {
            if (objData == null) return string.Empty;
            if (objData.Count == 0) return string.Empty;
            if (objData.Count == 1) return (objData[0] as string);
            StringBuilder value = new StringBuilder();
            foreach(object val in objData)
            {
                // The separator is added before every value except the first, so there is no
                // trailing newline.
                if (value.Length > 0)
                    value.Append(Environment.NewLine);
                value.Append(val);
            }
                
            return value.ToString();
        }

        /// <summary>
        /// Each type test looks only at the first element and is false for an empty list.
        /// </summary>
        internal static bool IsByteArray(IList<object> objData)
        {
            return objData.Count > 0 && objData[0] is byte[];
        }

        internal static bool IsBool(IList<object> objData)
        {
            return objData.Count > 0 && objData[0] is bool;
        }

        internal static bool IsInt(IList<object> objData)
        {
            return objData.Count > 0 && objData[0] is int;
        }

        internal static bool IsLong(IList<object> objData)
        {
            return objData.Count > 0 && objData[0] is long;
        }

        internal static bool IsString(IList<object> objData)
        {
            return objData.Count > 0 && objData[0] is string;
        }

        internal static bool IsDateTime(IList<object> objData)
        {
            return objData.Count > 0 && objData[0] is DateTime;
        }

        internal static string GetSecurityDescriptor(byte[] data)
        {
            if (data == null) return null;
            return SecurityDescriptorHelpers.ConvertSdToStringSd(data, 1);             
        }

        internal static Image CreateImageFromAD(LocalDirectoryEntry lde, object objData, String key)
        {
            // With no value supplied, the attribute is read live: each byte of the entry's GUID is
            // written as two lowercase hex digits into a GUID-binding LDAP path, and InvokeGet
            // fetches the key.
            if (objData == null && lde != null)
            {
                StringBuilder sb = new StringBuilder("LDAP://<GUID=");
                foreach (byte b in lde.ObjectGuid.ToByteArray())
                {
                    sb.Append(b.ToString("x2"));
                }
                sb.Append(">");
                using (DirectoryEntry de = new DirectoryEntry(sb.ToString()))
                {
                    objData = de.InvokeGet(key);
                }
            }

            if(objData == null) return null;
            if (objData is byte[])
            {
                byte[] imageData = (byte[])objData;
                // The stream is rewound to 0 so decoding starts at the first byte, and it is left
                // open, as Image.FromStream needs for the image's lifetime.
                MemoryStream bs = new MemoryStream();
                bs.Write(imageData, 0, imageData.Length);
                bs.Position = 0;

                return GetImageFromStream(bs);
            }

            // A value already of type Image is returned as is; anything else gives null.
            return objData as Image;
        }

        private static Image GetImageFromStream(Stream stream)
        {
            // Data that cannot be decoded as an image yields null instead of an exception.
            try
            {
                return Image.FromStream(stream);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region Helpers for retrieving and converting user attributes

        internal static object GetObjectFromMailUser(CategorizerBase<string, MailUser> categorizer, MailUser user, string propertyKey, ActiveDirectorySyntax? syntax)
        {            
            // Classifying first when the user has no key populates the categorizer so the cached
            // property can be read. The value is typed object, so it takes the single-value
            // GetValue overload.
            if(string.IsNullOrEmpty(user.Key))
                categorizer.Classify(user);
            
            object value = categorizer.GetCachedProperty(user, propertyKey);

            return GetValue(user.DirectoryEntry, propertyKey, syntax, value);
        }

        internal static object GetObjectFromLde(LocalDirectoryEntry lde, string propertyKey, ActiveDirectorySyntax? syntax)
        {
            // A missing or empty property gives null; a present list takes the List<object>
            // overload of GetValue.
            if (lde.PropertyValues.ContainsKey(propertyKey) && lde.PropertyValues[propertyKey].Count > 0)
            {
                List<object> value = lde.PropertyValues[propertyKey];
                return GetValue(lde, propertyKey, syntax, value);
            }

            return null;
        }

        private static object GetValue(LocalDirectoryEntry lde, string propertyKey, ActiveDirectorySyntax? syntax, List<object> value)
        {
            // Strings are joined across the whole list; every other type uses only the first
            // element. Int and bool come back typed, while long and DateTime come back as ToString
            // text, so [5L, 7L] gives "5".
            if (value == null || value.Count == 0) return null;

            if (ADPropertyStoreHelpers.IsString(value))
            {
                return ADPropertyStoreHelpers.GetMultiValueString(value);
            }
            else if (ADPropertyStoreHelpers.IsBool(value))
            {
                return ADPropertyStoreHelpers.GetBoolValue(value);
            }
            else if (ADPropertyStoreHelpers.IsInt(value))
            {
                return ADPropertyStoreHelpers.GetIntValue(value);
            }
            else if (ADPropertyStoreHelpers.IsLong(value))
            {
                return ADPropertyStoreHelpers.GetLongValue(value).ToString();
            }
            else if (ADPropertyStoreHelpers.IsDateTime(value))
            {
                return ADPropertyStoreHelpers.GetDateTimeValue(value).ToString();
            }
            else if (ADPropertyStoreHelpers.IsByteArray(value))
            {
                return ConvertFromByteArray(lde, propertyKey, syntax, ADPropertyStoreHelpers.GetByteArrayValue(value));
            }

            return null;
        }

        private static object GetValue(LocalDirectoryEntry lde, string propertyKey, ActiveDirectorySyntax? syntax, object value)
        {
            if (value == null) return null;
            // A non-byte value passes through unchanged, whatever its type.
            if (value is byte[])
                return ConvertFromByteArray(lde, propertyKey, syntax, (byte[])value);
            else
                return value;
        }

        private static object ConvertFromByteArray(LocalDirectoryEntry lde, string propertyKey, ActiveDirectorySyntax? syntax, byte[] binaryRep)
        {
            // Int64 reads the first eight bytes with BitConverter in machine byte order. Sid gives
            // the S-1-... string form. OctetString is read as a Guid, which needs exactly 16
            // bytes, and SecurityDescriptor goes through GetSecurityDescriptor.
            if (syntax.HasValue)
            {
                if (syntax.Value == ActiveDirectorySyntax.Int64)
                    return BitConverter.ToInt64(binaryRep, 0);
                else if (syntax.Value == ActiveDirectorySyntax.Sid)
                    return new SecurityIdentifier(binaryRep, 0).ToString();
                else if (syntax.Value == ActiveDirectorySyntax.OctetString)
                    return new Guid(binaryRep).ToString();
                else if (syntax.Value == ActiveDirectorySyntax.SecurityDescriptor)
                    return GetSecurityDescriptor(binaryRep);
            }
            // With no syntax or another syntax, the bytes are tried as an image; since they are
            // passed as the value, the live lookup is skipped and non-image data gives null.
            return ADPropertyStoreHelpers.CreateImageFromAD(lde, binaryRep, propertyKey);
        }

        internal static LocalDirectoryEntry GetManagerLde(string managerldeDn)
        {
            // An empty name or any failure while loading yields null, and only display name and
            // mail are requested for the manager entry.
            try
            {
                // A string passes through GetObjectValue unchanged.
                string strManager = ADPropertyStoreHelpers.GetObjectValue(managerldeDn);
                
                StringCollection properties = new StringCollection() { DirectoryAttributes.DisplayName, DirectoryAttributes.Mail };

                if (!string.IsNullOrEmpty(strManager))
                {                    
                    return LocalDirectoryEntry.Create(strManager, properties);
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }

        }

        internal static string GetManagerDisplayName(LocalDirectoryEntry ldeManager)
        {
            // Returns the first display name as text, or an empty string when there is no manager
            // entry or no value.
            if (ldeManager != null && ldeManager.PropertyValues[DirectoryAttributes.DisplayName].Count > 0)
            {
                return ldeManager.PropertyValues[DirectoryAttributes.DisplayName][0].ToString();
            }

            return string.Empty;
        }

        internal static string GetManagerEmail(LocalDirectoryEntry ldeManager)
        {
            // Returns the first mail value in the same way, with an empty string as the fallback.
            if (ldeManager != null && ldeManager.PropertyValues[DirectoryAttributes.Mail].Count > 0)
            {
                return ldeManager.PropertyValues[DirectoryAttributes.Mail][0].ToString();
            }

            return string.Empty;
        }

        #endregion
    }
}

#pragma warning restore 1591
