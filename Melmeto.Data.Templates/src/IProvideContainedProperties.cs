/*
 * Declares types that expose the design properties they contain.
 */
namespace Melmeto.Data.Templates
{
    public interface IProvideContainedProperties
    {
        DesignPropertyCollection ContainedProperties { get; }
    }
}
