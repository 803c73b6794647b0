/*
 * Collects every attribute an object class may carry by walking the class and its superiors
 * breadth-first through the server schema. The schema comes over one connection from
 * LdapDirectory.Connect, which is closed in finally even when the fetch fails. The result is
 * sorted case-insensitively, with a name shared by several classes listed once.
 */
using System;
using System.Collections.Generic;
using Novell.Directory.Ldap;

namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// The directory server's schema read over LDAP, for where the Active Directory schema classes
    /// (System.DirectoryServices.ActiveDirectory) are not available (Mono).
    /// </summary>
    public static class DirectorySchema
    {
        /// <summary>
        /// The attributes an object of the class may carry (its own and its superior classes'), sorted.
        /// </summary>
        public static IList<string> GetClassAttributes(string className)
        {
            // Sorts the result and merges duplicates across classes, so a name required by one
            // class and optional in a superior appears once.
            SortedSet<string> names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            LdapConnection connection = LdapDirectory.Connect();
            try
            {
                LdapSchema schema = connection.FetchSchema(connection.GetSchemaDN());
                Queue<string> classes = new Queue<string>();
                classes.Enqueue(className);
                HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                while (classes.Count > 0)
                {
                    string name = classes.Dequeue();
                    // seen stops a class reached twice through shared or cyclic superiors from
                    // being read again and looping; a name whose schema lookup returns null is
                    // skipped.
                    LdapObjectClassSchema objectClass = seen.Add(name) ? schema.getObjectClassSchema(name) : null;
                    if (objectClass == null)
                    {
                        continue;
                    }
                    foreach (string[] attributes in new[] { objectClass.RequiredAttributes, objectClass.OptionalAttributes })
                    {
                        if (attributes != null)
                        {
                            names.UnionWith(attributes);
                        }
                    }
                    if (objectClass.Superiors != null)
                    {
                        foreach (string superior in objectClass.Superiors)
                        {
                            // Superiors join the queue, so attributes inherited from every
                            // ancestor are gathered.
                            classes.Enqueue(superior);
                        }
                    }
                }
            }
            finally
            {
                LdapDirectory.Close(connection);
            }
            return new List<string>(names);
        }
    }
}
