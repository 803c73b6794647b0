/*
 * Builds, once per process, a list and a name-keyed dictionary of query properties for every
 * attribute of the directory schema's "user" class that is replicated to the global catalog. Both
 * collections are filled inside one lock and published together, so both getters return the same
 * set. The dictionary getter calls the list getter when the dictionary is still empty.
 * LoadBackground lets startup fill the cache on a worker thread so that later calls find it ready.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using Melmeto.Common;

namespace Melmeto.DirectoryServices.UI
{
    public static class AttributeQueryPropertyCache
    {
        /// <summary>
        /// Null until the first successful load; a non-null value is what marks the cache as
        /// loaded.
        /// </summary>
        private static List<AttributeQueryProperty> _attributeQueryProperties;
        private static Dictionary<string, AttributeQueryProperty> _attributeQueryPropertiesDictionary;
        private static readonly object LockObject = new object();

        /// <summary>
        /// Call this while your app starts up to load the cache on a background thread.
        /// </summary>
        public static void LoadBackground()
        {
            // The check runs outside the lock, so a load already in progress can still start a
            // worker, which then waits on the lock and returns the cached list.
            if (_attributeQueryProperties != null) return;

            var worker = new BackgroundWorker();
            worker.DoWork += BackgroundWorkDoWork;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread; the returned list is discarded because the call only serves
        /// to fill the static fields.
        /// </summary>
        private static void BackgroundWorkDoWork(object sender, DoWorkEventArgs e)
        {
            GetAttributeQueryProperties();
        }

        public static Dictionary<string, AttributeQueryProperty> GetAttributeQueryPropertiesDictonary()
        {
            lock (LockObject)
            {
                if (_attributeQueryPropertiesDictionary != null)
                    return _attributeQueryPropertiesDictionary;
            }

            // Loads under the lock; the dictionary is assigned together with the list, so it is
            // set after this returns unless loading threw.
            GetAttributeQueryProperties();

            return _attributeQueryPropertiesDictionary;
        }

        ///<summary>
        /// Returns a cached list of AttributeQueryProperty for each property.
        ///</summary>
        public static IEnumerable<AttributeQueryProperty> GetAttributeQueryProperties()
        {
            lock (LockObject)
            {
                if (_attributeQueryProperties != null)
                    return _attributeQueryProperties;

                // Both the schema and the class object are disposed when the block ends, including
                // when an exception leaves it.
                using (var schema = ActiveDirectorySchema.GetCurrentSchema())
                using (var @class = schema.FindClass("user"))
                {
                    try
                    {
                        ReadOnlyActiveDirectorySchemaPropertyCollection schemaProperties = @class.GetAllProperties();

                        var attributeQueryProperties = new List<AttributeQueryProperty>(schemaProperties.Count);
                        var attributeQueryPropertiesDictionary = new Dictionary<string, AttributeQueryProperty>(schemaProperties.Count);

                        foreach (ActiveDirectorySchemaProperty schemaProperty in schemaProperties)
                        {
                            // Each schema property is disposed as soon as it has been examined;
                            // only the AttributeQueryProperty built from it is kept.
                            using (schemaProperty)
                            {
                                if (schemaProperty.IsInGlobalCatalog)
                                {
                                    var queryProperty = new AttributeQueryProperty(schemaProperty);
                                    attributeQueryProperties.Add(queryProperty);
                                    // Dictionary.Add throws ArgumentException on a duplicate
                                    // PropertyName, which aborts the load and leaves both caches
                                    // null.
                                    attributeQueryPropertiesDictionary.Add(queryProperty.PropertyName, queryProperty);
                                }
                            }
                        }

                        // Both fields are assigned only after the loop completes, so a failure
                        // partway through leaves the cache unloaded and the next call retries.
                        _attributeQueryPropertiesDictionary = attributeQueryPropertiesDictionary;
                        _attributeQueryProperties = attributeQueryProperties;
                    }
                    catch (InvalidCastException)
                    {
                        // Converts an InvalidCastException raised while reading the schema into a
                        // user-facing exception; nothing is cached, so a later call tries again.
                        throw new MelmetoUserException("System Update Required",
                            "This product has encountered a known Bug reported against .NET and reported fixed by Microsoft." +
                            " Please ensure your operating system installation is fully updated");
                    }
                }

                return _attributeQueryProperties;
            }
        }
    }
}
