#region Using Directives

using System;
using System.Security.Principal;

#endregion Using Directives

namespace Melmeto.Messaging
{
  /// <summary>
  /// Manages the underlying transport service.
  /// </summary>
  public interface IManageTransport
  {
    #region Methods

    /// <summary>
    /// Prevents the delivery of this message.
    /// </summary>
    ///     /// <remarks>This action causes the underlying message to be sent to the bad mail directory.</remarks>
    void PreventDelivery();
    
    /// <summary>
    /// Defers the delivery.
    /// </summary>
    /// <param name="waitTime">The wait time.</param>
    void DeferDelivery(TimeSpan waitTime);

    /// <summary>
    /// Stops the transport service component.
    /// </summary>
    /// <param name="authority">The authority to stop the transport service.</param>
    /// <remarks>For internal use by logging and routing agents only.</remarks>
    void StopService(WindowsIdentity authority);

    /// <summary>
    /// Wraps the specified envelope.
    /// </summary>
    /// <param name="envelope">The envelope.</param>
    /// <param name="wrapperBody">The wrapper body.</param>
    /// <param name="wrapperId">The wrapper id.</param>
    bool Wrap(IEnvelope envelope, string wrapperBody, Guid wrapperId);

    #endregion Methods
  }
}
