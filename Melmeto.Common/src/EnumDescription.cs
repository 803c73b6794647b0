/*
 * Lists the members of an enum paired with their descriptions, or looks up the description of a
 * single value, by wrapping each value in EnumDescriptionValue. The list can keep every member or
 * drop those whose description is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmeto.Common
{
    public enum EnumDescriptionOption
    {
        /// <summary>
        /// Get all enumerable values.
        /// </summary>
        All,

        /// <summary>
        /// Exclude any null or empty values.
        /// </summary>
        ExcludeEmpty
    }

    public static class EnumDescription
    {
        /// <summary>
        /// An iterator, so nothing runs until the result is enumerated; values come in the order
        /// Enum.GetValues returns them.
        /// </summary>
        private static IEnumerable<EnumDescriptionValue<T>> InternalGetEnumDescriptions<T>(Type enumType, EnumDescriptionOption option) where T : struct
        {
            foreach (T item in Enum.GetValues(enumType))
            {
                EnumDescriptionValue<T> value = new EnumDescriptionValue<T>(item);
                if (option == EnumDescriptionOption.All
                    || (option == EnumDescriptionOption.ExcludeEmpty
                        && !string.IsNullOrEmpty(value.Description)))
                    yield return value;
            }
        }

        public static IEnumerable<EnumDescriptionValue<T>> GetEnumDescriptions<T>() where T : struct
        {
            return GetEnumDescriptions<T>(EnumDescriptionOption.All);
        }

        /// <summary>
        /// Kept separate from the iterator so that a non-enum type throws at call time rather than
        /// at first enumeration.
        /// </summary>
        public static IEnumerable<EnumDescriptionValue<T>> GetEnumDescriptions<T>(EnumDescriptionOption option) where T : struct
        {
            Type type = typeof(T);
            if (!type.IsEnum)
                throw new ArgumentException("Value is not an enum");

            return InternalGetEnumDescriptions<T>(type, option);
        }

        public static string GetDescription<T>(T value) where T : struct
        {
            var desc = (EnumDescriptionValue<T>)value;
            return desc.Description;
        }

        public static string GetDescription(System.Enum value)
        {
            Type type = value.GetType();
            // For an untyped Enum the generic argument is only known at run time, so the wrapper
            // type is closed and created by reflection, then read through its interface.
            Type description = typeof(EnumDescriptionValue<>).MakeGenericType(new Type[] { type });
            IEnumDescriptionValue enumDesc = (IEnumDescriptionValue)Activator.CreateInstance(description, new object[] { value });

            return enumDesc.Description;
        }
    }
}
