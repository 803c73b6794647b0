/*
 * Decides whether a property value counts as unset and, if so, looks for an inherited value
 * instead. FindEffectiveValue reads a property on an object; when the result is unset, it tries
 * the object's IHaveClass.Class and then walks up the IHaveOwner.Owner chain, recursing until it
 * finds a set value or runs out of links. GetEffectiveValue wraps this lookup by property name and
 * casts the result, falling back to a type default. InheritedPropertyValue carries both the value
 * found and the instance it was read from.
 */
using System;
using System.ComponentModel;
using System.Web.UI;

namespace Melmeto.Data.Converters
{
    using Melmeto.Common.Interfaces;

    public class InheritedPropertyHelper
    {
        /// <summary>
        /// A value is unset when it is null, an empty string or Color.Empty; any other value type
        /// is always set, so an int 0 or false still counts as a real value.
        /// </summary>
        public static bool IsNull(object value)
        {
            if (value == null)
            {
                return true;
            }
            if (value is string)
            {
                return string.IsNullOrEmpty((string)value);
            }
            if (value is System.Drawing.Color)
            {
                return value.Equals(System.Drawing.Color.Empty);
            }
            if (value.GetType().IsValueType)
            {
                return false;
            }
            // A reference type counts as unset when it equals a fresh instance made with its
            // parameterless constructor, compared through IComparable when available, otherwise
            // through Equals.
            try
            {
                var original = Activator.CreateInstance(value.GetType());
                if (value is IComparable)
                {
                    return ((IComparable)value).CompareTo(original) == 0;
                }
                return value.Equals(original);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static InheritedPropertyValue FindEffectiveValue(object instance, PropertyDescriptor propDescriptor)
        {
            var res = new InheritedPropertyValue { ActualInstance = instance };
            if (res.ActualInstance == null)
            {
                return res;
            }

            // The property is read only when the instance is of the descriptor's component type;
            // otherwise Value stays null and the search moves on.
            if (propDescriptor.ComponentType.IsAssignableFrom(res.ActualInstance.GetType()))
            {
                res.Value = propDescriptor.GetValue(res.ActualInstance);
            }
            if (!res.IsNull)
            {
                return res;
            }

            if (res.ActualInstance is IHaveClass)
            {
                var classInstance = ((IHaveClass)res.ActualInstance).Class;
                if (classInstance != null)
                {
                    var classInstancePropDescr = FindEffectiveValue(classInstance, propDescriptor);
                    if (!classInstancePropDescr.IsNull)
                    {
                        return classInstancePropDescr;
                    }
                }
            }

            if (!(res.ActualInstance is IHaveOwner))
            {
                return res;
            }
            var owner = ((IHaveOwner)res.ActualInstance).Owner;
            // When the chain ends without a set value, the result from the last instance tried is
            // returned, with its unset Value.
            return owner == null ? res : FindEffectiveValue(owner, propDescriptor);
        }

        public static InheritedPropertyValue FindEffectiveValue(object instance, string propName)
        {
            return FindEffectiveValue(instance, DesignPropertyCollection.NamedProperty(instance, propName));
        }

        public static T GetEffectiveValue<T>(object instance, string propName)
        {
            var inheritedVal = FindEffectiveValue(instance, propName);
            if (inheritedVal.IsNull)
            {
                // typeof(string).Name is "String", which the case-insensitive check matches, so an
                // unset string comes back as null rather than going on to the class branch.
                if (typeof(T).Name.Equals("string", StringComparison.InvariantCultureIgnoreCase))
                {
                    return default(T);
                }

                // Other unset reference types get a new instance, which needs a public
                // parameterless constructor.
                if (typeof(T).IsClass)
                {
                    return (T)Activator.CreateInstance(typeof(T));
                }

                return default(T);
            }

            return (T)inheritedVal.Value;
        }

        public class InheritedPropertyValue
        {
            public object Value { get; set; }

            public bool IsNull
            {
                get
                {
                    return InheritedPropertyHelper.IsNull(this.Value);
                }
            }

            /// <summary>
            /// The object whose property supplied Value, which may be a class or an owner rather
            /// than the object first asked.
            /// </summary>
            public object ActualInstance { get; set; }
        }

    }

}
