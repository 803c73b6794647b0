/*
 * Gives PPEObject subclasses access to their own properties by name through reflection. The
 * indexer looks a name up in one of two dictionaries: getters for reads, setters for writes. Each
 * dictionary is built lazily per instance from GetType(), so properties declared by derived
 * classes are included. Reset forces Paused on around the virtual ResetImpl, whose default calls
 * Cancel, and afterwards puts back the earlier Paused value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    /// <summary>
    /// Provides a base implementation for a business object where properties may be accesses through a dictionary name provider
    /// </summary>
    public abstract class FeatureLateBoundBase : PPEObject
    {
        /// <summary>
        /// Cached per instance, not per type; stays null until first read through
        /// ReadPropertiesInfo.
        /// </summary>
        private IDictionary<string, PropertyInfo> m_ReadPropertiesInfo;
        private IDictionary<string, PropertyInfo> m_WritePropertiesInfo;

        private IDictionary<string, PropertyInfo> ReadPropertiesInfo
        {
            // Built from the runtime type, so a property declared only on a derived class is still
            // found.
            get { return m_ReadPropertiesInfo ?? (m_ReadPropertiesInfo = CreateGetParameterDictionary(GetType())); }
        }

        private IDictionary<string, PropertyInfo> WritePropertiesInfo
        {
            get { return m_WritePropertiesInfo ?? (m_WritePropertiesInfo = CreateSetParameterDictionary(GetType())); }
        }

        private static IDictionary<string, PropertyInfo> CreateGetParameterDictionary(Type type)
        {
            // Covers public and non-public instance properties that have a getter.
            return Common.ReflectionHelper.GetProperties(type, Common.PropertyOptions.NonPublic | Common.PropertyOptions.Public | Common.PropertyOptions.Instance | Common.PropertyOptions.Get); ;
        }

        private static IDictionary<string, PropertyInfo> CreateSetParameterDictionary(Type type)
        {
            // Covers only properties with a setter, so a get-only property can be read through the
            // indexer but assigning it throws.
            return Common.ReflectionHelper.GetProperties(type, Common.PropertyOptions.NonPublic | Common.PropertyOptions.Public | Common.PropertyOptions.Instance | Common.PropertyOptions.Set);
        }

        /// <summary>
        /// Resets the Input and Output instances to their initial states
        /// </summary>
        protected virtual void ResetImpl()
        {
            // Overrides that do not call base.ResetImpl skip this Cancel call.
            Cancel();
        }

        /// <summary>
        /// Gets or sets a property on the object by name
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public object this[string propertyName]
        {
            get
            {
                object returnValue = null;
                PropertyInfo property;

                // An unknown name throws ArgumentOutOfRangeException instead of returning null. An
                // exception thrown by the property's own getter arrives wrapped in a
                // TargetInvocationException by reflection.
                if (ReadPropertiesInfo.TryGetValue(propertyName, out property))
                {
                    returnValue = property.GetValue(this, null);
                }
                else
                {
                    throw new ArgumentOutOfRangeException("propertyName", propertyName, "Property not found");
                }
                
                return returnValue;
            }
            set
            {
                PropertyInfo property;

                if (WritePropertiesInfo.TryGetValue(propertyName, out property))
                {
                    // Reflection does no type conversion, so the value must be assignable to the
                    // property type; for example, passing an int to a string property throws
                    // ArgumentException.
                    property.SetValue(this, value, null);
                }
                else
                {
                    throw new ArgumentOutOfRangeException("propertyName", propertyName, "Property not found");
                }
            }
        }

        /// <summary>
        /// Resets the object to its initial state
        /// </summary>
        public void Reset()
        {
            // The earlier value is kept so that a Reset made while already paused leaves the
            // object paused afterwards.
            var initial = Paused;
            Paused = true;

            try
            {
                ResetImpl();
            }
            finally
            {
                // Restored in finally, so Paused comes back even when ResetImpl throws.
                Paused = initial;
            }
        }
    }
}
