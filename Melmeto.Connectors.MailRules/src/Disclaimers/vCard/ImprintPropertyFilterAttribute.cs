using System;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
    /// <summary>
    /// AllowMultiple is left at false, so a field carries at most one filter type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class ImprintPropertyFilterAttribute: Attribute, IEquatable<ImprintPropertyFilterAttribute>
    {
        /// <summary>
        /// Default value of this attribute.
        /// </summary>
        public static readonly ImprintPropertyFilterAttribute Default = new ImprintPropertyFilterAttribute(typeof(string));

        /// <summary>
        /// Initializes a new instance of the <see cref="ImprintPropertyFilterAttribute" /> class.
        /// </summary>
        /// <param name="propertyType">Property type.</param>
        /// <exception cref="System.ArgumentNullException">'propertyType' cannot be a null reference.</exception>
        public ImprintPropertyFilterAttribute(Type propertyType)
        {
            // Checking here keeps PropertyType non-null, which GetHashCode relies on.
            if (propertyType == null)
            {
                throw new ArgumentNullException("propertyType");
            }

            this.PropertyType = propertyType;
        }

        /// <summary>
        /// Gets property type.
        /// </summary>
        public Type PropertyType { get; private set; }

        /// <summary>
        /// Indicates whether current attribute is default.
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            // A field marked with typeof(string) counts as default, the same as Default itself.
            return Equals(Default);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="Object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="Object" /> is equal to this instance; otherwise,
        /// <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ImprintPropertyFilterAttribute);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Matches Equals, which compares only PropertyType.
            return PropertyType.GetHashCode();
        }

        public bool Equals(ImprintPropertyFilterAttribute other)
        {
            if (other == null)
            {
                return false;
            }

            // Two arguments resolve to the static object.Equals. Type instances compare by
            // identity, so this needs an exact type match. typeof(object) and typeof(string)
            // differ, and a derived type never equals its base.
            return Equals(other.PropertyType, PropertyType);
        }
    }
}
