/*
 * Lazily builds and caches the Exchange Web Services extended property definitions that the store
 * uses. There is one named Boolean property in a fixed namespace GUID, and there are two Binary
 * properties identified by numeric tag. Each getter creates its definition on first read and
 * returns that same instance on later reads.
 */
#region

using System;
using Microsoft.Exchange.WebServices.Data;

#endregion

namespace Melmeto.Messaging.Store.E2007
{
    /// <summary>
    ///   Exchange specific mailbox properties
    /// </summary>
    public partial class ExchangeStore
    {
        #region  Nested type: MelmetoProperties

        private struct MelmetoProperties
        {
            /// <summary>
            /// The GUID together with the name "EX_Processed" identifies the named property, so
            /// changing either one addresses a different property on items.
            /// </summary>
            public static Guid MelmetoExtendedPropertyNamespace = new Guid("CF185781-FFA9-423d-A9BB-E423099B9B15");

            private static ExtendedPropertyDefinition melmetoGenerated = null;

            public static ExtendedPropertyDefinition MelmetoGenerated
            {
                get
                {
                    if (melmetoGenerated == null)
                    {
                        melmetoGenerated = new ExtendedPropertyDefinition(MelmetoExtendedPropertyNamespace,
                                                                            "EX_Processed", MapiPropertyType.Boolean);
                    }
                    return melmetoGenerated;
                }
            }

            private static ExtendedPropertyDefinition categoryList = null;

            public static ExtendedPropertyDefinition CategoryList
            {
                get
                {
                    if (categoryList == null)
                    {
                        // Identified by numeric tag rather than by name, so unlike
                        // MelmetoGenerated it needs no namespace GUID.
                        categoryList = new ExtendedPropertyDefinition(31752, MapiPropertyType.Binary);
                    }
                    return categoryList;
                }
            }

            private static ExtendedPropertyDefinition owaSettings = null;

            public static ExtendedPropertyDefinition OWASettings
            {
                get
                {
                    if (owaSettings == null)
                    {
                        // Also tag-based and Binary.
                        owaSettings = new ExtendedPropertyDefinition(31751, MapiPropertyType.Binary);
                    }
                    return owaSettings;
                }
            }
        }

        #endregion
    }
}
