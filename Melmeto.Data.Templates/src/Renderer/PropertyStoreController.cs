/*
 * Reads template field values from plug-in property stores and lists the fields a template can
 * insert. Construction registers the executing assembly with the plug-in loader and maps each
 * available IPropertyStore type by the source in its PropertyStoreSourceAttribute. GetValue
 * creates the store for a source on first use, configures it from the controller's settable
 * properties and the envelope, and keeps it for later reads. Store properties are gathered once
 * into a static cache shared by all instances until ResetFieldsCache clears it. GetFields filters
 * those properties by visibility, readability, source, product support and type, and yields a
 * TemplateField for each match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Melmeto.Common.Attributes;
using Melmeto.Data.Converters.DOM;
using Melmeto.Data.Templates.PropertyStores;
using Melmeto.Data.Templates.RenderProperties;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Diagnostics;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;


namespace Melmeto.Data.Templates.Renderer
{
    public class PropertyStoreController
    {
        /// <summary>
        /// Handed to each store as it is created; FindProperty builds a controller with a null
        /// envelope.
        /// </summary>
        private readonly IEnvelope _envelope;
        /// <summary>
        /// Maps a source name to its store type; it is filled only in the constructor.
        /// </summary>
        private readonly Dictionary<string, Type> _availiblePropertyStores = new Dictionary<string, Type>();
        /// <summary>
        /// Maps a source name to its created store; each controller has its own set, and an entry
        /// is added on the first read of that source.
        /// </summary>
        private readonly Dictionary<string, IPropertyStore> _propertyStores = new Dictionary<string, IPropertyStore>();

        /// <summary>
        /// Static, so one array serves every controller; it holds the store types of whichever
        /// controller filled it first.
        /// </summary>
        private static PropertyInfo[] _cachedProperties = null;

        public PropertyStoreController(IEnvelope envelope)
        {
            _envelope = envelope;
            // Plug-in discovery runs again for every controller that is constructed.
            InitializesPropertyStores();
        }

        /// <summary>
        /// DomSplitter and the settings below are copied into a store only when that store is
        /// created, so they must be set before the first GetValue for its source.
        /// </summary>
        public DOMSplitter DomSplitter
        {
            get;
            set;
        }

        public CategorizerBase<string, MailUser> Categorizer
        {
            get;
            set;
        }

        public MailUser Recipient
        {
            get;
            set;
        }

        public Guid UniqueIdentifier
        {
            get;
            set;
        }

        public bool UseSenderAsFrom
        {
            get;
            set;
        }

        public bool UseOriginalBody
        {
            get;
            set;
        }

        private void InitializesPropertyStores()
        {
            SimplePlugInLoader<IPropertyStore>.AddAssembly(Assembly.GetExecutingAssembly());
            foreach (Type storeType in SimplePlugInLoader<IPropertyStore>.GetTypes(false))
            {
                if (IsAvailable(storeType))
                {
                    // Each available store type needs its own source: Add throws on a duplicate
                    // key, and on the null key GetStoreSource returns for a type without the
                    // attribute.
                    _availiblePropertyStores.Add(GetStoreSource(storeType), storeType);
                }
            }

            // The result is discarded; the call fills the static property cache.
            GetPropertyInfo();
        }

        private static string GetStoreSource(Type type)
        {
            // Inherited attributes count here, and only the first one found is used.
            object[] customAttributes = type.GetCustomAttributes(typeof(PropertyStoreSourceAttribute), true);
            if (customAttributes.Length > 0)
            {
                PropertyStoreSourceAttribute ptyAttr = customAttributes[0] as PropertyStoreSourceAttribute;
                if (ptyAttr != null) return ptyAttr.Source;
                return string.Empty;
            }
            // Null means the type has no source attribute; an empty string means the found
            // attribute was not a PropertyStoreSourceAttribute.
            return null;
        }

        private static bool IsAvailable(Type type)
        {
            // Only the first RequiresActiveDirectoryAttribute declared directly on the type is
            // checked; a store without one is always available.
            object[] customAttributes = type.GetCustomAttributes(typeof(RequiresActiveDirectoryAttribute), false);
            return (customAttributes.Length == 0 || ((RequiresActiveDirectoryAttribute)customAttributes[0]).Available);
        }

        public object GetValue(PropertyInfo propertyInfo, out RenderSourceKeyPair sourceKeyPair)
        {
            // The pair is null when the property has no UserPropertyName attribute, and then no
            // store is consulted.
            sourceKeyPair = RenderedImprintHelpers.ExtractKey(propertyInfo);
            if (sourceKeyPair != null)
            {
                return GetValue(sourceKeyPair);
            }
            return null;
        }

        private object GetValue(RenderSourceKeyPair valueSource)
        {
            // An unknown source yields null rather than an exception.
            if (_availiblePropertyStores.ContainsKey(valueSource.Source) == false)
            {
                return null;
            }

            if (_propertyStores.ContainsKey(valueSource.Source) == false)
            {
                // The store type needs a public parameterless constructor; if the instance is not
                // an IPropertyStore, null is returned and nothing is cached, so the next read
                // tries again.
                IPropertyStore ptyStore = Activator.CreateInstance(_availiblePropertyStores[valueSource.Source]) as IPropertyStore;
                if (ptyStore == null)
                {
                    return null;
                }

                // Configuration happens before the store is cached, so it captures the
                // controller's settings as they are at this moment.
                ConfigurePropertyStore(ptyStore);
                ptyStore.Envelope = _envelope;
                _propertyStores.Add(valueSource.Source, ptyStore);
            }

            return _propertyStores[valueSource.Source].GetValue(valueSource);
        }

        private void ConfigurePropertyStore(IPropertyStore store)
        {
            // Only the first matching branch runs; a store of none of these types receives only
            // the envelope.
            if ((object)store is MessageBodyPartsStore)
            {
                MessageBodyPartsStore mbtStore = store as MessageBodyPartsStore;
                mbtStore.DomSplitter = DomSplitter;
                mbtStore.UseOriginalBody = UseOriginalBody;
            }
            else if ((object)store is ADPropertyStore)
            {
                ADPropertyStore adStore = store as ADPropertyStore;
                adStore.Categorizer = Categorizer;
                adStore.UseSenderAsFrom = UseSenderAsFrom;
            }
            else if ((object)store is RecipientADPropertyStore)
            {
                RecipientADPropertyStore recipientAdStore = store as RecipientADPropertyStore;
                recipientAdStore.Categorizer = Categorizer;
                recipientAdStore.Recipient = Recipient;
            }
            else if ((object)store is SequencersPropertyStore)
            {
                SequencersPropertyStore sqStore = store as SequencersPropertyStore;
                sqStore.UniqueIdentifier = UniqueIdentifier;
            }
        }

        private PropertyInfo[] GetPropertyInfo()
        {
            if (_cachedProperties != null)
            {
                return _cachedProperties;
            }

            List<PropertyInfo> ptyList = new List<PropertyInfo>();
            foreach (KeyValuePair<string, Type> kvp in _availiblePropertyStores)
            {
                // These instances only report their properties; they get no configuration or
                // envelope.
                IPropertyStore store = (IPropertyStore)Activator.CreateInstance(kvp.Value);
                ptyList.AddRange(store.GetPropertyInfo());
                var types = kvp.Value.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                ptyList.AddRange(types);
            }
            // Distinct drops a property that is listed both by the store and by reflection on its
            // type.
            _cachedProperties = ptyList.Distinct().ToArray();
            return _cachedProperties;
        }

        /// <summary>The store property a field of the given source and key reads (null when no store has it).</summary>
        public static PropertyInfo FindProperty(string source, string key)
        {
            // Each call builds a whole controller, which repeats plug-in discovery; the first
            // cached property whose source and key both equal the arguments (case-sensitive) is
            // returned.
            foreach (PropertyInfo property in new PropertyStoreController(null).GetPropertyInfo())
            {
                RenderSourceKeyPair keyPair = RenderedImprintHelpers.ExtractKey(property);
                if (keyPair != null && keyPair.Source == source && keyPair.Key == key)
                {
                    return property;
                }
            }
            return null;
        }

        public static void ResetFieldsCache()
        {
            _cachedProperties = null;
            // The directory store's own property cache is cleared too, so both are rebuilt on
            // their next use.
            ADSPropertyStore.ResetPropertyInfoCache();
        }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        /// <param name="type">Target type.</param>
        /// <param name="specifiedTypes">The specified types.</param>
        /// <returns>List of insertable field objects of defined type or specified types if not null</returns>
        public static List<IInsertableObject> GetFields(Type type, List<Type> specifiedTypes)
        {
            // Null sources mean no source filtering, so only the listed types limit the result.
            return GetFields(type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                                    specifiedTypes, null);
        }

        public List<IInsertableObject> GetFields(List<Type> specifiedTypes, List<string> specifiedSources)
        {
            return GetFields(GetPropertyInfo(), specifiedTypes, specifiedSources);
        }

        /// <summary>
        /// A property becomes a field only if it has a source key, is not marked Browsable(false),
        /// is readable, passes the source filter, is not marked unsupported, and matches a
        /// specified type directly, through its FragmentTypeAttribute, or through a TypeConverter.
        /// </summary>
        public static List<IInsertableObject> GetFields(PropertyInfo[] properties, List<Type> specifiedTypes, List<string> specifiedSources)
        {
            var propInfos = new List<IInsertableObject>();
            for (int i = 0; i < properties.Length; i++)
            {
                RenderSourceKeyPair keyPair = RenderedImprintHelpers.ExtractKey(properties[i]);
                if (keyPair != null)
                {
                    // Only an explicit Browsable(false) hides a property; having no attribute
                    // keeps it.
                    object[] browsable = properties[i].GetCustomAttributes(typeof(System.ComponentModel.BrowsableAttribute), false);
                    if (browsable.Length > 0)
                    {
                        var attr = browsable[0] as System.ComponentModel.BrowsableAttribute;
                        if (attr != null && !attr.Browsable)
                        {
                            continue;
                        }
                    }

                    if (properties[i].CanRead == false)
                    {
                        continue;
                    }

                    // A null source list accepts every source.
                    if (specifiedSources != null && !specifiedSources.Contains(keyPair.Source))
                    {
                        continue;
                    }

                    object[] attributes = properties[i].GetCustomAttributes(typeof(SupportedProductsAttribute), false);
                    if (attributes.Length > 0)
                    {
                        var supportedAttribute = (attributes[0] as SupportedProductsAttribute);
                        if (supportedAttribute != null)
                        {
                            if (!supportedAttribute.Supported)
                            {
                                continue;
                            }
                        }
                    }

                    // A null type list makes every remaining property visible, and the two checks
                    // below are then skipped.
                    bool objectTypeVisible = (specifiedTypes == null || specifiedTypes.Contains(properties[i].PropertyType));
                    
                    //Check the inserter type
                    attributes = properties[i].GetCustomAttributes(typeof(FragmentTypeAttribute), false);
                    if (objectTypeVisible == false && attributes.Length > 0)
                    {
                        var attr = attributes[0] as FragmentTypeAttribute;
                        if (attr != null)
                        {
                            // A property whose own type is not listed can still qualify when the
                            // fragment type named on it is listed.
                            objectTypeVisible = specifiedTypes.Contains(attr.FragmentType);
                        }
                    }

                    //Check the converter type
                    var converters = properties[i].GetCustomAttributes(typeof(TypeConverterAttribute), false);
                    if (objectTypeVisible == false && converters.Length > 0)
                    {
                        foreach (TypeConverterAttribute attr in converters)
                        {
                            // Example: specifiedTypes holds only string, and an int property
                            // carries a converter that can convert to string; it becomes visible
                            // here and the loops stop.
                            var converter = Activator.CreateInstance(Type.GetType(attr.ConverterTypeName)) as TypeConverter;
                            foreach (Type t in specifiedTypes)
                            {
                                if (converter != null && converter.CanConvertTo(t))
                                {
                                    objectTypeVisible = true;
                                    break;
                                }
                            }
                            if (objectTypeVisible)
                            {
                                break;
                            }
                        }
                    }
                    if (objectTypeVisible && keyPair != null)
                    {
                        // The field carries only source and key, so duplicate properties in the
                        // input give duplicate fields.
                        propInfos.Add(new TemplateField(keyPair.Source, keyPair.Key));
                    }
                }
            }
            return propInfos;
        }
    }

    /// <summary>
    /// Attached to store types; Source becomes the key for the store type and for its created
    /// instances.
    /// </summary>
    class PropertyStoreSourceAttribute : Attribute
    {
        public PropertyStoreSourceAttribute(string source)
        {
            Source = source;
        }

        public string Source
        {
            get;
            set;
        }
    }
}
