using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Conditions.Sender
{
   internal partial class SenderTester
    {
       /// <summary>
       /// Sender conditions test the categorised sender of a submitted message. A routed message
       /// carries no categorised sender, so the condition is not met there.
       /// </summary>
       public static bool RoutedTest(PipelineRoutedMessage message, DirectoryCondition condition, ref string summary)
       {
           summary = string.Format("The condition {0} is tested on submitted messages only", condition.Configuration);
           return false;
       }
    }
}
