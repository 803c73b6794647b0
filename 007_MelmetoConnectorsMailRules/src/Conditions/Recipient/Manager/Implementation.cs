using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Conditions.People.Manager;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.Manager
{
    public class Implementation : Conditions.People.Manager.Implementation
    {
        #region Overrides
        /// <summary>
        /// The base is not called, so no properties are defined at this level.
        /// </summary>
        protected override void DefineProperties()
        {

        }
        #endregion
    }
}
