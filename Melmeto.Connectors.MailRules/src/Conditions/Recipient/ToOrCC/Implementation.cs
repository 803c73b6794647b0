/*
 * Tests whether a recipient appears in the message's To field, Cc field or either, according to
 * the configured AddressType, and reports through RecipientTester.
 */
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.ToOrCC
{
    public class Implementation : DirectoryCondition
    {
        /// <summary>
        /// TestUser reads only message.GetAddressType and the configured type, not directory data.
        /// </summary>
        public override bool NeedsCat
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Results aren't cached, because TestUser's answer depends on the message's address fields
        /// and not on the user alone.
        /// </summary>
        protected override bool IsCachable
        {
            get
            {
                return false;
            }
        }

        public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
        {
            return RecipientTester.RoutedTest(message, this, ref summary);
        }

        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            return RecipientTester.SubmittedTest(message, args, this, ref summary);
        }

        protected override bool TestUser(MailUser mailUser, PipelineSubmittedMessage message)
        {
            // Passes when the bitwise AND of the address type the message reports for this user
            // and the configured type isn't AddressType.None.
            return ((message.GetAddressType(mailUser) & Configuration.AddressType) != AddressType.None);
        }

        private Configuration Configuration
        {
            get
            {
                // The as cast yields null for any other configuration type, and TestUser would
                // then throw.
                return base.Configuration as Configuration;
            }
        }

        protected override void DefineProperties()
        {

        }
    }
}
