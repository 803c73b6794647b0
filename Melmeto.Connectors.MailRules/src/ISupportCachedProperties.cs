/*
 * Single-method contract that receives a Categorizer for requesting cached properties.
 */
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules
{
    public interface ISupportCachedProperties
    {
        void RequestCachedProperties( Categorizer categorizer );
    }
}
