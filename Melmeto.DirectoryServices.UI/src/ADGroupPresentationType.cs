/*
 * Wraps a fixed set of ADObjectPresentationType values in a struct, so that code taking this type
 * is handed one of the six group kinds declared below. The implicit conversion gives the wrapped
 * value back wherever the wider type is expected.
 */
namespace Melmeto.DirectoryServices.UI
{
    /// <summary>
    /// The group kinds of <see cref="ADObjectPresentationType"/>: a group's presentation type is
    /// picked among these and handed on as the ADObjectPresentationType of the same name.
    /// </summary>
    public struct ADGroupPresentationType
    {
        /// <summary>
        /// A default instance of this struct, which C# always allows, holds the default
        /// ADObjectPresentationType rather than one of the group kinds.
        /// </summary>
        private readonly ADObjectPresentationType _type;

        /// <summary>
        /// Private, so other code gets instances only through the static fields or default.
        /// </summary>
        private ADGroupPresentationType(ADObjectPresentationType type)
        {
            _type = type;
        }

        public static readonly ADGroupPresentationType DistributionGroup = new ADGroupPresentationType(ADObjectPresentationType.DistributionGroup);
        public static readonly ADGroupPresentationType UniversalDistributionGroup = new ADGroupPresentationType(ADObjectPresentationType.UniversalDistributionGroup);
        public static readonly ADGroupPresentationType NonUniversalGroup = new ADGroupPresentationType(ADObjectPresentationType.NonUniversalGroup);
        public static readonly ADGroupPresentationType MailEnabledNonUniversalGroup = new ADGroupPresentationType(ADObjectPresentationType.MailEnabledNonUniversalGroup);
        public static readonly ADGroupPresentationType UniversalSecurityGroup = new ADGroupPresentationType(ADObjectPresentationType.UniversalSecurityGroup);
        public static readonly ADGroupPresentationType MailEnabledUniversalSecurityGroup = new ADGroupPresentationType(ADObjectPresentationType.MailEnabledUniversalSecurityGroup);

        /// <summary>
        /// Being implicit, it lets a group type be passed as an ADObjectPresentationType without a
        /// cast.
        /// </summary>
        public static implicit operator ADObjectPresentationType(ADGroupPresentationType groupType)
        {
            return groupType._type;
        }

        public override string ToString()
        {
            // Uses the wrapped value's text, so both types print the same way.
            return _type.ToString();
        }
    }
}
