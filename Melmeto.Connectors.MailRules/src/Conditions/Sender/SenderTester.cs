using Melmeto.Connectors.MailRules.Conditions.People.Manager;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Disclaimers;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.Sender
{
   internal partial class SenderTester
    {
       public static bool SubmittedTest(PipelineSubmittedMessage message, DirectoryCondition condition, ref string summary)
       {
           // The envelope is categorized for the sender before the testee is chosen and tested, so
           // Test runs after categorization.
           condition.CategorizeEnvelope(message.Envelope, CategorizeRequirement.Sender);           

           MailUser testee = GetTestee(message);

           // A message without a sender (blank or postmaster, e.g. a bounce) has no one to test.
           if (testee == null)
           {
               summary = string.Format("The message has no sender to meet the condition {0}", condition.Configuration.ToString());
               return false;
           }

           if (condition.Test(testee, message))
           {
               // The summary names the testee by display name and quotes the configuration's
               // plain-text description, whether the test passes or fails.
               summary = string.Format("{0} meets the condition {1}", testee.MailAddress.DisplayName, condition.Configuration.ToString());
               return true;
           }
           else
           {
               summary = string.Format("{0} does not meet the condition {1}", testee.MailAddress.DisplayName, condition.Configuration.ToString());
               
               return false;
           }

       }

       /// <summary>
       /// Picks which address counts as the sender under the policy's UseSenderAsFrom setting.
       /// </summary>
       private static MailUser GetTestee(PipelineSubmittedMessage message)
       {

           Melmeto.Connectors.MailRules.Disclaimers.Settings settings = message.CurrentPolicy.Policy.Capability.Settings as Melmeto.Connectors.MailRules.Disclaimers.Settings;

           // Here "from" holds the envelope sender and "sender" holds the message's From. Either
           // is dropped when blank, empty or postmaster.
           MailUser from = MailUser.NullIfBlankEmptyOrPostmaster(message.Envelope.Sender);           
           MailUser sender = MailUser.NullIfBlankEmptyOrPostmaster(message.Envelope.Message.From);
         
            MailUser testee;

            // When UseSenderAsFrom is false, the message From wins and the envelope sender is the
            // fallback. When true, the order is reversed. Only the disclaimer capability has the setting;
            // another capability's policy (image analyzer, auto responder) tests the From.
            if (settings == null || !settings.UseSenderAsFrom)
            {
                testee = sender ?? from;
            }
            else
            {
                testee = from ?? sender;
            }
            return testee;
       }
    }
}
