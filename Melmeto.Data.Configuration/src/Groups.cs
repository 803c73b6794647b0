/*
 * Builds a dictionary of groups, keyed by each group's Name, from an untyped sequence of raw
 * dictionaries, and turns it back into a list of serialised groups.
 */
namespace Melmeto.Data.Configuration
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Melmeto.Data.Configuration.ReSharper;

    public class Groups : Dictionary<string, Group>
    {
        [PublicAPI]
        public static Groups Deserialise(IEnumerable rawGroups)
        {
            var groups = new Groups();
            // An object array is reused as it is; any other sequence is copied into an array once.
            var enumerable = rawGroups as object[] ?? rawGroups.Cast<object>().ToArray();
            foreach (
                var group in
                    enumerable.Cast<object>().Select(
                        rawGroup => Group.Deserialise((IDictionary<string, object>)rawGroup)))
            {
                // Add throws ArgumentException when two raw groups share a Name.
                groups.Add(group.Name, group);
            }
            return groups;
        }

        [PublicAPI]
        public static IEnumerable Serialise(Groups groups)
        {
            var sGroups = new ArrayList();
            if (groups == null)
            {
                return sGroups;
            }
            foreach (var group in groups)
            {
                sGroups.Add(Group.Serialise(group.Value));
            }
            return sGroups;
        }
    }
}
