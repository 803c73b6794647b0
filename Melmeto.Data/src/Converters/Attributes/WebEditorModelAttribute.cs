using System;

namespace Melmeto.Data.Converters.Attributes
{
    /// <summary>
    /// Indicates that the target type or property represents a reference to a concrete type to be 
    /// used as a web editor model in design/render time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class WebEditorModelAttribute : WebTypeAttributeBase, IEquatable<WebEditorModelAttribute>
    {
        /// <summary>
        /// Initialises a new instance of <see cref="WebEditorModelAttribute" />.
        /// </summary>
        /// <param name="type">The fully qualified name of the type to resolve to.</param>
        public WebEditorModelAttribute(string type)
            : base(type, string.Empty)
        { }

        /// <summary>
        /// Initialises a new instance of <see cref="WebEditorModelAttribute" />.
        /// </summary>
        /// <param name="type">The fully qualified name of the type to resolve to.</param>
        /// <param name="assembly">The name of the assembly needed to resolve the type.</param>
        public WebEditorModelAttribute(string type, string assembly)
            : base(type, assembly)
        { }

        /// <summary>
        /// Initialises a new instance of <see cref="WebEditorModelAttribute" />.
        /// </summary>
        /// <param name="type">The type to resolve to.</param>
        public WebEditorModelAttribute(Type type)
            : base(type)
        { }

        /// <summary>
        /// Delegates to the base comparison, which ignores case on both the type and assembly
        /// names.
        /// </summary>
        public bool Equals(WebEditorModelAttribute other)
        {
            return base.Equals(other);
        }
    }
}
