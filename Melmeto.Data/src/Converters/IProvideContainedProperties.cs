/*
 * Exposes a read-only collection of contained design properties.
 */
namespace Melmeto.Data.Converters
{
    public interface IProvideContainedProperties
    {
        DesignPropertyCollection ContainedProperties { get; }
    }
}
