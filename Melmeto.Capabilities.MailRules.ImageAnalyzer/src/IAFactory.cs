/*
 * Provides the image analyzer's factory, adding nothing beyond the base Factory's parameterless
 * constructor.
 */
#region Using

using Melmeto.Connectors.MailRules.Transport;

#endregion

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
    public class IAFactory : Factory
    {
        public IAFactory()
            : base()
        { }
    }
}
