using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.People.InsideOutside
{
    /// <summary>
    /// Provides methods to determine if a recipient is inside or outside of the organization.
    /// </summary>
    public abstract class Implementation : DirectoryCondition
    {
        #region methods
        /// <summary>
        /// Determines if the user is at the location specified by the condition configuration.
        /// </summary>
        /// <param name="mailUser">The user to test for location.</param>
        /// <param name="message">The message being tested.</param>
        /// <returns>true if the user is at the location specified, false otherwise.</returns>
        protected override bool TestUser(MailUser mailUser, PipelineSubmittedMessage message)
        {
            // Inside means the user has a directory entry; Outside means the user has none. Any
            // other Location value always yields false.
            return (Configuration.Location == Location.Inside && mailUser.DirectoryEntry != null) ||
                (Configuration.Location == Location.Outside && mailUser.DirectoryEntry == null);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the configuration cast to the required type.
        /// </summary>
        Configuration Configuration
        {
            get { return base.Configuration as Configuration; }
        }
        #endregion
    }
}
