/*
 * Signals an attempt to read a property that was not loaded. The message includes the property's
 * name, so the property passed in must be non-null.
 */
using System;

namespace Melmeto.Messaging.Store.E2007
{
    public class PropertyNotRetrievedException : InvalidOperationException
    {
        public PropertyNotRetrievedException(PropertyDefinition property) : base(String.Format("Property '{0}' has not been loaded. Please load property before accessing it.", property.Name))
        {
            this.Property = property;
        }

        public PropertyDefinition Property
        {
            get;
            private set;
        }
    }
}
