/*
 * Holds one data source's settings and converts them to and from the loosely typed dictionaries of
 * a parsed configuration document. Deserialise walks the dictionary's keys, casts each known entry
 * to its property type and recurses into join entries. Serialise writes the same keys back, with
 * SourceList turning the joined sources into a list. A protectPasswords flag makes both directions
 * pass the connection string through ProtectedString. Validate appends messages to a caller-owned
 * error list and recurses into joined sources, while UpdateQueries is left unset here and is
 * filled later by SourceList.SetUpdateQuery.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Configuration
{
    public class Source
    {
        [PublicAPI]
        public Source()
        {
            // Defaults to true so a document without an autogenerategroups key still enables group
            // generation; Deserialise only overwrites it when the key is present.
            AutoGenerateGroups = true;
        }

        [PublicAPI]
        public string AdditionalOptions { get; set; }

        [PublicAPI]
        public bool AutoGenerateGroups { get; set; }

        [PublicAPI]
        public string[] Columns { get; set; }

        [PublicAPI]
        public string Condition { get; set; }

        [PublicAPI]
        public string ConnectionString { get; set; }

        [PublicAPI]
        public Exclusions Exclusions { get; set; }

        [PublicAPI]
        public Inclusions Inclusions { get; set; }

        /// <summary>
        /// Sources nested under the join key; each is a full Source that is itself deserialised,
        /// serialised and validated recursively.
        /// </summary>
        [PublicAPI]
        public Source[] Join { get; set; }

        /// <summary>
        /// Validate treats zero as invalid, so a usable source needs a nonzero limit.
        /// </summary>
        [PublicAPI]
        public int Limit { get; set; }

        [PublicAPI]
        public string Name { get; set; }

        [PublicAPI]
        public string Provider { get; set; }

        [PublicAPI]
        public List<Source> Sources
        {
            get
            {
                // A fresh list is built on every read, with this source first and joined sources
                // after it, so adding to it changes neither Join nor later results.
                var sources = new List<Source> {this};
                // When Join was never set, the list holds just this source.
                if (Join != null)
                    sources.AddRange(Join);
                return sources;
            }
        }

        [PublicAPI]
        public string Table { get; set; }

        [PublicAPI]
        public UpdateQuery UpdateQueries { get; set; }

        [PublicAPI]
        public static Source Deserialise(IDictionary<string, object> dictionary, bool protectPasswords)
        {
            var source = new Source();

            // Keys not matched below are ignored, and matching is exact and case-sensitive because
            // a string switch compares with ordinary string equality.
            foreach (string key in dictionary.Keys)
            {
                switch (key)
                {
                    case NameKey:
                        source.Name = (string) dictionary[NameKey];
                        break;
                    case ProviderKey:
                        source.Provider = (string) dictionary[ProviderKey];
                        break;
                    case ColumnsKey:
                        // The entry must be an ArrayList whose elements are all strings;
                        // ToArray(typeof(string)) throws if any element cannot be stored as a
                        // string.
                        source.Columns = (string[]) ((ArrayList)dictionary[ColumnsKey]).ToArray(typeof (string));
                        break;
                    case ConnectionStringKey:
                        // The connection string may be written either as one string or as a map of
                        // settings.
                        object value = dictionary[ConnectionStringKey];

                        var text = value as string;
                        var dict = value as Dictionary<string, object>;

                        // A plain string is unprotected when protectPasswords is set, mirroring
                        // Serialise. A map is flattened in its enumeration order into key=value
                        // pairs, each ending in a semicolon, e.g. {Server: db1, Database: sales}
                        // gives "Server=db1;Database=sales;". An empty map makes Aggregate throw
                        // InvalidOperationException, and a value of any other type, including
                        // another IDictionary implementation, leaves ConnectionString null.
                        if (text != null)
                            source.ConnectionString = protectPasswords ? ProtectedString.UnprotectString(text) : text;
                        else if (dict != null)
                            source.ConnectionString = dict
                                .Select(kvp => string.Format("{0}={1};", kvp.Key, kvp.Value))
                                .Aggregate((a, b) => a + b);
                        break;
                    case ConditionKey:
                        source.Condition = (string)dictionary[ConditionKey];
                        break;
                    case TableKey:
                        source.Table = (string)dictionary[TableKey];
                        break;
                    case LimitKey:
                        // Unboxing requires the stored value to be exactly an int; a boxed long or
                        // double throws InvalidCastException.
                        source.Limit = (int) dictionary[LimitKey];
                        break;
                    case AutoGenerateGroupsKey:
                        source.AutoGenerateGroups = (bool) dictionary[AutoGenerateGroupsKey];
                        break;
                    case AdditionalOptionsKeys:
                        source.AdditionalOptions = (string) dictionary[AdditionalOptionsKeys];
                        break;
                    case JoinKey:
                        // Each element of the join list must be a Dictionary<string, object>, and
                        // each becomes a nested Source through this same method, so joins may nest
                        // to any depth.
                        source.Join =
                            ((IEnumerable)dictionary[JoinKey]).Cast<object>()
                                .Select(
                                    sourceKeyPair =>
                                    Deserialise((Dictionary<string, object>)sourceKeyPair, protectPasswords))
                                .ToArray();
                        break;
                    case InclusionsKey:
                        source.Inclusions = Melmeto.Data.Configuration.Inclusions.Deserialise((IEnumerable)dictionary[InclusionsKey]);
                        break;
                    case ExclusionsKey:
                        source.Exclusions = Melmeto.Data.Configuration.Exclusions.Deserialise((IEnumerable)dictionary[ExclusionsKey]);
                        break;
                }
            }

            return source;
        }

        [PublicAPI]
        public static void DeserialiseComplete(Configuration config)
        {
        }

        [PublicAPI]
        public static Dictionary<string, object> Serialise(Source source, bool protectPasswords)
        {
            // Scalar entries are written whether or not their values are null, so every one of
            // these keys is always present in the output.
            var dictionary = new Dictionary<string, object>
                {
                    {NameKey, source.Name},
                    {ProviderKey, source.Provider},
                    {
                        ConnectionStringKey,
                        protectPasswords
                            ? ProtectedString.ProtectString(source.ConnectionString)
                            : source.ConnectionString
                    },
                    {ConditionKey, source.Condition},
                    {TableKey, source.Table},
                    {LimitKey, source.Limit},
                    {AdditionalOptionsKeys, source.AdditionalOptions},
                    {AutoGenerateGroupsKey, source.AutoGenerateGroups}
                };

            // Columns is omitted when null or empty, so Deserialise leaves the property null in
            // both cases.
            if(source.Columns != null && source.Columns.Length > 0)
            {
                dictionary.Add(ColumnsKey, new ArrayList(source.Columns));
            }

            // SourceList.Serialise returns an empty list for a null Join, so the join key is
            // always present.
            dictionary.Add(JoinKey, SourceList.Serialise(source.Join, protectPasswords));
            dictionary.Add(InclusionsKey, Melmeto.Data.Configuration.Inclusions.Serialise(source.Inclusions));
            dictionary.Add(ExclusionsKey, Melmeto.Data.Configuration.Exclusions.Serialise(source.Exclusions));

            return dictionary;
        }

        [PublicAPI]
        public static bool Validate(Source source, List<string> errors)
        {
            // Comparing against the count on entry lets callers share one error list across many
            // sources; the result reports only errors added by this source and its joins.
            int startCount = errors.Count;

            if (string.IsNullOrEmpty(source.Name))
            {
                errors.Add("Invalid Name in Configuration.Source");
            }

            if (string.IsNullOrEmpty(source.Provider))
            {
                errors.Add("Invalid Provider in Configuration.Source");
            }

            if (string.IsNullOrEmpty(source.ConnectionString))
            {
                errors.Add("Invalid ConnectionString in Configuration.Source");
            }

            // A condition is required for every source, joined ones included.
            if (string.IsNullOrEmpty(source.Condition))
            {
                errors.Add("Invalid Condition in Configuration.Source");
            }

            if (source.Limit == 0)
            {
                errors.Add("Invalid Limit in Configuration.Source");
            }

            if (source.Join == null)
            {
                return errors.Count == startCount;
            }

            // The children's return values are ignored because their errors are already counted
            // through the shared list.
            foreach (Source child in source.Join)
            {
                Validate(child, errors);
            }

            return errors.Count == startCount;
        }

        // ReSharper disable InconsistentNaming
        private const string AdditionalOptionsKeys = "options";

        private const string AutoGenerateGroupsKey = "autogenerategroups";
        
        private const string ColumnsKey = "columns";

        /// <summary>
        /// Condition is stored under "where" and AdditionalOptions under "options", so document
        /// keys do not always match property names.
        /// </summary>
        private const string ConditionKey = "where";

        /// <summary>
        /// Note the mixed case; key matching is exact, so a lower-case connectionstring key would
        /// be ignored by Deserialise.
        /// </summary>
        private const string ConnectionStringKey = "connectionString";

        private const string ExclusionsKey = "exclude";

        private const string InclusionsKey = "include";

        private const string JoinKey = "join";

        private const string LimitKey = "limit";

        private const string NameKey = "name";

        private const string ProviderKey = "provider";

        private const string TableKey = "table";

        private const string Tag = "ads.config.source: ";
        // ReSharper restore InconsistentNaming
    }
}
