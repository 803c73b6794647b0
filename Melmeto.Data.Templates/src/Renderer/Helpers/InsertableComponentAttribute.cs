/*
 * Declares an attribute that carries a component name and a legacy assembly-qualified name, both
 * given to the constructor and writable afterwards.
 */
using System;
using Melmeto.Common;

namespace Melmeto.Data.Templates.Renderer.Helpers
{
    public class InsertableComponentAttribute : Attribute
    {
        public InsertableComponentAttribute(string name, string legacyAssemblyQualifiedName)
        {
            Name = name;
            LegacyAssemblyQualifiedName = legacyAssemblyQualifiedName;
        }

        public string Name
        {
            get;
            set;
        }

        public string LegacyAssemblyQualifiedName
        {
            get;
            set;
        }
    }
}
