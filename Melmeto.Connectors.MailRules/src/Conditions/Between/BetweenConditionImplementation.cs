/*
 * Matches a message that passes between two configured correspondents, A and B, in either
 * direction. Each party's settings come from the first and second child conditions of this
 * condition's configuration. Four helper conditions, A and B each as sender and as recipient, are
 * built from those settings on first use and then kept for later messages. Before each helper
 * runs, the role being tested is written into the message properties under the key that
 * CorrespondentTester reads. Evaluation tries A as sender with B as recipient, then B as sender
 * with A as recipient, and records a failing decision element when neither direction matches.
 */
#region Using Directives

using System;

using Melmeto.Common;
using Melmeto.Connectors.MailRules.Conditions.Correspondent;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using SenderImplementation = Melmeto.Connectors.MailRules.Conditions.Sender.Implementation;
using RecipientImplementation = Melmeto.Connectors.MailRules.Conditions.Recipient.Implementation;

#endregion

namespace Melmeto.Connectors.MailRules.Conditions.Between
{
    /// <summary>
    /// Condition that matches a conversation between two parties, no matter their roles.
    /// </summary>
    public class BetweenConditionImplementation : Sender.Implementation
    {
        /// <summary>
        /// Each helper field stays null until its property below creates it, and is then reused for
        /// every later evaluation.
        /// </summary>
        private DirectoryCondition m_SenderAImplementation = null;
        private DirectoryCondition m_RecipientAImplementation = null;

        private DirectoryCondition m_SenderBImplementation = null;
        private DirectoryCondition m_RecipientBImplementation = null;

        #region Construction

        public BetweenConditionImplementation()
            : base()
        {
        }

        /// <summary>
        /// Builds one helper for a single party. The party's configuration, this condition's
        /// Categorizer and its Exception flag are all set before Initialize runs, so the helper
        /// initializes with the same settings the parent evaluates with.
        /// </summary>
        private T CreateImplementation<T>(CorrespondentConditionConfiguration configuration)
            where T : DirectoryCondition, new()
        {
            T implementation = new T();
            implementation.Configuration = configuration;
            implementation.Categorizer = Categorizer;
            implementation.Exception = Exception;

            implementation.Initialize();

            return implementation;
        }

        /// <summary>
        /// The role has to be on the message before the helper runs, because CorrespondentTester
        /// reads it from this key and throws InvalidOperationException when it is absent.
        /// </summary>
        private static bool InvokeSubmittedImplementation(DirectoryCondition condition, CorrespondentType correspondentType,
            PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            // Feed our type through to the condition through the message pipeline
            message.Properties[CorrespondentTester.propertyCorrespondentType] = correspondentType;

            return condition.DoSubmittedEvaluation(message, args, ref summary);
        }

        private static bool InvokeRoutedImplementation(DirectoryCondition condition, CorrespondentType correspondentType, 
            PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
        {
            // Feed our type through to the condition through the message pipeline
            message.Properties[CorrespondentTester.propertyCorrespondentType] = correspondentType;

            return condition.DoRoutedEvaluation(message, args, ref summary);
        }

        /// <summary>
        /// Party A is the first child condition, and the cast requires a
        /// CorrespondentConditionConfiguration there.
        /// </summary>
        private CorrespondentConditionConfiguration CorrespondentAConfiguration
        {
            get
            {
                return (CorrespondentConditionConfiguration)Configuration.Condition.Conditions[0].Configuration;
            }
        }

        /// <summary>
        /// Party B is the child at index 1, so the configuration must hold at least two child
        /// conditions.
        /// </summary>
        private CorrespondentConditionConfiguration CorrespondentBConfiguration
        {
            get
            {
                return (CorrespondentConditionConfiguration)Configuration.Condition.Conditions[1].Configuration;
            }
        }

        /// <summary>
        /// Creates A's sender helper lazily with a null-coalescing assignment; the three properties
        /// below follow the same pattern for the other party and role.
        /// </summary>
        private DirectoryCondition SenderAImplementation
        {
            get
            {
                return m_SenderAImplementation ?? (m_SenderAImplementation = CreateImplementation<SenderImplementation>(CorrespondentAConfiguration));
            }
        }

        private DirectoryCondition SenderBImplementation
        {
            get
            {
                return m_SenderBImplementation ?? (m_SenderBImplementation = CreateImplementation<SenderImplementation>(CorrespondentBConfiguration));
            }
        }

        private DirectoryCondition RecipientAImplementation
        {
            get
            {
                return m_RecipientAImplementation ?? (m_RecipientAImplementation = CreateImplementation<RecipientImplementation>(CorrespondentAConfiguration));
            }
        }

        private DirectoryCondition RecipientBImplementation
        {
            get
            {
                return m_RecipientBImplementation ?? (m_RecipientBImplementation = CreateImplementation<RecipientImplementation>(CorrespondentBConfiguration));
            }
        }
        #endregion

        protected override bool ProvideOwnElement
        {
            get { return true; }
        }

        protected override bool AggregateEvaluation
        {
            get { return true; }
        }

        /// <summary>
        /// Tries both directions. For a message sent by B to A, SenderA fails, so the &amp;&amp;
        /// short-circuit skips RecipientB; the second pass then runs SenderB and RecipientA, and if
        /// both match the method returns true. The summary is passed by ref through each helper, so
        /// on success it holds whatever the last helper wrote.
        /// </summary>
        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            // check using A Sender, B Recipient
            bool aSender = InvokeSubmittedImplementation(SenderAImplementation,
                CorrespondentType.Sender, message, args, ref summary);

            bool bRecipient = aSender && InvokeSubmittedImplementation(RecipientBImplementation,
                CorrespondentType.Recipient, message, args, ref summary);

            // The reverse direction runs only when the first did not fully match; aSender and
            // bRecipient are reused and now mean B as sender and A as recipient.
            if (!aSender || !bRecipient)
            {
                // we're A Recipient, B Sender
                aSender = InvokeSubmittedImplementation(SenderBImplementation,
                    CorrespondentType.Sender, message, args, ref summary);
                bRecipient = aSender && InvokeSubmittedImplementation(RecipientAImplementation,
                    CorrespondentType.Recipient, message, args, ref summary);

            }

            // On failure the helpers' summary is replaced with fixed text chosen by the Exception
            // flag, and a BetweenDecisionElement with Result false is recorded in the message
            // flow; nothing is recorded here on success.
            if (!(aSender && bRecipient))
            {
                if (Exception)
                {
                    summary = "None of the recipients met the exception.";
                }
                else
                {
                    summary = "None of the recipients met the condition.";
                }

                BetweenDecisionElement decisionElement = new BetweenDecisionElement(this, Exception);
                decisionElement.Events.Add(summary);
                decisionElement.Result = false;
                message.RecordFlow(decisionElement);
            }
            return (aSender && bRecipient);
        }

        /// <summary>
        /// Same two-direction check as the submitted path, except that each recipient helper runs
        /// even when its sender helper did not match, because these calls are not joined with
        /// &amp;&amp;.
        /// </summary>
        public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
        {
            // check using A Sender, B Recipient
            bool aSender = InvokeRoutedImplementation(SenderAImplementation,
                CorrespondentType.Sender, message, args, ref summary);

            bool bRecipient = InvokeRoutedImplementation(RecipientBImplementation,
                CorrespondentType.Recipient, message, args, ref summary);

            if (!aSender || !bRecipient)
            {
                // we're A Recipient, B Sender
                aSender = InvokeRoutedImplementation(SenderBImplementation,
                    CorrespondentType.Sender, message, args, ref summary);
                bRecipient = InvokeRoutedImplementation(RecipientAImplementation,
                    CorrespondentType.Recipient, message, args, ref summary);

            }

            if (!(aSender && bRecipient))
            {
                if (Exception)
                {
                    summary = "None of the recipients met the exception.";
                }
                else
                {
                    summary = "None of the recipients met the condition.";
                }

                BetweenDecisionElement decisionElement = new BetweenDecisionElement(this, Exception);
                decisionElement.Events.Add(summary);
                decisionElement.Result = false;
                message.RecordFlow(decisionElement);
            }

            return (aSender && bRecipient);
        }
    }
}
