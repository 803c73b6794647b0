/*
 * Evaluation side of the parent sender condition. Its only override, TestUser, throws
 * NotImplementedException on every call, so this parent cannot be tested as a single user.
 */
using System;
using Melmeto.Messaging;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices.UI;
using System.DirectoryServices;
using Melmeto.Messaging.Store;
using Melmeto.Connectors.MailRules.Disclaimers;
using Melmeto.Messaging.Transport;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Conditions.People.Manager;

namespace Melmeto.Connectors.MailRules.Conditions.Sender
{
    /// <summary>Defines the process implemented by the SenderCondition
    /// </summary>
    public class Implementation : Melmeto.Connectors.MailRules.Conditions.People.Implementation
    {
        
        /// <summary>
        /// Any call throws; the exception text marks this condition as a parent collection that is
        /// itself not tested.
        /// </summary>
        protected override bool TestUser(MailUser mailUser, PipelineSubmittedMessage message)
        {
            throw new NotImplementedException("This condition is intended to be a parent collection condition that is itself not tested");
        }



    }
}
