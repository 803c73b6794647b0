using System;

namespace Melmeto.Messaging.Transport.E2007
{
    /// <summary>
    /// Type that protects the top level attachment structure of this message from being altered/removed.
    /// Pattern to be used:
    /// using (new ProtectAttachmentStructure(message))
    /// {
    ///    \\ do you work
    /// }
    /// </summary>
    internal sealed class ProtectAttachmentStructure : IDisposable
    {
        #region Fields

        private readonly Message _mMessage;

        private IAttachment _mDummyAttachment;

        #endregion

        #region Construction & Destruction

        /// <summary>
        /// A message with no attachments gets a temporary attachment for the length of the scope,
        /// so its attachment structure stays in place while the body is rewritten.
        /// </summary>
        public ProtectAttachmentStructure(Message message)
        {
            _mMessage = message;
            if (_mMessage.Attachments.Count == 0)
                _mDummyAttachment = message.CreateAttachment("dummy");
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            if (_mDummyAttachment == null)
                return;

            // The field is cleared before removal so a second Dispose does nothing.
            var attachment = _mDummyAttachment;
            _mDummyAttachment = null;
            _mMessage.Attachments.Remove(attachment);
        }

        #endregion
    }
}
