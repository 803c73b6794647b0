using System.Reflection;
using Melmeto.Messaging;

namespace Melmeto.Data.Templates.Renderer
{
    /// <summary>
    /// Implemented by objects that have a means to retreive a value given a RenderSourceKeyPair and provides a means to list/describe all of those RenderSourceKeyPairs. 
    /// </summary>
    /// <remarks>This allows a single object to generically provide values for use by the renderer. I.e. Instead of needing to know about each individual object, 
    /// the renderer talks to the store/bag abstraction, which effectively hides the details and exposes an easy to remember set of keys/identifiers that
    /// directly map to a named source and property. This allows the implementation to figure out how the values are actually sourced.</remarks>
    public interface IPropertyStore
    {
        /// <summary>
        /// Provides access to the Envelope being processed for convience by rendering components.
        /// </summary>
        IEnvelope Envelope { get; set; }

        /// <summary>
        /// Gets the value associated with a given RenderSourceKeyPair, as identified by its Source and Key properties.
        /// </summary>
        /// <param name="renderSource">The RenderSourceKeyPair from which to obtain the value.</param>
        object GetValue(Melmeto.Data.Templates.RenderProperties.RenderSourceKeyPair renderSource);

        /// <summary>
        /// Provides access to the list of properties implemented by the Property Bag.
        /// </summary>
        PropertyInfo[] GetPropertyInfo();
    }
}
