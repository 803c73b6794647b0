using System;
using Melmeto.Common;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
    /// <summary>
    /// Default is the only instance with IncludeEmptyValue false, because the public constructor
    /// always passes true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class EmptyValueAttribute: Attribute, IEquatable<EmptyValueAttribute>
    {
        /// <summary>
        /// Default value of this attribute, which indicates to exclude the empty value in the Imprint.
        /// </summary>
        public static readonly EmptyValueAttribute Default = new EmptyValueAttribute(false, string.Empty);

        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyValueAttribute" /> class.
        /// </summary>
        /// <param name="emptyValueText">Empty value text.</param>
        public EmptyValueAttribute(string emptyValueText)
            : this(true, emptyValueText)
        {
        }

        /// <summary>
        /// Private so that excluding empty values cannot be declared on a field; leaving the
        /// attribute off stands for that case.
        /// </summary>
        private EmptyValueAttribute(bool includeEmptyValue, string emptyValueText)
        {
            this.IncludeEmptyValue = includeEmptyValue;
            this.EmptyValueText = emptyValueText;
        }

        /// <summary>
        /// Gets a value indicating whether empty values should be included in the Imprint.
        /// </summary>
        public bool IncludeEmptyValue { get; private set; }

        /// <summary>
        /// Gets the value to display for empty values.
        /// </summary>
        /// <remarks>Only displayed when <code>IncludeEmptyValue</code> is <code>true</code>.</remarks>
        public string EmptyValueText { get; private set; }

        /// <summary>
        /// Indicates whether current attribute is default.
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            // Compares by value, so [EmptyValue("")] is not default: it includes empty values even
            // though its text matches Default's.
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
            return Equals(obj as EmptyValueAttribute);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Uses the same two fields as Equals, so equal instances hash alike.
            return HashCodeFactory.Create(IncludeEmptyValue, EmptyValueText);
        }

        public bool Equals(EmptyValueAttribute other)
        {
            if (other == null)
            {
                return false;
            }

            // Ordinal comparison is case-sensitive: "N/A" and "n/a" are different attributes.
            return other.IncludeEmptyValue == IncludeEmptyValue
                && string.Equals(EmptyValueText, other.EmptyValueText, StringComparison.Ordinal);
        }
    }
}
