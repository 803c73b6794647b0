/*
 * Each Create call returns a new PayloadHandler; one shared factory, built once by the static
 * constructor, is exposed through Default, and subclasses may override Create to return other
 * handlers.
 */
namespace Melmeto.PolicyProcessingEngine.Export
{
    public class PayloadHandlerFactory : IPayloadHandlerFactory
    {
        private static readonly PayloadHandlerFactory s_Default;

        static PayloadHandlerFactory()
        {
            s_Default = new PayloadHandlerFactory();
        }

        public virtual IPayloadHandler Create()
        {
            return new PayloadHandler();
        }

        public static PayloadHandlerFactory Default
        {
            get { return s_Default; }
        }
    }
}
