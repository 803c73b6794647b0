/*
 * Holds a whole loaded configuration and converts it to and from the top-level dictionary of a
 * JSON document. Deserialise reads the password flag first and then walks every key, handing
 * nested values to Source, SourceList, Groups, Destination and FieldMappings. It finishes with
 * DeserialiseComplete, which fills defaults and lets the sources finish. Serialise writes the same
 * keys back. Validate gathers every problem it finds into a caller-supplied list rather than
 * stopping at the first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Melmeto.Data.Configuration
{
    public class Configuration
    {
        private const string ConditionFieldKey = "conditionfieldmapping";
        private const string DestinationKey = "destination";
        private const string SourcesKey = "sources";
        private const string SourceKey = "source";
        private const string TemplateFieldKey = "templatefieldmapping";
        private const string VersionKey = "version";
        private const string IntervalKey = "interval";
        private const string PrimaryKey = "primary";
        private const string GroupsKey = "groups";
        private const string EncryptPasswordsKey = "protectpasswords";

        [ReSharper.PublicAPI]
        public FieldMapping[] ConditionFieldMapping { get; set; }

        [ReSharper.PublicAPI]
        public Destination Destination { get; set; }

        [ReSharper.PublicAPI]
        public Source[] Sources { get; set; }

        [ReSharper.PublicAPI]
        public FieldMapping[] TemplateFieldMapping { get; set; }

        [ReSharper.PublicAPI]
        public decimal Version { get; set; }

        /// <summary>
		/// Time interval to wait between checking for new data.
		/// </summary>
		[ReSharper.PublicAPI]
		public int Interval { get; set; }

        /// <summary>
		/// Specifies the primary datasource
		/// </summary>
		[ReSharper.PublicAPI]
		public string Primary { get; set; }

        /// <summary>
		/// Specify when encrypting passwords in configuration file.
		/// </summary>
		[ReSharper.PublicAPI]
		public bool ProtectPasswords { get; set; }

        /// <summary>
        /// The raw configuration as determined by the <see cref="ConfigurationReader"/> process
        /// </summary>
        [ReSharper.PublicAPI]
        public string Raw { get; set; }

        /// <summary>
        /// Specifies the groups when configured
        /// </summary>
        [ReSharper.PublicAPI]
        public Groups Groups { get; set; }

        /// <summary>
        /// Unknown keys are ignored, and missing ones leave their property at its default. Validate
        /// later reports Version, Interval and Sources when they stay zero or empty.
        /// </summary>
        [ReSharper.PublicAPI]
        public static Configuration Deserialise(IDictionary<string, object> dictionary)
        {
            var config = new Configuration();
            // Keys are processed in dictionary order, and that order matters. "protectpasswords"
            // is read first, so the sources see it wherever it appears in the file.
            if (dictionary.ContainsKey(EncryptPasswordsKey))
            {
                config.ProtectPasswords = (bool)dictionary[EncryptPasswordsKey];
            }

            foreach (string key in dictionary.Keys)
            {
                switch (key)
                {
                    case VersionKey:
                        // Convert accepts a JSON number or a numeric string, so both 1.2 and "1.2"
                        // give 1.2m.
                        config.Version = Convert.ToDecimal(dictionary[VersionKey]);
                        break;
                    case IntervalKey:
                        // A fractional value is rounded, so 30.6 becomes 31.
                        config.Interval = Convert.ToInt32(dictionary[IntervalKey]);
                        break; 
                    case PrimaryKey:
                        config.Primary = (string)dictionary[PrimaryKey];
                        break;
					case EncryptPasswordsKey:
						config.ProtectPasswords = (bool)dictionary[EncryptPasswordsKey];
						break;
                    // "source" and "sources" both set Sources, and whichever key comes later in
                    // the dictionary replaces the other. A single "source" object becomes a
                    // one-element array. Both paths pass ProtectPasswords as it stands at this
                    // point.
                    case SourceKey:
						config.Sources = new[] { Source.Deserialise((IDictionary<string, object>)dictionary[SourceKey], config.ProtectPasswords) };
                        break;
                    case SourcesKey:
						config.Sources = SourceList.Deserialise((IEnumerable)dictionary[SourcesKey], config.ProtectPasswords);
                        break;
                    case GroupsKey:
                        config.Groups = Groups.Deserialise((IEnumerable)dictionary[GroupsKey]);
                        break;
                    case DestinationKey:
                        config.Destination = Destination.Deserialise((IDictionary<string, object>)dictionary[DestinationKey]);
                        break;
                    case ConditionFieldKey:
                        config.ConditionFieldMapping = FieldMappings.Deserialise((IEnumerable)dictionary[ConditionFieldKey]);
                        break;
                    case TemplateFieldKey:
                        config.TemplateFieldMapping = FieldMappings.Deserialise((IEnumerable)dictionary[TemplateFieldKey]);
                        break;
                }
            }

            // Runs after the loop so that it sees the final Destination and Sources.
            DeserialiseComplete(config);
            return config;
        }

        [ReSharper.PublicAPI]
        public static void Serialise(Configuration configuration, IDictionary<string, object> dictionary)
        {
            // Add throws on a key that is already present, so the dictionary passed in must not
            // already hold any of these keys.
            dictionary.Add(VersionKey, configuration.Version);
            dictionary.Add(IntervalKey, configuration.Interval);
            dictionary.Add(PrimaryKey, configuration.Primary);
            dictionary.Add(EncryptPasswordsKey, configuration.ProtectPasswords);

			// Sources are always written under "sources", so a file that used a single "source" is
			// written back as a one-element list.
			dictionary.Add(SourcesKey, SourceList.Serialise(configuration.Sources, configuration.ProtectPasswords));
            dictionary.Add(GroupsKey, Groups.Serialise(configuration.Groups));
            dictionary.Add(DestinationKey, Destination.Serialise(configuration.Destination));
            dictionary.Add(ConditionFieldKey, FieldMappings.Serialise(configuration.ConditionFieldMapping));
            dictionary.Add(TemplateFieldKey, FieldMappings.Serialise(configuration.TemplateFieldMapping));
        }

        [ReSharper.PublicAPI]
        public static bool Validate(Configuration config, List<string> errors)
        {
            // A null configuration, as from a JSON literal null, yields one error and stops here,
            // since every later check reads its properties.
            if (config == null)
            {
                errors.Add("Invalid Configuration");
                return false;
            }

            // Zero means the key was missing or explicitly zero. These checks don't return early,
            // so one call can report several problems.
            if (config.Version == 0)
            {
                errors.Add("Invalid version number in Configuration");
            }

            if (config.Interval == 0)
            {
                errors.Add("Invalid Interval in Configuration");
            }

            // Nested validators run only on non-null values and add their own messages to the same
            // list. Their return values aren't needed, because the final count covers them.
            if (config.Sources == null || config.Sources.Length == 0)
            {
                errors.Add("Invalid Source in Configuration");
            }
            else
            {
                SourceList.Validate(config.Sources, errors);
            }

            if (config.Destination == null)
            {
                errors.Add("Invalid Destination in Configuration");
            }
            else
            {
                Destination.Validate(config.Destination, errors);
            }

            // Counts every entry in the list, including any the caller added before the call, so
            // passing a non-empty list always gives false.
            return errors.Count == 0;
        }

        [ReSharper.PublicAPI]
        public static void DeserialiseComplete(Configuration config)
        {
            // After this call Destination is never null, so later code can read its members
            // without a null check.
            if (config.Destination == null)
            {
                config.Destination = new Destination();
            }

            SourceList.DeserialiseComplete(config);
        }
    }
}
