using Melmeto.Common.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
    /// <summary>
    /// Provides a type converter to orders vCard container properties by their <see cref="SequenceAttribute.Sequence">sequence</see>.
    /// </summary>
    public sealed class vCardContainerTypeConverter : TypeConverter
    {
        /// <summary>
        /// Returns whether this object supports properties, using the specified context.
        /// </summary>
        /// 
        /// <param name="context">
        ///   An <see cref="ITypeDescriptorContext"/> that provides a format context.
        /// </param>
        /// 
        /// <returns>
        ///   <see langword="true"/> if <see cref="GetProperties"/> should be called to find the properties of this object; 
        ///   otherwise, <see langword="false"/>.
        /// </returns>
        /// 
        /// <remarks>
        ///   This is a vCard container type converter that checks whether the given context instance
        ///   is a vCard container.
        /// </remarks>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Properties are offered only when the edited instance implements
            // IvCardPropertyContainer.
            return context.Instance is IvCardPropertyContainer;
        }

        /// <summary>
        /// Gets the set of properties for this type.
        /// </summary>
        /// 
        /// <remarks>
        ///   This override ensures that vCard container properties are sorted correctly by the two
        ///   <see cref="SequenceAttribute"/> properties of the container and the <see cref="IPropertyContainer"/> 
        ///   respectively. 
        ///   
        ///   The <see cref="vCardContainerPropertyComparer"/> provides comparison results in a manner consistent
        ///   with how the Form and Mail Preview controls order the vCard containers.
        /// </remarks>
        /// 
        /// <param name="context">
        ///   An <see cref="ITypeDescriptorContext"/> that provides a format context, 
        ///   which can be used to extract additional information about the environment 
        ///   from which this converter is invoked. This parameter or properties of this
        ///   parameter can be a <see langword="null"/> reference. 
        /// </param>
        /// 
        /// <param name="value">
        ///   The <see cref="Object"/> to get the properties for.
        /// </param>
        /// 
        /// <param name="attributes">
        ///   An array of type <see cref="Attribute"/> that is used as a filter. 
        /// </param>
        /// 
        /// <returns>
        ///   The <see cref="PropertyDescriptorCollection"/> with the properties that are exposed for this data type,
        ///   or <see langword="null"/> if there are no properties.
        /// </returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The attribute array filters which properties are returned, so only the filtered set
            // is sorted and exposed.
            PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(value, attributes);
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>(propertyDescriptors.Cast<PropertyDescriptor>());
            // List.Sort is not stable, but the comparer falls back to display name, so only
            // properties with equal sequence and equal display name (ignoring case) can swap.
            properties.Sort(vCardContainerPropertyComparer.Default);

            IEnumerable<string> propertyNames = properties.Select(property => property.Name);
            // Sort(string[]) returns a new collection that lists the given names first, in array
            // order, so passing every name in sorted order reorders the whole collection.
            return propertyDescriptors.Sort(propertyNames.ToArray());
        }

        #region vCardContainerPropertyComparer

        /// <summary>
        /// Implements both comparer interfaces so the same ordering serves generic and non-generic
        /// sort APIs.
        /// </summary>
        private sealed class vCardContainerPropertyComparer : IComparer<PropertyDescriptor>, System.Collections.IComparer
        {
            /// <summary>
            /// The comparer holds no state, so one shared instance serves every sort.
            /// </summary>
            static readonly vCardContainerPropertyComparer s_Default = new vCardContainerPropertyComparer();
            
            /// <summary>
            /// Gets the default instance of the container comparer.
            /// </summary>
            public static vCardContainerPropertyComparer Default
            {
                get { return s_Default; }
            }

            /// <summary>
            /// Compares to <see cref="PropertyDescriptor">property descriptors</see>.
            /// </summary>
            /// 
            /// <param name="x">
            ///   The first property to use in the comparison.
            /// </param>
            /// 
            /// <param name="y">
            ///   The second property to use in the comparison.
            /// </param>
            /// 
            /// <remarks>
            ///   This comparer evaluates vCard container properties in the following manner:
            ///   <ol>
            ///     <li>
            ///       If either property descriptor is <see langword="null"/>, comparison is performed
            ///       using default behavior.
            ///     </li>
            ///     
            ///     <li>
            ///       If both descriptors are not <see langword="null"/>, the 
            ///       <see cref="SequenceAttribute.Sequence">sequence</see> value is compared next.
            ///       If the sequence values are different, that comparison result is returned.
            ///     </li>
            ///     
            ///     <li>
            ///       Finally, the <see cref="PropertyDescriptor.DisplayName"/> is evaluated,
            ///       ignoring case and using the current culture.
            ///     </li>
            ///   </ol>
            /// </remarks>
            public int Compare(PropertyDescriptor x, PropertyDescriptor y)
            {
                int result;
                if( TryCompareNull( x, y, out result ) )
                    return result;

                var attrType = typeof(SequenceAttribute);
                // Each non-null property must yield a SequenceAttribute here, because Sequence is
                // read below without a null check.
                var x_attribute = (SequenceAttribute)x.Attributes[attrType];
                var y_attribute = (SequenceAttribute)y.Attributes[attrType];

                // Lower sequence sorts first, e.g. 1 before 5. Comparer<int> avoids the overflow
                // that subtracting extreme values would cause.
                result = Comparer<int>.Default.Compare( x_attribute.Sequence, y_attribute.Sequence );
                if( result != 0 )
                    return result;

                // The tie-break depends on the current culture, so equal sequences may order
                // differently under other cultures.
                return StringComparer.CurrentCultureIgnoreCase.Compare( x.DisplayName, y.DisplayName );
            }

            int System.Collections.IComparer.Compare(object x, object y)
            {
                // Objects that are not PropertyDescriptor become null through "as" and so sort
                // like null entries, ahead of real properties.
                return Compare(x as PropertyDescriptor, y as PropertyDescriptor);
            }

            /// <summary>
            /// Returns true when at least one side is null and result is final. Null sorts before
            /// non-null, and two nulls compare equal.
            /// </summary>
            bool TryCompareNull(PropertyDescriptor x, PropertyDescriptor y, out int result)
            {
                result = 0;

                bool retVal;
                if( x == null || y == null )
                {
                    if( x == null )
                    {
                        if( y == null )
                            result = 0;
                        else
                            result = -1;
                    }
                    else
                        result = 1;

                    retVal = true;
                }
                else
                    retVal = false;

                return retVal;
            }
        }

        #endregion
    }
}
