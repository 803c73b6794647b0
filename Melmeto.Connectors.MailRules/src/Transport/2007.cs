/*
 * Picks a tenant pipeline for each submitted message by categorizing its users, then splits off
 * recipients for other tenants' pipelines. A mail item without the marker property is a first
 * pass: the sender and recipients are categorized, and the sender's pipeline runs. After that,
 * SetupSecondaryBifurcations sets the marker, forks recipient groups and may return a second
 * pipeline to run on the same item. A mail item that already carries the marker categorizes only
 * its recipients and uses the pipeline of the first one. The whole handler runs under the first
 * hosted pipeline's categorizer lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Routing;

namespace Melmeto.Connectors.MailRules.Transport
{
    #region HOSTED 2007

    public class Hosted2007Agent : HostedAgent
    {
        #region Construction
        public Hosted2007Agent(SmtpServer server) : base(server)
        {
        }

        public Hosted2007Agent(IEnumerable<PipelineContext> hostedPipelines, SmtpServer server) : base(hostedPipelines, server)
        {
        }
        #endregion

        #region HOSTED stuff
        /// <summary>
        /// Mail item property key that SetupSecondaryBifurcations sets to true; its presence alone
        /// is what IsSecondaryBifurcation tests.
        /// </summary>
        static string s_HostedBifurcationsProcessedProperty = "Melmeto.Hosted.Bifurcation.Sender.Complete";

        /// <summary>
        /// Does nothing when there are no hosted pipelines. The categorizer is locked across both
        /// possible base-handler calls and unlocked in finally. Errors are logged, and a failure
        /// while logging is swallowed.
        /// </summary>
        protected override void HandleSubmittedMessage(SubmittedMessageEventSource source, QueuedMessageEventArgs e)
        {
            if(HostedPipelines.Any())
            {
                // Make sure we can categorize
                // NOTE: There is no categorization in the SMTP RECEIVE agents fired by EX10. In fact, the categorizer local to the
                //       transport agent server in EX10 does not seem to have any users in it at the time of this event... So handling
                //       this event is most helpful only in that it fires first... And even then we need to explicitly add the recipients
                //       that are not in the categorizer...
                Categorizer categorizer = HostedPipelines.First().Categorizer;
                try
                {
                    categorizer.LockCategorizer();

                    PipelineContext pipeline = null;
                    bool includeSender = false;
                    var users = null as List<KeyValuePair<MailUser, Microsoft.Exchange.Data.Transport.EnvelopeRecipient>>;
                    if (IsSecondaryBifurcation(e.MailItem))
                    {
                        // Second phase, just categorize recipients and find the first not NULL pipeline, the one determined by the
                        // recipient passed in from the caller.
                        users = CategorizeHostedUsers(e.MailItem, categorizer, false);

                        if (e.MailItem.Recipients.Count > 0)
                        {
                            // With the sender excluded, users[0] holds the first recipient, so
                            // that recipient's tenant decides the pipeline.
                            pipeline = GetUserPipeline(users[0].Key);
                        }
                    }
                    else
                    {
                        // First phase, Categorize everyone and find the pipeline determined by the sender.

                        users = CategorizeHostedUsers(e.MailItem, categorizer, true);

                        // With the sender included, users[0] is the sender, so the sender's tenant
                        // pipeline processes the message first.
                        pipeline = GetUserPipeline(users[0].Key);

                        includeSender = true;
                    }

                    // A user that matches no context leaves pipeline null, and this pass is
                    // skipped.
                    if (pipeline != null)
                    {
                        Pipeline = pipeline.Pipeline;

                        base.HandleSubmittedMessage(source, e);
                    }

                    if (includeSender)
                    {
                        // Setup bifurcations... Return value NULL means there is no bifurcation pipeline for the sender!
                        pipeline = SetupSecondaryBifurcations(e.MailItem, source, pipeline, users);

                        if (pipeline != null)
                        {
                            Pipeline = pipeline.Pipeline;

                            base.HandleSubmittedMessage(source, e);
                        }
                    }
                }
                catch (Exception x)
                {
                    try
                    {
                        Log.LogError(x, "Hosted Transport Agent Submission Handler");
                    }
                    catch (Exception) { }
                }
                finally
                {
                    categorizer.UnlockCategorizer();
                }
            }
        }

        /// <summary>
        /// Creates a MailUser for the optional sender and for each envelope recipient and
        /// categorizes each one. Every pipeline condition with NeedsCat then fills in unknown
        /// users. The users are returned paired with their envelope recipients. When included, the
        /// sender comes first, paired with null, and recipient i sits at index i+1. For example, a
        /// sender and two recipients give [sender/null, user0/r0, user1/r1].
        /// </summary>
        private List<KeyValuePair<MailUser, Microsoft.Exchange.Data.Transport.EnvelopeRecipient>> CategorizeHostedUsers(MailItem mailItem, Categorizer categorizer, bool includeSender)
        {
            var users = new List<MailUser>(1 + mailItem.Recipients.Count);

            // Create and Add the sender
            if (includeSender)
            {
                RoutingAddress tmp = mailItem.FromAddress;
                var user = MailUser.Create(SmtpMailAddress.Create(tmp.ToString()));
                users.Add(user);
            }

            // Add the recipients
            foreach (Microsoft.Exchange.Data.Transport.EnvelopeRecipient recipient in mailItem.Recipients)
            {
                var user = MailUser.Create(SmtpMailAddress.Create(recipient.Address.ToString()));
                users.Add(user);
            }

            // Add all the users to the categorizer...
            foreach (MailUser user in users)
            {
                categorizer.Categorize(user);
            }

            // Make sure we have details for everyone who got added to the categorizer by this process...
            foreach (PipelineContext hostedPipeline in HostedPipelines)
            {
                if (hostedPipeline.Condition.NeedsCat)
                {
                    hostedPipeline.Condition.CategorizeUnknownUsers(users, null);
                }
            }

            var zipped = new List<KeyValuePair<MailUser, Microsoft.Exchange.Data.Transport.EnvelopeRecipient>>(1 + mailItem.Recipients.Count);
            if (includeSender)
            {
                zipped.Add(new KeyValuePair<MailUser, Microsoft.Exchange.Data.Transport.EnvelopeRecipient>(users[0], null));
            }

            for (int i = 0; i < mailItem.Recipients.Count; i++)
            {
                zipped.Add(new KeyValuePair<MailUser, Microsoft.Exchange.Data.Transport.EnvelopeRecipient>(users[i + (includeSender ? 1 : 0)], mailItem.Recipients[i]));
            }

            return zipped;
        }

        /// <summary>
        /// Returns the first hosted context whose condition accepts the user, or null, so the order
        /// of HostedPipelines decides when several match.
        /// </summary>
        private PipelineContext LocateContext(MailUser user)
        {
            foreach (PipelineContext context in HostedPipelines)
            {
                if (context.Condition.Test(user, null))
                {
                    return context;
                }
            }

            return null;
        }

        /// <summary>
        /// Same first-match rule as LocateContext; this is the lookup HandleSubmittedMessage uses.
        /// </summary>
        private PipelineContext GetUserPipeline(MailUser user)
        {
            foreach (PipelineContext context in HostedPipelines)
            {
                if (context.Condition.Test(user, null))
                {
                    return context;
                }
            }

            return null;
        }

        private bool IsSecondaryBifurcation(MailItem mailItem)
        {
            // Check the property added on first phase processing...
            return mailItem.Properties.ContainsKey(s_HostedBifurcationsProcessedProperty);
        }

        /// <summary>
        /// For each context other than the sender's that at least one recipient matches, collects
        /// the recipients that do NOT match it. For example, with the sender in A, r1 in A and r2
        /// in B, context B collects [r1], which is passed to source.Fork, and null is returned. If
        /// every recipient matches B, its list is empty and B is returned, so the caller reruns the
        /// base handler with B's pipeline.
        /// </summary>
        private PipelineContext SetupSecondaryBifurcations(
            MailItem mailItem, 
            SubmittedMessageEventSource source, 
            PipelineContext senderContext, 
            List<KeyValuePair<MailUser, Microsoft.Exchange.Data.Transport.EnvelopeRecipient>> users)
        {
            var containerDic = new Dictionary<PipelineContext, List<Microsoft.Exchange.Data.Transport.EnvelopeRecipient>>();
            bool foundContextEntry = false;

            foreach (PipelineContext context in HostedPipelines)
            {
               // The sender's own context was already handled by the caller.
               if (context == senderContext)
                {
                    continue;
                }

                // Reset for each context, so one context's match does not keep another in the
                // dictionary.
                foundContextEntry = false;
                containerDic[context] = new List<Microsoft.Exchange.Data.Transport.EnvelopeRecipient>();

                // Add all matching recipients to the container...

                foreach (var tmp in users)
                {
                    // Sender
                    if(tmp.Value == null)
                    {
                        // A null envelope recipient marks the sender entry, which never takes part
                        // in the grouping.
                        continue;

                    }
                    else if (context.Condition.Test(tmp.Key, null))
                    {
                        foundContextEntry = true;

                        continue;
                    }
                    else
                    {
                        containerDic[context].Add(tmp.Value);
                    }
                }

                // A context that none of the recipients belongs to gets no entry and causes no
                // fork.
                if(!foundContextEntry)
                {
                    containerDic.Remove(context);
                }
            }

            // Mark the stuff up
            mailItem.Properties[s_HostedBifurcationsProcessedProperty] = true;

            // Returns at the first context whose list is empty. Contexts enumerated after it are
            // neither forked nor returned.
            foreach (var pair in containerDic)
            {
                if(pair.Value.Count == 0)
                {
                    return pair.Key;
                }

                source.Fork(pair.Value);
            }

            return null;
        }
        #endregion
    }

    public class Hosted2007Factory : HostedFactory
    {
        #region RoutingAgentFactory Methods
        public override RoutingAgent CreateAgent(SmtpServer server)
        {
            try
            {
                // Loads the pipelines for this factory's connector. If that fails, an agent
                // without pipelines is returned, which hooks no events.
                return new Hosted2007Agent(HostedAgentContext.GetPipelines(ConnectorGuid), server);
            }
            catch (Exception x)
            {
                Log.LogError(x, "Failed Creating Hosted Transport Hosted 2007 Agent");
                return new Hosted2007Agent(server);
            }
        }
        #endregion
    }
    #endregion // HOSTED 2007
}
