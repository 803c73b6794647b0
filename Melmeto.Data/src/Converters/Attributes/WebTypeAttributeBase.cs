using System;
using System.IO;
using System.Reflection;
using System.Web;

namespace Melmeto.Data.Converters.Attributes
{
    /// <summary>
    /// Provides the ability to reference managed code in a resource free way.
    /// </summary>
    public abstract class WebTypeAttributeBase : Attribute
    {
        /// <summary>
        /// Initialises an instance of <see cref="WebTypeAttributeBase" />.
        /// </summary>
        /// <param name="type">The fully qualified name of the type.</param>
        protected WebTypeAttributeBase(string type)
            : this(type, string.Empty)
        { }

        /// <summary>
        /// Initialises an instance of <see cref="WebTypeAttributeBase" />.
        /// </summary>
        /// <param name="type">The fully qualified name of the type.</param>
        /// <param name="assembly">The name of the assembly containing the type.</param>
        protected WebTypeAttributeBase(string type, string assembly)
        {
            Type = type;
            Assembly = assembly;
        }

        /// <summary>
        /// Stores the full type name and the simple assembly name, so ResolveType later loads from
        /// the bin directory.
        /// </summary>
        protected WebTypeAttributeBase(System.Type type)
            : this(type.FullName, type.Assembly.GetName().Name)
        { }

        /// <summary>
        /// Gets the name of the assembly containing the type.
        /// </summary>
        public string Assembly { get; private set; }

        /// <summary>
        /// Gets the fully qualified name of the type.
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// Throws if the type cannot be found. Type name matching ignores case.
        /// </summary>
        public System.Type ResolveType()
        {
            System.Reflection.Assembly assemblyToSearch;

            if (string.IsNullOrEmpty(Assembly))
            {
                // With no assembly name given, the type is looked up in whichever assembly called
                // ResolveType.
                assemblyToSearch = System.Reflection.Assembly.GetCallingAssembly();
            }
            else
            {
                var fileToFind = Path.Combine(
                                                HttpRuntime.BinDirectory,
                                                Assembly);

                var ext = Path.GetExtension(fileToFind);

                // Appends ".dll" unless the name already ends in .dll or .exe: "Foo" becomes
                // "Foo.dll", and "Foo.Bar" becomes "Foo.Bar.dll".
                if (string.IsNullOrEmpty(ext) || (!ext.Equals(".dll", StringComparison.OrdinalIgnoreCase)
                    && !ext.Equals(".exe", StringComparison.OrdinalIgnoreCase)))
                {
                    fileToFind += ".dll";
                }

                assemblyToSearch = System.Reflection.Assembly.LoadFrom(fileToFind);
            }

            return assemblyToSearch.GetType(Type, true, true);
        }

        /// <summary>
        /// Sealed so that every derived attribute compares through the protected Equals below.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            return Equals(obj as WebTypeAttributeBase);
        }

        public override int GetHashCode()
        {
            var hash = unchecked((23 * 37) + StringComparer.OrdinalIgnoreCase.GetHashCode(Assembly));
            return (hash * 37) + StringComparer.OrdinalIgnoreCase.GetHashCode(Type);
        }

        protected virtual bool Equals(WebTypeAttributeBase other)
        {
            if (other == null)
            {
                return false;
            }

            var comparer = StringComparer.OrdinalIgnoreCase;

            // Names are compared case-insensitively.
            return comparer.Equals(Assembly, other.Assembly) && comparer.Equals(Type, other.Type);
        }
    }
}
