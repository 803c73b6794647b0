using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Expresses the difference between two policies
    /// </summary>
    public class ConfigurationDelta
    {
        /// <summary>
        /// Enumeration of possible change indications: the first four indicating that an item wasn't in
        /// the original document; the other two referring to either changes to a DateTime (Changed)
        /// or changes to a list of items (Reordered)
        /// </summary>
        public enum ChangeTypes
        {
            /// <summary>
            /// This is a brand new property
            /// </summary>
            AddedItem,

            /// <summary>
            /// This item was added to a list
            /// </summary>
            AddedListItem,

            /// <summary>
            /// This item was removed
            /// </summary>
            RemovedItem,

            /// <summary>
            /// This item was removed from a list
            /// </summary>
            RemovedListItem,

            /// <summary>
            /// The item was changed
            /// </summary>
            ChangedItem,

            /// <summary>
            /// The list has changed order
            /// </summary>
            ReorderedList
        }

        /// <summary>
        /// Constructs an instance of the ConfigurationDelta class
        /// </summary>
        /// <param name="changeType">One of the ChangeTypes enumeration</param>
        /// <param name="path">A list of strings representing the path to the object in the configuration</param>
        /// <param name="type">The type of the object</param>
        /// <param name="oldValue">If not ChangeTypes.AddedItem, this is the value that was replaced</param>
        /// <param name="newValue">The new value</param>
        public ConfigurationDelta(ChangeTypes changeType, List<string> path, string type, string oldValue, string newValue)
        {
            this.ChangeType = changeType;
            this.PathList = path;
            this.Type = type;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Path to the object as a string
        /// </summary>
        public string Path
        {
            get
            {
                // PathList is held innermost-first, so it is walked from the end. Each segment is
                // prefixed with newline+tab, giving a leading line break.
                var sb = new StringBuilder();
                // build the path string backwards as that is how it was delivered to us
                for (var i = this.PathList.Count - 1; i >= 0; i--)
                {
                    sb.Append("\n\t");
                    sb.Append(this.PathList[i]);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// The type of change that was found
        /// </summary>
        public ChangeTypes ChangeType { get; private set; }
        /// <summary>
        /// The new value of the object 
        /// </summary>
        public string NewValue { get; private set; }
        /// <summary>
        /// The old value of the object
        /// </summary>
        public string OldValue { get; private set; }
        /// <summary>
        /// The path to the object
        /// </summary>
        public List<string> PathList { get; private set; }

        /// <summary>
        /// The type of the object
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// Returns a string of the delta.
        /// </summary>
        public override string ToString()
        {
            switch (this.ChangeType)
            {
                case ChangeTypes.ChangedItem:
                case ChangeTypes.ReorderedList:
                    // The anonymous type's ToString renders "{ Name = value, ... }". Only the
                    // values meaningful for each change type are included.
                    return new { this.ChangeType, this.Path, this.Type, this.OldValue, this.NewValue }.ToString();

                case ChangeTypes.AddedItem:
                case ChangeTypes.AddedListItem:
                    return new { this.ChangeType, this.Path, this.Type, this.NewValue }.ToString();


                case ChangeTypes.RemovedItem:
                case ChangeTypes.RemovedListItem:
                    return new { this.ChangeType, this.Path, this.Type, this.OldValue }.ToString();

                default:
                    // Reached only for a ChangeTypes value outside the declared members.
                    throw new ApplicationException("unknown change type: " + ChangeType);
            }
        }

    }

    /// <summary>
    /// Used to produce a user-friendly summary of policy changes to present after policy change event firing.
    /// </summary>
    public class ConfigurationDeltaSummary
    {
        /// <summary>
        /// Type of change that has been made to the policy.
        /// </summary>
        public readonly ConfigurationDelta.ChangeTypes ChangeType;

        /// <summary>
        /// New value of the policy setting that has been changed.
        /// </summary>
        public readonly string NewValue;

        /// <summary>
        /// Object name of the policy configuration that was changed.
        /// 
        /// e.g. Rule
        /// </summary>
        public readonly string ObjectName;

        /// <summary>
        /// Name of the property that was changed within the object name.
        /// 
        /// e.g. Features
        /// </summary>
        public readonly string PropertyName;

        /// <summary>
        /// Initialises an instance of the ConfigurationDeltaSummary class.
        /// </summary>
        /// <param name="changeType">Type of change made to the policy</param>
        /// <param name="objectName">Name of the object that has been changed in the policy</param>
        /// <param name="propertyName">Property within the object name that has been changed</param>
        /// <param name="newValue">New value of the property which has been changed</param>
        public ConfigurationDeltaSummary(ConfigurationDelta.ChangeTypes changeType, string objectName, string propertyName = null, string newValue = null)
        {
            this.ChangeType = changeType;
            this.ObjectName = objectName;
            this.PropertyName = propertyName;
            // Values for properties listed in ShowValue are dropped here, so ToString prints no
            // value for them.
            this.NewValue = ShowValue(ChangeType, ObjectName, PropertyName) ? newValue : null;
        }

        /// <summary>
        /// Summarises an individual policy change into a user-friendly representation
        /// </summary>
        /// <param name="c">Details of the policy configuration change</param>
        /// <returns>User-friendly summary of the configuration change</returns>
        public static ConfigurationDeltaSummary SummariseDifference(ConfigurationDelta c)
        {
            // List add/remove summaries carry only the object name. RemovedItem adds the property
            // but never a value, since the new value does not exist.
            switch (c.ChangeType)
            {
                case ConfigurationDelta.ChangeTypes.AddedListItem:
                case ConfigurationDelta.ChangeTypes.RemovedListItem:
                    return new ConfigurationDeltaSummary(c.ChangeType, MakeNiceObjectName(c.PathList));

                case ConfigurationDelta.ChangeTypes.RemovedItem:
                    return new ConfigurationDeltaSummary(c.ChangeType, MakeNiceObjectName(c.PathList), MakeNicePropertyName(c.PathList));

                default:
                    return new ConfigurationDeltaSummary(c.ChangeType, MakeNiceObjectName(c.PathList), MakeNicePropertyName(c.PathList), c.NewValue);
            }                
        }

        /// <summary>
        /// Summarises a collection of policy changes into a user-friendly representation
        /// </summary>
        /// <param name="changes">Collection of policy configuration changes</param>
        /// <returns>User-friendly summary of the configuration change</returns>
        public static IEnumerable<string> SummariseDifferences(IEnumerable<ConfigurationDelta> changes)
        {
            // ShowDifference currently accepts every summary. The query is lazy, so the changes
            // are enumerated only when the result is.
            return (from c in changes
                select SummariseDifference(c)
                into difference
                where ShowDifference(difference)
                select difference.ToString());
        }

        /// <summary>
        /// Represents the summarised policy change into a user-friendly string
        /// </summary>
        /// <returns>User-friendly string representation of the summarised policy change</returns>
        public override string ToString()
        {
            switch (ChangeType)
            {
                case ConfigurationDelta.ChangeTypes.AddedListItem:
                    return string.Format("Added {0}", ObjectName);
                case ConfigurationDelta.ChangeTypes.AddedItem:
                    return string.Format("Added {0} {1} {2}", ObjectName, PropertyName, FormatValue(NewValue));
                case ConfigurationDelta.ChangeTypes.RemovedListItem:
                    return string.Format("Deleted {0}", ObjectName);
                case ConfigurationDelta.ChangeTypes.RemovedItem:
                    return string.Format("Deleted {0} {1}", ObjectName, PropertyName);
                case ConfigurationDelta.ChangeTypes.ChangedItem:
                    return string.Format("Changed {0} {1} {2}", ObjectName, PropertyName, FormatValue(NewValue, true));
                case ConfigurationDelta.ChangeTypes.ReorderedList:
                    return string.Format("Re-ordered list {0} {1} {2}", ObjectName, PropertyName, FormatValue(NewValue, true));
                default:
                    return "Unknown change type:" + ChangeType;
            }
        }

        private static string FormatValue(string value, bool isChange = false)
        {
            var appendix = string.Empty;
            var formattedValue = value;

            // A multi-line value starts on its own line, and each following line is indented by a
            // tab.
            if (!string.IsNullOrEmpty(value) && value.Contains(Environment.NewLine))
            {
                var appender = Environment.NewLine + "\t";
                appendix = appender;
                formattedValue = value.Replace(Environment.NewLine, appender);
            }

            // Null or empty values render as nothing. With isChange the text reads "to 'x'".
            return (!string.IsNullOrEmpty(value)) 
                ? ((isChange) ? "to " : string.Empty) + "'" + appendix + formattedValue + "'"
                : string.Empty;
        }

        private static string GetEndWordOf(string selectedPath)
        {
            // Split always returns at least one element, so the result is the text after the last
            // '.', e.g. "A.B.Rule" gives "Rule".
            var paths = selectedPath.Split('.');
            if (paths.Length == 0)
            {
                return "setting";
            }
            int endWordIndex = paths.Length - 1;
            return paths[endWordIndex];
        }

        /// <summary>
        /// Picks the segment at pathOffset, clamped to the last index. Offset 1 on a one-element
        /// list uses element 0.
        /// </summary>
        private static string GetEndWordOfEndPath(IList<string> paths, int pathOffset)
        {
            if (paths.Count == 0)
            {
                return "setting";
            }

            int trimmedIndex = pathOffset;
            int endIndex = paths.Count - 1;
            if (trimmedIndex > endIndex)
            {
                trimmedIndex = endIndex;
            }
            return GetEndWordOf(paths[trimmedIndex]);
        }

        private static string MakeNiceObjectName(List<string> paths)
        {
            // The first segment ending in ')' names the object, e.g. "x.Rule(3)" gives "Rule(3)".
            // Otherwise the second segment is used.
            foreach (var path in paths.Where(t => t.EndsWith(")")))
            {
                return GetEndWordOf(path);
            }

            return GetEndWordOfEndPath(paths, 1);
        }

        private static string MakeNicePropertyName(List<string> paths)
        {
            return GetEndWordOfEndPath(paths, 0);
        }

        private static bool ShowDifference(ConfigurationDeltaSummary summaryDelta)
        {
            return true;
        }

        /// <summary>
        /// Object/property pairs whose values are never shown, such as passwords and nested
        /// structures. Matching is by object-name prefix and exact property name.
        /// </summary>
        private static bool ShowValue(ConfigurationDelta.ChangeTypes ChangeType, string ObjectName, string PropertyName)
        {
            var exceptions = new[]
                {
                    new { O = "ArchiveStore", P = new [] { "Locations", "ArchiveStorage", "GeneralInfo", "AssigneeList", "Permissions", "PermitList" }},
                    new { O = "ArchiveLocation", P = new [] { "Password" }},
                    new { O = "ArchiveAssignee", P = new [] { "AssigneeData" }},
                    new { O = "ArchivePermit", P = new [] { "PermitData" }},
                    new { O = "JournalMailbox", P = new [] { "JournalMailboxage", "Password", "GeneralInfo" }},
                    new { O = "Condition", P = new [] { "List", "SubConditions" }},
                    new { O = "Policy", P = new [] { "Configuration", "Features", "Conditions", "NextPolicy", "NotMatchedException", "Exceptions", "NotMatched", "Matched", "DatePattern", "Advanced" }}
                };

            // Throws if ObjectName is null. SummariseDifference always supplies a non-null name.
            return !exceptions.Any(exclusion => ObjectName.StartsWith(exclusion.O) && exclusion.P.Contains(PropertyName));
        }
    }
}
