#region Using Directives

using System.Collections.Generic;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Manages bifurcating and expanding recipient lists.
  /// </summary>
  public interface IManageRecipients
  {
    #region Public Methods

    /// <summary>
    /// Bifurcates the specified envelope recipients.
    /// </summary>
    /// <param name="envelope">The envelope.</param>
    /// <param name="retainedRecipients">The recipients to remove.</param>
    /// <param name="uniqueId">The unique id.</param>
    void Bifurcate(IEnvelope envelope, IEnumerable<MailUser> retainedRecipients, long uniqueId);

    /// <summary>
    /// Expands the specified recipients.
    /// </summary>
    /// <param name="envelope">The envelope.</param>
    /// <param name="expandedRecipient">The expanded recipient.</param>
    /// <param name="expansionList">The expansion list.</param>
    void ExpandRecipient(IEnvelope envelope, MailUser expandedRecipient, IEnumerable<MailUser> expansionList);

    #endregion Public Methods
  }
}
