/*
 * Tests a recipient condition on a submitted message: it categorizes the envelope recipients, runs
 * the condition's Test over them, and writes a summary that includes the configuration's ToString
 * text.
 */
using System;
using System.Collections.Generic;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient
{
    internal partial class RecipientTester
    {
        public static bool SubmittedTest(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, DirectoryCondition condition, ref string summary)
        {
            condition.CategorizeEnvelope(message.Envelope, CategorizeRequirement.Recipient);
            List<MailUser> successfulUsers = condition.Test(message.Envelope.Recipients, message);
            // Checked first, so an envelope with no recipients gives false with the "No
            // recipients" summary rather than reaching the all-match case. Any other outcome with
            // at least one match returns true, and the summary says whether all or only some
            // recipients matched.
            if (successfulUsers.Count == 0)
            {
                summary = string.Format("No recipients meet the condition: <{0}>", condition.Configuration);
                return false;
            }
            else if (successfulUsers.Count == message.Envelope.Recipients.Count)
            {
                summary = string.Format("All recipients meet the condition: <{0}>", condition.Configuration);
                return true;
            }
            else
            {
                summary = string.Format("At least one recipient meets the condition: <{0}>", condition.Configuration);
                return true;
            }
        }
    }
}
