/*
 * Supplies an AssemblyResolve handler for derived contexts. When a bind fails for a name
 * containing the prefix tested below, it looks in the executing assembly's folder for a .dll, then
 * a .exe, with the requested simple name. It returns that assembly only if its full name matches
 * the request exactly.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Melmeto.Connectors.MailRules.Exchange
{
    public class ExchangeContext
    {
        protected static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.Contains("Melmeto."))
            {
                string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), args.Name.Split(',')[0] + ".dll");
                if (File.Exists(path))
                {
                    Assembly assembly = System.Reflection.Assembly.LoadFrom(path);
                    if (assembly.FullName == args.Name)
                    {
                        return assembly;
                    }
                }
                else
                {
                    // The .exe is tried only when no .dll exists; a .dll whose full name differs
                    // ends the search with null.
                    path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), args.Name.Split(',')[0] + ".exe");
                    if (File.Exists(path))
                    {
                        Assembly assembly = System.Reflection.Assembly.LoadFrom(path);
                        if (assembly.FullName == args.Name)
                        {
                            return assembly;
                        }
                    }
                }
            }
            return null;
        }
    }
}
