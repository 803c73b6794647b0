/*
 * Evaluates a parent recipient condition whose child DirectoryCondition instances, held in
 * ConditionImplementations, are combined with And or Or logic across the message's recipients.
 * DoSubmittedEvaluation drives the work in a fixed order. First it has every child categorize the
 * envelope. Next, when configured, it expands groups: empty groups are dropped, members are
 * tested, and either an outcome is cached for the group or the group is split into its members.
 * Finally it counts child matches per recipient with GetResults and picks the successes with
 * GetSuccessfulUsers. The all, none or mixed outcome, together with the ApplyOnlyAllUsers and
 * Bifurcate settings, decides the return value and may split the message; the steps are logged
 * into one RecipientDecisionElement recorded on the message flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Diagnostics;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient
{
    public class Implementation : Conditions.People.Implementation, ICategorizerQuery
    {
        #region ICategorizerQuery Members

        /// <summary>
        /// Handed to the children as the ICategorizerQuery in CategorizeAllRecipients. With group
        /// expansion on, a user is categorized only when Categorizer.IsGroupCategorized reports
        /// false for it.
        /// </summary>
        public bool CategorizeUser(MailUser user)
        {
            //If expand groups is off, we want to categorize everybody
            return !Configuration.ExpandGroups || !Categorizer.IsGroupCategorized(user);
        }

        #endregion

        protected override bool AggregateEvaluation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// True as soon as any child reports NeedsCat, and the loop stops at that first child. With
        /// no children the result is false.
        /// </summary>
        private bool CatRequired
        {
            get
            {
                bool result = false;
                foreach (DirectoryCondition di in ConditionImplementations)
                {
                    if (di.NeedsCat)
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Runs before the envelope-wide test, so the recipient list is settled before
        /// DoSubmittedEvaluation counts it. A recipient is handled as a group when Categorizer
        /// holds cached members for it or its directory entry is a Group or Unknown object; all
        /// other recipients are left untouched.
        /// </summary>
        private void ExpandGroups(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, RecipientDecisionElement element)
        {
            if (!Configuration.ExpandGroups) 
                return;
            // Iterates over a copy because the loop removes empty groups from
            // message.Envelope.Recipients, and changing a List<T> inside its own foreach throws
            // InvalidOperationException.
            List<MailUser> recipients = new List<MailUser>(message.Envelope.Recipients);
            foreach (Messaging.MailUser recipient in recipients)
            {
                // Only recipients whose result state is still the ConditionCacheState default are
                // examined; any other state is kept as it is.
                if (GetResultState(recipient) == default(ConditionCacheState))
                {
                    List<MailUser> members = Categorizer.CategorizeCachedGroup(recipient);
                    if (members != null || (recipient.DirectoryEntry != null && (recipient.DirectoryEntry.ObjectType == Melmeto.DirectoryServices.ObjectType.Group || recipient.DirectoryEntry.ObjectType == Melmeto.DirectoryServices.ObjectType.Unknown)))
                    {
                        //If it's in the LRU cache, then we've previously categorised this, so don't bother with it
                        if (members == null)
                        {
                            members = Categorizer.CategorizeGroup(recipient);
                        }
                        // An empty group is logged and removed from the envelope, so it no longer
                        // counts in the recipient totals compared later.
                        if (members.Count == 0)
                        {
                            string result = string.Format("The group {0} has no members and has been removed from the message.",
                                                             recipient.MailAddress.DisplayName);
                            
                            message.Operation.Info(result);
                            element.Events.Add(result);
                            message.Envelope.Recipients.Remove(recipient);
                        }
                        else
                        {
                            //Do a Nested group evaluation
                            message.ExpandGroupRecipient(recipient, members);
                            // Each child may categorize the new members, passing itself as the
                            // query when it implements ICategorizerQuery; otherwise the as cast
                            // passes null.
                            foreach (DirectoryCondition di in ConditionImplementations)
                            {
                                di.CategorizeUnknownUsers(members, di as ICategorizerQuery);
                            }

                            string groupData = string.Format("Membership of the group {0} found to be: {1}",
                                                             recipient.MailAddress.DisplayName,
                                                             RecipientsToString(members));

                            message.RecordFlow(new CheckGroupMembershipFlowElement(recipient.MailAddress.Address, groupData));
                            // RecipientsToString ends with a blank line, so this sentence starts
                            // on a line of its own; the flow element recorded above gets the text
                            // without it.
                            groupData += "The members will be tested against the condition.";

                            message.Operation.Info(groupData);
                            element.Events.Add(groupData);

                            // Members are scored the same way the envelope is scored in
                            // DoSubmittedEvaluation, but as a separate set.
                            Dictionary<MailUser, int> results = GetResults(members, message);
                            List<MailUser> successfulUsers = GetSuccessfulUsers(results);
                            // The group's outcome is stored against the group recipient itself:
                            // false when no member met the condition, true when every member did.
                            if (successfulUsers.Count == 0)
                            {
                                element.Events.Add("None of the group members met the condition.");
                                CacheResult(recipient, false);
                            }
                            else if (successfulUsers.Count == members.Count)
                            {
                                element.Events.Add("All of the group members met the condition.");
                                CacheResult(recipient, true);
                            }
                            else
                            {
                                // Mixed result. ApplyOnlyAllUsers makes the group count as not
                                // met. Bifurcate caches nothing and instead expands the group into
                                // its members through args. Otherwise one matching member is
                                // enough for the group to count as met.
                                if (Configuration.ApplyOnlyAllUsers)
                                {
                                    CacheResult(recipient, false);
                                }
                                else if (Configuration.Bifurcate)
                                {
                                    string bifurcationResult = string.Format(
                                                                    "The following members of the group met the condition: {0}The rest did not. The mail will be re-addressed to the individual group members.",
                                                                    RecipientsToString(successfulUsers));
                                    message.Operation.Info(bifurcationResult);
                                    element.Events.Add(bifurcationResult);

                                    args.ExpandRecipient(recipient, members);
                                }
                                else
                                {
                                    CacheResult(recipient, true);
                                }
                            }
                        } //end else
                    } //end if
                } //end if
            } //end foreach
        } //end ExpandGroups definition

        /// <summary>
        /// Hides the base Configuration behind the people-condition type; the as cast yields null
        /// for any other configuration type, and every member access through it would then throw
        /// NullReferenceException.
        /// </summary>
        Conditions.People.Configuration Configuration
        {
            get
            {
                return base.Configuration as Conditions.People.Configuration;
            }
        }



        /// <summary>
        /// For each user, counts how many children's Test results include that user. Every user
        /// starts at zero, so users with no match still appear. Example: with three children, two
        /// of which return user A, results[A] is 2. Every user returned by Test must be one of
        /// mailUsers, since the increment reads an existing key.
        /// </summary>
        Dictionary<MailUser, int> GetResults(IEnumerable<MailUser> mailUsers, PipelineSubmittedMessage message)
        {
            Dictionary<MailUser, int> results = new Dictionary<MailUser, int>();
            foreach (MailUser mailUser in mailUsers)
            {
                results[mailUser] = 0;
            }
            foreach (DirectoryCondition di in ConditionImplementations)
            {
                List<MailUser> users = di.Test(mailUsers, message);
                foreach (MailUser mailUser in users)
                {
                    results[mailUser]++;
                }
            }
            return results;
        }

        /// <summary>
        /// Each child categorizes the envelope's recipients, with this instance as the query
        /// deciding which users to categorize and the configured ExpandGroups flag passed along.
        /// </summary>
        void CategorizeAllRecipients(PipelineSubmittedMessage message)
        {
            foreach (DirectoryCondition di in ConditionImplementations)
            {
                di.CategorizeEnvelope(message.Envelope, CategorizeRequirement.Recipient, Configuration.ExpandGroups, this);
            }
        }

        /// <summary>
        /// A user whose state is Met is always added and one whose state is NotMet never is; users
        /// in any other state are decided by their match counts. Under Or one matching child is
        /// enough; under And the count must equal the number of children, for example 3 of 3. Any
        /// other Logic value adds nobody by count.
        /// </summary>
        List<MailUser> GetSuccessfulUsers(Dictionary<MailUser, int> results)
        {
            List<MailUser> users = new List<MailUser>();
            foreach (KeyValuePair<MailUser, int> kvp in results)
            {
                if (GetResultState(kvp.Key) == ConditionCacheState.Met)
                {
                    users.Add(kvp.Key);
                }
                else if (GetResultState(kvp.Key) != ConditionCacheState.NotMet)
                {
                    if (kvp.Value > 0 && Configuration.Logic == Logic.Or)
                    {
                        users.Add(kvp.Key);
                    }
                    else if (kvp.Value == ConditionImplementations.Count &&
                                Configuration.Logic == Logic.And)
                    {
                        users.Add(kvp.Key);
                    }
                }
            }
            return users;
        }

        /// <summary>
        /// Opens with two newlines, lists at most the first ten display names (each tab-indented on
        /// its own line), adds a tab-indented ellipsis line when there are more than ten, and
        /// closes with a newline. Example: twelve users give ten names followed by the ellipsis
        /// line; an empty list gives three newlines.
        /// </summary>
        static string RecipientsToString(IList<MailUser> users)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder(string.Format("{0}{0}", Environment.NewLine));
            for (int i = 0; i < Math.Min(10, users.Count); i++)
            {
                result.Append(string.Format("\t{0}{1}", users[i].MailAddress.DisplayName, Environment.NewLine));
            }

            if (users.Count > 10)
            {
                result.Append(string.Format("\t...{0}", Environment.NewLine));
            }

            result.Append(Environment.NewLine);
            return result.ToString();
        }

        /// <summary>
        /// The list names the recipients the split copy applies to; the exception flag only
        /// switches the wording. The text goes both to the operation log and to the element's
        /// events.
        /// </summary>
        static void RecordBifurcationOperation(Operation operation, List<MailUser> successfulUsers, bool exception, RecipientDecisionElement element)
        {
            string operationInfo;
            if (exception)
            {
                operationInfo = String.Format("The following recipients did not meet the exception: {0}The other recipients did not. The message will be split.", RecipientsToString(successfulUsers));
            }
            else
            {
                operationInfo = String.Format("The following recipients met the condition: {0}The other recipients did not. The message will be split.", RecipientsToString(successfulUsers));
            }

            operation.Info(operationInfo);
            element.Events.Add(operationInfo);
        }

        /// <summary>
        /// Categorization must come first so directory data exists for group expansion. Expansion
        /// must finish before the envelope is tested, because it can change the recipients; the
        /// recipient count compared below is read afterwards.
        /// </summary>
        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            RecipientDecisionElement element = new RecipientDecisionElement(this, this.Exception);
            CategorizeAllRecipients(message);
            ExpandGroups(message, args, element);

            Dictionary<MailUser, int> results = GetResults(message.Envelope.Recipients, message);
            List<MailUser> successfulUsers = GetSuccessfulUsers(results);
            // This check comes before the all-met case, so an envelope with no recipients ends
            // here with false.
            if (successfulUsers.Count == 0)
            {
                summary = Exception ? "None of the recipients met the exception." : "None of the recipients met the condition.";
                element.Events.Add(summary);
                element.Result = false;
                message.RecordFlow(element);
                return false;
            }
            else if (successfulUsers.Count == message.Envelope.Recipients.Count)
            {
                summary = Exception ? "All of the recipients met the exception." : "All of the recipients met the condition.";
                element.Events.Add(summary);
                element.Result = true;
                message.RecordFlow(element);
                return true;
            }
            else
            {
                // Mixed result. ApplyOnlyAllUsers requires every recipient to match, so it yields
                // false.
                if (Configuration.ApplyOnlyAllUsers)
                {
                    summary = Exception ? string.Format("Not all of the recipients met the exception.") : 
                                            string.Format("Not all of the recipients met the condition.");
                    element.Events.Add(summary);
                    element.Result = false;
                    message.RecordFlow(element);
                    return false;
                }
                else if (Configuration.Bifurcate)
                {
                    if (Exception)
                    {
                        summary = "Some recipients met the exception, but some did not. The message will be split.";
                        // For an exception, the recipients that met it are left out. The split
                        // copy goes to every recipient whose address isn't among theirs, compared
                        // case-insensitively. Example: with recipients A, B and C, where B met the
                        // exception, the split covers A and C and the evaluation returns false.
                        Dictionary<string, MailUser> dontApply = new Dictionary<string, MailUser>(StringComparer.OrdinalIgnoreCase);
                        List<MailUser> appliesTo = new List<MailUser>();
                        
                        // These people don't get the message addended. (They met the exception).
                        foreach (MailUser recipient in successfulUsers)
                        {
                            dontApply[recipient.MailAddress.Address] = recipient;
                        }
                        // We need to find everyone who did NOT meet the exception.
                        foreach (MailUser recipient in message.Envelope.Recipients)
                        {
                            if (!dontApply.ContainsKey(recipient.MailAddress.Address))
                            {
                                // This person doesn't appear in the list of people that met the exception. Apply to them.
                                appliesTo.Add(recipient);
                            }
                        }
                        element.BifurcationInstance = args.Bifurcate(appliesTo);
                        element.Bifurcated = true;
                        RecordBifurcationOperation(message.Operation, appliesTo, true, element);
                        element.Result = false;
                        message.RecordFlow(element);
                        return false;
                    }
                    else
                    {
                        // Without an exception, the split copy goes to the recipients that met the
                        // condition, and the evaluation returns true.
                        summary = "Some recipients met the condition, but some did not. The message will be split.";
                        element.BifurcationInstance = args.Bifurcate(successfulUsers);
                        element.Bifurcated = true;
                        element.Result = true;

                        RecordBifurcationOperation(message.Operation, successfulUsers, false, element);

                        message.RecordFlow(element);
                        return true;
                    }
                }
                else
                {
                    // Neither setting applies, so one matching recipient is enough; the summary
                    // names the first of them.
                    summary = string.Format("At least one recipient ({0}) met the condition.", successfulUsers[0].MailAddress.DisplayName);
                    element.Events.Add(summary);
                    element.Result = true;
                    message.RecordFlow(element);
                    return true;
                }
            }                
        }

        /// <summary>
        /// Returning true means this class builds and records its own RecipientDecisionElement in
        /// DoSubmittedEvaluation.
        /// </summary>
        /// <summary>
        /// The recipient condition is a parent collection whose children are tested instead.
        /// </summary>
        protected override bool TestUser(MailUser mailUser, PipelineSubmittedMessage message)
        {
            // The children are evaluated through GetResults, which calls each child's Test.
            throw new NotImplementedException("This condition is intended to be a parent collection condition that is itself not tested");
        }

        protected override bool ProvideOwnElement
        {
            get
            {
                return true;
            }
        }

    }
}
