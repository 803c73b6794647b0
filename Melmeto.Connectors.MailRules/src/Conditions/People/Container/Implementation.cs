using System;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Diagnostics;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.People.Container
{
    /// <summary>
    /// Provides a condition implementation that tests if a user is within a domain or organizational unit.
    /// </summary>
    public abstract class Implementation : DirectoryCondition
    {
        #region instance methods
        /// <summary>
        /// Determines if the user is within a domain or organizational unit.
        /// </summary>
        /// <param name="mailUser">User to examine.</param>
        /// <param name="lde">Domain or organizational unit to determine membership of.</param>
        /// <returns>True if the user is within the container, false if not.</returns>
        private bool IsUserInContainer( MailUser mailUser, LocalDirectoryEntry lde) 
        {
            // A user with no directory entry is never inside any domain or OU.
            if (mailUser.DirectoryEntry == null)
                return false;

            // For a domain, the check walks up the parent chain starting from the parent of the
            // user's entry. The user's own entry is never compared with the domain. The walk stops
            // when GetContainer returns null.
            LocalDirectoryDomain domain = lde as LocalDirectoryDomain;
            if (domain != null)
            {
                LocalDirectoryEntry container = mailUser.DirectoryEntry;
                while (container != null)
                {
                    container = container.GetContainer(null);
                    if (container != null && container.Equals(domain))
                    {
                        return true;
                    }
                }
                return false;
            }
            // For an organizational unit, the membership decision is left to IsMember.
            OrganizationalUnit unit = lde as OrganizationalUnit;
            if (unit != null)
            {
                if (unit.IsMember(mailUser.DirectoryEntry, true))
                {
                    return true;
                }
                return false;
                
            }
            // An entry that is neither a domain nor an OU never matches.
            return false;
        }

        /// <summary>
        /// Tests the containers.
        /// </summary>
        /// <param name="mailUser">User to examine.</param>
        /// <returns>True if the user is within any of the containers, false if not.</returns>
        private bool IsUserInContainers ( MailUser mailUser )
        {
            // This is an any-of test: the first container that matches ends the loop. An empty
            // container set returns false.
            foreach ( LocalDirectoryEntry lde in  Configuration.Containers )
            {
                if( IsUserInContainer( mailUser, lde))
                {
                    return true;
                }
            }
            return false;
        }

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
        protected override bool TestUser(MailUser mailUser, PipelineSubmittedMessage message)
        {
            // The null check is repeated here so that a user with no directory entry fails without
            // iterating the containers at all.
            return mailUser.DirectoryEntry != null && IsUserInContainers( mailUser );
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets the configuration cast to the required type.
        /// </summary>
        Configuration Configuration
        {
            // The as-cast gives null when the configuration is of another type. In that case,
            // IsUserInContainers would throw NullReferenceException when it reads Containers.
            get { return base.Configuration as Configuration; }
        }
        #endregion
    }
}
