using Microsoft.Exchange.Data.Transport;

namespace Melmeto.Messaging.Transport.E2007
{
    /// <summary>
    /// Stages a message passes through in transport, listed in processing order.
    /// </summary>
    public enum Phase
    {
        Submitted,
        Routed,
        Resolved,
        Categorized,
        Wrapped,

        // The names other versions gave these phases, which callers still use.
        Submit = Submitted,
        Categorised = Categorized,
        PostCat = Categorized
    }

    public interface IExchangeMessageConverter
    {
        /// <summary>
        /// Builds a transport Message from the implementing object.
        /// </summary>
        Message Convert();
    }
}
