/*
 * Declares read-only feature resources: name-keyed values, an Icon and a node name.
 */
using System.Drawing;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    public interface IPPEFeatureResource
    {
        object this[string name] { get; }
        Icon Icon { get; }
        string NodeName { get; }
    }
}
