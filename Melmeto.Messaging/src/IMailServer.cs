#region Using Directives


#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Provides functionality to send and compose mail messages.
  /// </summary>
  public interface IMailServer
  {
    #region Methods

    /// <summary>
    /// Sends the specified message straight to the transport services.
    /// </summary>
    /// <param name="message">The message.</param>
    void Send(IMessage message);
    #endregion Methods
  }
}
