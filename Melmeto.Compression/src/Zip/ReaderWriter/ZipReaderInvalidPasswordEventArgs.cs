/*
 * Lets a handler respond when the password for an item is rejected during reading. It exposes the
 * item's local header and the password that header carries, and it has settable NewPassword and
 * Abort values for the handler to fill in. NewPassword starts as an empty string and Abort starts
 * as false.
 */
using System;


namespace Melmeto.Compression.Zip.ReaderWriter
{
    public class ZipReaderInvalidPasswordEventArgs : EventArgs
    {
        private ZipItemLocalHeader m_zipItemLocalHeader;
        private string m_newPassword;
        private bool m_abort;

        public ZipReaderInvalidPasswordEventArgs(ZipItemLocalHeader zipItemLocalHeader)
        {
            m_zipItemLocalHeader = zipItemLocalHeader;
            m_newPassword = string.Empty;
        }

        public ZipItemLocalHeader ZipItemLocalHeader
        {
            get
            {
                if (m_zipItemLocalHeader == null)
                {
                    throw new NullReferenceException("ZipItemLocalHeader is null.");
                }
                else
                {
                    return m_zipItemLocalHeader;
                }
            }
        }

        public bool Abort
        {
            get
            {
                return m_abort;
            }
            set
            {
                m_abort = value;
            }
        }

        public string NewPassword
        {
            get
            {
                return m_newPassword;
            }
            set
            {
                m_newPassword = value;
            }
        }

        /// <summary>
        /// The password is read from the header on each call, so it follows any later change to the
        /// header's EncryptionPassword.
        /// </summary>
        public string OldPassword
        {
            get
            {
                return m_zipItemLocalHeader.EncryptionPassword;
            }
        }
    }

}
