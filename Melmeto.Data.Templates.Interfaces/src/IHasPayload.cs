/*
 * Contract for objects that export and import their payload through a payload handler.
 */
using Melmeto.PolicyProcessingEngine.Export;

namespace Melmeto.Data.Templates
{
    public interface IHasPayload
    {
        bool ExportPayload(IPayloadHandler payloadHandler);

        void ImportPayload(IPayloadHandler payloadHandler);
    }
}
