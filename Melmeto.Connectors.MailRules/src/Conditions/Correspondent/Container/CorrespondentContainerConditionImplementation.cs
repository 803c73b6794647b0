using Melmeto.Connectors.MailRules.Conditions.People.Container;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Container
{
    /// <summary>
    /// Tests whether a correspondent is within one of a set of containers.
    /// </summary>
    public class CorrespondentContainerConditionImplementation : Melmeto.Connectors.MailRules.Conditions.People.Container.Implementation
    {
        /// <summary>
        /// Performs a routed evaluation. A routed evaluation is the first phase of a two-step evaluation process.
        /// It is used to evaluate conditions that, without the use of directory lookups, can not be determined to be true or false for a specific recipient, rule, or message until a submitted evaluation is performed in a later phase.
        /// <p />
        /// RoutedEvalutation may, of its own, determine that it can not evaluate a condition and request that a submitted evalution be performed on the condition.
        /// Alternatively, RoutedEvalutation may leave the responsibility of determining a submitted evaluation up to the eventual caller of the function.
        /// <p />
        /// A condition that can be completey evaluated using only the information available from a routed evaluation should do so and return.
        /// <p />
        /// A condition that requires directory information to compete an evaluation should return set the information in the summary string that a submited evaluation must be performed and return, or should perform the submitted evaluation and set the result appropriately.
        /// </summary>
        /// <param name="message">The message being tested.</param>
        /// <param name="args">The current state of the process.</param>
        /// <param name="summary">This allows you to pass back descriptive information as to what happened when the conditional was processed.</param>
        /// <returns>true if the message matches the condition, false otherwise.</returns>
        public override bool DoRoutedEvaluation( PipelineRoutedMessage message, RoutedMessageEventArgs args,
                                                 ref string summary)
        {
            // Both phases hand this instance to CorrespondentTester, so this class adds no logic
            // of its own. Which correspondent is tested, and what is written to the summary, are
            // decided there. Membership itself is judged by the TestUser of the container base
            // class.
            return CorrespondentTester.RoutedTest(message, this, ref summary);
        }


        /// <summary>
        /// Performs a submitted evaluation. A submitted evalutation is the second phase of a two-step evaluation process.
        /// It occurs when the submitted event occurs for an Exchange mail message. This event occurs after CRS writes the message to IIS via the SMTP protocol.
        /// Before the procedure is called the implementing class should verify that the submitted message has
        /// a recipient collection that can be modified and the two recipient collections <i>match</i>.
        /// If this is not the case it should call the SubmittedMessageEventArgs.ApplyChangesToMessage procedure.
        /// <p />
        /// An implementing class that evaluates matching conditions can <i>require</i> that all the recipients in the
        /// original message match the condition before executing its actions. False should be returned if this is the case. <br />
        /// 
        /// An implementing class that evaluates non-matching conditions can <i>require</i> that all the recipients in the
        /// original message do not match the condition before executing its actions. True should be returned if this is the case.
        /// </summary>
        /// <param name="message">The message being tested.</param>
        /// <param name="args">The current state of the process.</param>
        /// <param name="summary">This allows you to pass back descriptive information as to what happened when the conditional was processed.</param>
        /// <returns>true if the message should be actions false otherwise.</returns>
        public override bool DoSubmittedEvaluation( PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            // Like the routed phase, the submitted phase passes this instance to
            // CorrespondentTester together with the ref summary. The args parameter is not
            // forwarded, so nothing from SubmittedMessageEventArgs reaches the tester from here.
            return CorrespondentTester.SubmittedTest(message, this, ref summary);
        }

        #region methods
        /// <summary>
        /// This override is empty and does not call base.DefineProperties. As a result, this
        /// implementation object defines no properties, and the container set is read from the
        /// configuration instead.
        /// </summary>
        protected override void DefineProperties()
        {
            
        } 
        #endregion
    }
}
