using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.People.Groups
{
    /// <summary>
    /// Provides a <see cref="Condition"/> implementation capable of testing if a user is a member of any or all of a set of groups.
    /// </summary>
    public abstract class Implementation : DirectoryCondition
    {
        #region methods
        /// <summary>
        /// Performs a submitted evaluation. A submitted evalutation is the second phase of a two-step evaluation process.
        /// It occurs when the <see cref="SubmittedMessageEventArgs"/> occurs for an Exchange mail message. This event occurs after CRS writes the message to IIS via the SMTP protocol.
        /// Before the procedure is called the implementing class should verify that the submitted message has
        /// a recipient collection that can be modified and the two recipient collections <i>match</i>.
        /// If this is not the case it should call the <see cref="SubmittedMessageEventArgs.ApplyChangesToMessage"/> procedure.
        /// <p />
        /// An implementing class that evaluates matching conditions can <i>require</i> that all the recipients in the
        /// original message match the condition before executing its actions. False should be returned if this is the case. <br />
        /// 
        /// An implementing class that evaluates non-matching conditions can <i>require</i> that all the recipients in the
        /// original message do not match the condition before executing its actions. True should be returned if this is the case.
        /// </summary>
        /// <param name="mailUser">The user being tested.</param>
        /// <param name="message">The message being tested.</param>
        /// <returns>True if the message should be actions, false otherwise.</returns>
        protected override bool TestUser( MailUser mailUser, PipelineSubmittedMessage message)
        {
            // A user with no directory entry fails, whatever the Logic.
            if (mailUser.DirectoryEntry != null)
            {
                // The result is seeded from the Logic. And starts true and flips to false at the
                // first group the user is not in. Or starts false and flips to true at the first
                // group the user is in. With no groups, And yields true and Or yields false. Any
                // other Logic value stays false.
                bool result = Configuration.Logic == Melmeto.PolicyProcessingEngine.Logic.And;
                foreach (LocalDirectoryGroup group in Configuration.Groups)
                {
                    // Any membership result other than NonMember counts as a match.
                    if (group.IsMember(mailUser.DirectoryEntry, true) != LocalDirectoryGroup.Membership.NonMember)
                    {
                        if (Configuration.Logic == Melmeto.PolicyProcessingEngine.Logic.Or)
                        {
                            result = true;
                            break;
                        }
                    }
                    else if (Configuration.Logic == Melmeto.PolicyProcessingEngine.Logic.And)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
        #endregion
        #region properties
        /// <summary>
        /// Gets the configuration cast to the required type.
        /// </summary>
        Configuration Configuration
        {
            get { return base.Configuration as Configuration; }
        }

        /// <summary>
        /// Gets or sets the categorizer.
        /// </summary>
        public override Categorizer Categorizer 
        {
            get
            {
                return base.Categorizer;
            }
            set
            {
                base.Categorizer = value;
                // Each time a non-null categorizer is assigned, PrimaryGroupID is added to the
                // properties it must fetch for conditions.
                if (Categorizer != null)
                {
                    Categorizer.ConditionRequiredProperties.Add(DirectoryAttributes.PrimaryGroupID);
                }
            }
        }

        #endregion
    }
}
