/*
 * Sends a correspondent check to either the sender test or the recipient test, depending on a role
 * stored on the message, for both submitted and routed messages. The role is read from the message
 * properties under the key below, which BetweenConditionImplementation writes before each helper
 * runs. A missing role, or one that is neither Sender nor Recipient, ends in
 * InvalidOperationException.
 */
#region Using Directives

using System;

using Melmeto.Connectors.MailRules.Conditions.Recipient;
using Melmeto.Connectors.MailRules.Conditions.Sender;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Messaging;
using Melmeto.Common;

using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;

#endregion

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent
{
    /// <summary>
    /// Class to support general correspondent matching
    /// </summary>
    internal static class CorrespondentTester
    {
        /// <summary>
        /// This key is shared with BetweenConditionImplementation, which stores a CorrespondentType
        /// under it.
        /// </summary>
        public const string propertyCorrespondentType = "CorrespondentType";

        public static bool SubmittedTest(PipelineSubmittedMessage message, DirectoryCondition condition, ref string summary)
        {
            // determine the sender/recipient status
            object value;
            // The stored value is cast to CorrespondentType, so it must have been stored as that
            // enum.
            if (message.Properties.TryGetValue(propertyCorrespondentType, out value))
            {
                CorrespondentType correspondentType = (CorrespondentType)value;
                // route based on correspondent type
                switch (correspondentType)
                {
                    case CorrespondentType.Sender:
                        return SenderTester.SubmittedTest(message, condition, ref summary);
                    case CorrespondentType.Recipient:
                        // On the submitted path the recipient test is given null as its second
                        // argument; the routed recipient test below takes no such argument.
                        return RecipientTester.SubmittedTest(message, null, condition, ref summary);
                }
            }

            // Reached when the property is absent and also when the role is neither Sender nor
            // Recipient, because the switch has no default.
            throw new InvalidOperationException("Correspondent Type not supplied");
        }

        /// <summary>
        /// Routed twin of SubmittedTest: the stored type selects the sender or recipient test.
        /// </summary>
        public static bool RoutedTest(PipelineRoutedMessage message, DirectoryCondition condition, ref string summary)
        {
            object value;
            if (message.Properties.TryGetValue(propertyCorrespondentType, out value))
            {
                switch ((CorrespondentType)value)
                {
                    case CorrespondentType.Sender:
                        return SenderTester.RoutedTest(message, condition, ref summary);
                    case CorrespondentType.Recipient:
                        return RecipientTester.RoutedTest(message, condition, ref summary);
                }
            }

            throw new InvalidOperationException("Correspondent Type not supplied");
        }
    }
}
