/*
 * Pairs a registered property with its optional setter, which PSSave calls to build a separate
 * command.
 */
namespace Melmeto.PolicyProcessingEngine
{
    internal class PSPropertyDataHolder
    {
        internal PSPropertyDataHolder(PPEProperty property, PSSetter setter)
        {
            Property = property;
            Setter = setter;
        }
        public PPEProperty Property { get; private set; }
        public PSSetter Setter { get; private set; }
    }
}
