/*
 * Group converts to and from a string-keyed dictionary holding a name, its conditions and a
 * conjunction, and checks those fields. Deserialise walks the keys present and fills matching
 * properties; Serialise always writes all three keys. Validate appends messages to a caller-owned
 * list and reports success by whether that list grew, so several objects can be checked into one
 * list.
 */
namespace Melmeto.Data.Configuration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Melmeto.Data.Configuration.ReSharper;

    /// <summary>
    /// A named set of conditions joined by a conjunction. Groups uses Name as its key.
    /// </summary>
    public class Group
    {
        /// <summary>
        /// These keys are shared by Deserialise and Serialise, so changing one changes the stored
        /// format in both directions.
        /// </summary>
        private const string ConditionsKey = "conditions";

        private const string ConjunctionKey = "conjunction";

        private const string NameKey = "name";

        [PublicAPI]
        public Conditions Conditions { get; set; }

        [PublicAPI]
        public ConjunctionEnum Conjunction { get; set; }

        [PublicAPI]
        public string Name { get; set; }

        [PublicAPI]
        public static Group Deserialise(IDictionary<string, object> dictionary)
        {
            var group = new Group();
            // Key matching is case-sensitive and unknown keys are skipped, so a misspelt key
            // leaves its property at its default.
            foreach (var key in dictionary.Keys)
            {
                switch (key)
                {
                    case NameKey:
                        // A non-string value throws InvalidCastException; a null value leaves Name
                        // null, which Validate later rejects.
                        group.Name = (string)dictionary[NameKey];
                        break;
                    case ConditionsKey:
                        // The stored value must be an IEnumerable, or the cast throws
                        // InvalidCastException.
                        group.Conditions = Conditions.Deserialise((IEnumerable)dictionary[ConditionsKey]);
                        break;
                    case ConjunctionKey:
                        // Parsing ignores case, so any letter case of a member name is accepted.
                        // An unknown name throws ArgumentException. If the key is absent,
                        // Conjunction keeps the enum's default value.
                        group.Conjunction =
                            (ConjunctionEnum)Enum.Parse(typeof(ConjunctionEnum), (string)dictionary[ConjunctionKey], true);
                        break;
                }
            }

            return group;
        }

        [PublicAPI]
        public static void DeserialiseComplete(Configuration config)
        {
        }

        [PublicAPI]
        public static Dictionary<string, object> Serialise(Group group)
        {
            // Every key is written even when Name or Conditions is null.
            var sDictionary = new Dictionary<string, object>
                              {
                                  { NameKey, group.Name },
                                  { ConditionsKey, Conditions.Serialise(group.Conditions) },
                                  { ConjunctionKey, group.Conjunction }
                              };
            return sDictionary;
        }

        [PublicAPI]
        public static bool Validate(Group group, List<string> errors)
        {
            // Comparing counts ignores messages already in the list from earlier calls.
            var initialErrorCount = errors.Count;
            if (string.IsNullOrEmpty(group.Name))
            {
                errors.Add("Invalid Name in Configuration.Group");
            }
            if (group.Conditions == null || group.Conditions.Count == 0)
            {
                errors.Add("Invalid Conditions in Configuration.Group");
            }
            else if (group.Conditions.Count > 1 && group.Conjunction == ConjunctionEnum.None)
            {
                // A single condition needs no conjunction: Count 1 with None passes, while Count 2
                // with None adds this message.
                errors.Add("Invalid Conjunction in Configuration.Group");
            }
            return errors.Count == initialErrorCount;
        }
    }
}
