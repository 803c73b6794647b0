using System;

namespace Melmeto.Messaging.Store.E2007
{
	/// <summary>
	/// Represents the arguments associated with requesting the content of an attachment be loaded into memory.
	/// </summary>
	public sealed class ResolveMessageAttachmentArgs : EventArgs
	{
		/// <summary>
		/// Identifies which attachment of the original message should be resolved.
		/// </summary>
		private readonly int m_Index;
		/// <summary>
		/// The array is kept as given, not copied, so changes made by the caller are visible.
		/// </summary>
		private readonly byte[] m_OriginalMessageData;

		/// <summary>
		/// Initializes a new instance of the <see cref="ResolveMessageAttachmentArgs"/> class.
		/// </summary>
		/// <param name="originalMessageData">The original message.</param>
		/// <param name="index">The attachment index.</param>
		public ResolveMessageAttachmentArgs(byte[] originalMessageData, int index)
		{
			this.m_OriginalMessageData = originalMessageData;
			this.m_Index = index;
		}

        #region Properties

        /// <summary>
        /// The resolved attachment.
        /// </summary>
        public IAttachment Attachment { get; set; }

        /// <summary>
        /// The index of the attachment.
        /// </summary>
        public int Index
        {
            get { return m_Index; }
        }

        /// <summary>
        /// The bytes of the original message.
        /// </summary>
        public byte[] OriginalMessageData
        {
            get { return this.m_OriginalMessageData; }
        }

        #endregion
    }
}
