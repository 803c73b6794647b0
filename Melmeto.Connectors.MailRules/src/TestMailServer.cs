/*
 * Implements IMailServer with Send and Wrap that do nothing, so messages passed in are neither
 * sent nor wrapped.
 */
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules
{
    class TestMailServer: IMailServer
    {
        #region Implementation of IMailServer

        public void Send(IMessage message)
        {
            
        }

        public void Wrap(IMessage message, string wrapperBody)
        {
            
        }

        #endregion
    }
}
