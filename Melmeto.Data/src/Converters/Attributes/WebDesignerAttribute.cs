using System;

namespace Melmeto.Data.Converters.Attributes
{
    /// <summary>
    /// Indicates that the target type or property represents a reference to a concrete type to be 
    /// used as a web designer in design/render time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class WebDesignerAttribute : WebTypeAttributeBase, IEquatable<WebDesignerAttribute>
    {
        /// <summary>
        /// Initialises a new instance of <see cref="WebDesignerAttribute" />.
        /// </summary>
        /// <param name="type">The fully qualified name of the type to resolve to.</param>
        public WebDesignerAttribute(string type)
            : base(type, string.Empty)
        { }

        /// <summary>
        /// Initialises a new instance of <see cref="WebDesignerAttribute" />.
        /// </summary>
        /// <param name="type">The fully qualified name of the type to resolve to.</param>
        /// <param name="assembly">The name of the assembly needed to resolve the type.</param>
        public WebDesignerAttribute(string type, string assembly)
            : base(type, assembly)
        { }

        /// <summary>
        /// Initialises a new instance of <see cref="WebDesignerAttribute" />.
        /// </summary>
        /// <param name="type">The type to resolve to.</param>
        public WebDesignerAttribute(Type type)
            : base(type)
        { }

        /// <summary>
        /// Delegates to the base comparison, which ignores case on both the type and assembly
        /// names.
        /// </summary>
        public bool Equals(WebDesignerAttribute other)
        {
            return base.Equals(other);
        }
    }
}
