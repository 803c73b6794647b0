using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient
{
    internal partial class RecipientTester
    {
        /// <summary>
        /// Recipient conditions test (and split by) the categorised recipients of a submitted
        /// message. A routed message carries none, so the condition is not met there.
        /// </summary>
        public static bool RoutedTest(PipelineRoutedMessage message, DirectoryCondition condition, ref string summary)
        {
            summary = string.Format("The condition {0} is tested on submitted messages only", condition.Configuration);
            return false;
        }
    }
}
