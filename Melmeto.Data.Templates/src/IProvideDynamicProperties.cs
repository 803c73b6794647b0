/*
 * Declares types that expose a collection of dynamic design properties.
 */
namespace Melmeto.Data.Templates
{
    public interface IProvideDynamicProperties
    {
        DesignPropertyCollection DynamicProperties { get; }
    }
}
