using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.AccessControl;

namespace Melmeto.IO
{
    /// <summary>
    /// Provides control over a share.
    /// </summary>
    public sealed class FileShareInfo
    {
        private readonly string m_ComputerName;
        private readonly string m_ShareName;
        private string m_Comments;
        private bool? m_IsLocal;
        private bool m_IsSpecial;
        private bool m_IsTemporary;
        private string m_LocalPath;
        private int m_MaxConnections;
        private FileShareSecurity m_Security;
        private FileShareInfoType m_ShareType;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileShareInfo"/> class.
        /// </summary>
        /// <param name="share">The share name with or without the computer, but must be prefixed with two back slashes e.g. \\\\SERVER1\\DataShare OR \\\\SERVER1.</param>
        public FileShareInfo(string share)
            : this(new ParseShareName(share))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileShareInfo"/> class.
        /// </summary>
        /// <param name="shareName">Name of the share.</param>
        /// <param name="computerName">Name of the computer.</param>
        public FileShareInfo(string shareName, string computerName)
        {
            if (string.IsNullOrEmpty(shareName))
            {
                throw new ArgumentException("shareName is null or empty.", "shareName");
            }

            if (string.IsNullOrEmpty(computerName))
            {
                throw new ArgumentException("computerName is null or empty.", "computerName");
            }

            m_ShareName = shareName;
            m_ComputerName = computerName;

            // Fetches share details at once, so constructing throws when the share cannot be read.
            this.Refresh();
        }

        /// <summary>
        /// A string that starts with two backslashes but has no share part leaves Share null, which
        /// the public constructor rejects.
        /// </summary>
        private FileShareInfo(ParseShareName shareName) : this(shareName.Share, shareName.ComputerName)
        {
        }

        /// <summary>
        /// Gets the comments.
        /// </summary>
        public string Comments
        {
            get
            {
                return m_Comments;
            }
        }

        /// <summary>
        /// Gets the name of the computer.
        /// </summary>
        public string ComputerName
        {
            get
            {
                return m_ComputerName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the share is located on the local computer.
        /// </summary>
        /// <value><c>true</c> if the share is local; otherwise, <c>false</c>.</value>
        public bool IsLocal
        {
            get
            {
                if (!m_IsLocal.HasValue)
                {
                    m_IsLocal = GetIsLocal();
                }

                return m_IsLocal.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is special.
        /// </summary>
        /// <value><c>true</c> if this instance is special; otherwise, <c>false</c>.</value>
        public bool IsSpecial
        {
            get
            {
                return m_IsSpecial;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is temporary.
        /// </summary>
        /// <value><c>true</c> if this instance is temporary; otherwise, <c>false</c>.</value>
        public bool IsTemporary
        {
            get
            {
                return m_IsTemporary;
            }
        }

        /// <summary>
        /// Gets the local path this share points to.
        /// </summary>
        public string LocalPath
        {
            get
            {
                return m_LocalPath;
            }
        }

        /// <summary>
        /// Gets the maximum number of concurrently connected users the share can accommodate. Returns -1, if an unlimited number of users are allowed.
        /// </summary>
        public int MaxConnection
        {
            get
            {
                return m_MaxConnections;
            }
        }

        /// <summary>
        /// Gets the name of the share.
        /// </summary>
        public string ShareName
        {
            get
            {
                return m_ShareName;
            }
        }

        /// <summary>
        /// Gets the type of the share.
        /// </summary>
        public FileShareInfoType ShareType
        {
            get
            {
                return m_ShareType;
            }
        }

        /// <summary>
        /// Gets the access control list (ACL) entries for the share.
        /// </summary>
        /// <returns></returns>
        public FileShareSecurity GetAccessControl()
        {
            return m_Security ?? (m_Security = GetShareSecurity());
        }

        /// <summary>
        /// Refreshes the <see cref="FileShareInfo"/> instance's state.
        /// </summary>
        public void Refresh()
        {
            using (var buffer = GetShareInfo())
            {
                var shareInfo = (IONativeMethods.SHARE_INFO_2)buffer;
                m_Comments = shareInfo.shi2_remark;
                // The native value is unsigned; the cast maps the unlimited value to -1.
                m_MaxConnections = (int)shareInfo.shi2_max_uses;
                m_IsSpecial = (shareInfo.shi2_type & IONativeMethods.STYPE.STYPE_SPECIAL) == IONativeMethods.STYPE.STYPE_SPECIAL;
                m_IsTemporary = (shareInfo.shi2_type & IONativeMethods.STYPE.STYPE_TEMPORARY) == IONativeMethods.STYPE.STYPE_TEMPORARY;
                // Special and temporary are flag bits and are removed so the remaining value
                // matches a single share type.
                m_ShareType = (FileShareInfoType)(((uint)shareInfo.shi2_type) & ~(uint)(IONativeMethods.STYPE.STYPE_SPECIAL | IONativeMethods.STYPE.STYPE_TEMPORARY));
                m_LocalPath = shareInfo.shi2_path;
                // Cleared so the next GetAccessControl call reads the security descriptor again.
                m_Security = null;
            }
        }

        /// <summary>
        /// Applies the specified ACL entries to the share.
        /// </summary>
        /// <param name="shareSecurity">The ACL security descriptor to apply to the share.</param>
        public void SetAccessControl(FileShareSecurity shareSecurity)
        {
            if (shareSecurity == null)
            {
                throw new ArgumentNullException("shareSecurity");
            }

            // Level 502 information is read so every field of the level 502 layout is written
            // back.
            using (var buffer = GetShareInfo(ShareInfoLevel.Level502))
            {
                var binaryForm = shareSecurity.GetSecurityDescriptorBinaryForm();
                var binaryFormHandle = Marshal.AllocCoTaskMem(binaryForm.Length);
                try
                {
                    Marshal.Copy(binaryForm, 0, binaryFormHandle, binaryForm.Length);

                    var shareInfo = (IONativeMethods.SHARE_INFO_502)buffer;
                    // The descriptor memory must stay allocated until Update returns, which is why
                    // it is freed only in finally.
                    shareInfo.shi502_security_descriptor = binaryFormHandle;

                    Update(shareInfo);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(binaryFormHandle);
                }
            }
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>
        /// A string that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format("\\\\{0}\\{1}", ComputerName, ShareName);
        }

        private static void CheckReturnCode(uint returnCode)
        {
            switch (returnCode)
            {
                case 0:
                    return;
                // Code 5 is access denied, given its own managed exception type.
                case 5:
                    throw new UnauthorizedAccessException();
            }

            throw new Win32Exception((int)returnCode);
        }

        private IEnumerable<IPAddress> GetComputerNameAddresses()
        {
            IPAddress parsed;
            if (IPAddress.TryParse(ComputerName, out parsed))
            {
                yield return parsed;
                yield break;
            }

            IPAddress[] hostAddresses;
            try
            {
                hostAddresses = Dns.GetHostAddresses(ComputerName);
            }
            catch (SocketException)
            {
                // An unresolvable name is treated as having no addresses, which makes the share
                // count as remote.
                yield break;
            }

            foreach (var address in hostAddresses)
            {
                yield return address;
            }
        }

        private bool GetIsLocal()
        {
            var isLocal = false;
            // A match with the machine name skips all name resolution.
            if (string.Equals(ComputerName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase))
            {
                isLocal = true;
            }
            else
            {
                var computerNameHostAddresses = GetComputerNameAddresses().ToList();
                // A name resolving to a loopback address, such as localhost, is local.
                if (computerNameHostAddresses.Where(address => IPAddress.IsLoopback(address)).Any())
                {
                    isLocal = true;
                }
                else
                {
                    // a host can have multiple IP addresses
                    var machineAddresses = Dns.GetHostAddresses(Environment.MachineName);
                    foreach (var computerNameAddress in computerNameHostAddresses)
                    {
                        try
                        {
                            foreach (var machineAddress in machineAddresses)
                            {
                                if (computerNameAddress.Equals(machineAddress))
                                {
                                    isLocal = true;
                                    break;
                                }
                            }
                        }
                        catch (SocketException)
                        {
                            continue;
                        }
                    }
                }
            }

            return isLocal;
        }

        private IONativeMethods.NetAPIBufferHandle GetShareInfo()
        {
            return GetShareInfo(ShareInfoLevel.Level2);
        }

        private IONativeMethods.NetAPIBufferHandle GetShareInfo(ShareInfoLevel level)
        {
            IONativeMethods.NetAPIBufferHandle buffer;
            var returnCode = IONativeMethods.NetShareGetInfo(ComputerName, ShareName, (uint)level, out buffer);
            CheckReturnCode(returnCode);
            return buffer;
        }

        private FileShareSecurity GetShareSecurity()
        {
            RawSecurityDescriptor descriptor = null;
            byte[] binarySecurityDescriptor;
            using (var buffer = GetShareInfo(ShareInfoLevel.Level502))
            {
                var info = (IONativeMethods.SHARE_INFO_502)buffer;

                // A share with no valid descriptor yields an empty security object rather than
                // null.
                if (IONativeMethods.IsValidSecurityDescriptor(info.shi502_security_descriptor))
                {
                    // The descriptor length is read from the descriptor itself so the copy covers
                    // exactly its bytes.
                    var byteLength = IONativeMethods.GetSecurityDescriptorLength(info.shi502_security_descriptor);
                    var securityDescriptor = new byte[byteLength];
                    Marshal.Copy(info.shi502_security_descriptor, securityDescriptor, 0, securityDescriptor.Length);
                    binarySecurityDescriptor = securityDescriptor;
                }
                else
                {
                    binarySecurityDescriptor = null;
                }
            }

            if (binarySecurityDescriptor != null)
            {
                // Copied into managed memory while the native buffer is still alive, before the
                // using block frees it.
                descriptor = new RawSecurityDescriptor(binarySecurityDescriptor, 0);
            }

            if (descriptor != null)
            {
                return new FileShareSecurity(descriptor);
            }

            return new FileShareSecurity();
        }

        private void Update(IONativeMethods.SHARE_INFO_502 shareInfo)
        {
            uint unused;
            var returnCode = IONativeMethods.NetShareSetInfo(ComputerName, ShareName, (uint)ShareInfoLevel.Level502, ref shareInfo, out unused);
            CheckReturnCode(returnCode);
        }

        private sealed class ParseShareName
        {
            public ParseShareName(string share)
            {
                if (string.IsNullOrEmpty(share))
                {
                    return;
                }

                if (share.StartsWith(@"\\", StringComparison.Ordinal))
                {
                    // Searching starts after the leading backslashes to find the end of the
                    // computer name.
                    int nameIndex = share.IndexOf('\\', startIndex: 2);

                    if (nameIndex != -1)
                    {
                        ComputerName = share.Substring(2, nameIndex - 2);

                        // Anything after a further backslash, such as a folder path, is dropped;
                        // only the share name is kept.
                        int shareIndex = share.IndexOf('\\', startIndex: nameIndex + 1);
                        if (shareIndex != -1)
                        {
                            Share = share.Substring(nameIndex + 1, shareIndex - nameIndex - 1);
                        }
                        else
                        {
                            Share = share.Substring(nameIndex + 1);
                        }
                    }
                }
                else
                {
                    // A bare share name is taken to be on this machine.
                    ComputerName = Environment.MachineName;
                    Share = share;
                }
            }

            public string ComputerName { get; private set; }
            public string Share { get; private set; }
        }

        private enum ShareInfoLevel
        {
            /// <summary>
            /// Only levels 2 and 502 are ever requested.
            /// </summary>
            Unknown = 0,
            Level2 = 2,
            Level502 = 502
        }
    }
}
