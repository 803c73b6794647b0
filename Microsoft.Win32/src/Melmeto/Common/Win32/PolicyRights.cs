/*
 * Resolves an account name to a security identifier (SID), then reads and grants that account's
 * rights in the local security policy through the LSA functions, and adds users to the machine's
 * built-in Administrators group. The constructor finds the SID with two LookupAccountName calls
 * and keeps it in an unmanaged buffer. HasRight and AddRight pass that buffer to LSA, each opening
 * its own policy handle through OpenPolicy and closing it in a finally block. Dispose frees the
 * buffer. The static helpers report whether the current process user is an administrator and which
 * elevation type its token has. They also add a domain user to the Administrators group, falling
 * back from AccountManagement to a DirectoryServices "Add" call.
 */
using System;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using Melmeto.Diagnostics;

namespace Melmeto.Common.Win32
{
    /// <summary>
    /// Owns the unmanaged SID buffer allocated in the constructor, so instances must be disposed to
    /// release it.
    /// </summary>
    public class PolicyRights : IDisposable
    {
        private string _accountName;

        /// <summary>
        /// Start of an unmanaged SID allocated with AllocHGlobal; IntPtr.Zero before allocation,
        /// after a failed lookup and after Dispose.
        /// </summary>
        private IntPtr _sid;

        public string AccountName
        {
            get
            {
                return _accountName;
            }
            
        }

        private IntPtr  Sid
        {
            get
            {
                return _sid;
            }
        }

        public SecurityIdentifier SecurityIdentifier
        {
            get
            {
                // Builds a new managed SecurityIdentifier on each access by reading the binary SID
                // at the buffer.
                return new SecurityIdentifier(Sid);
            }
        }

        public PolicyRights(string accountName)
        {
            _accountName = accountName;
            // Figure out how big a buffer we need for the
            // security identifier
            int sidBufferSize = 0;
            StringBuilder domainName = new StringBuilder();
            int nameSize = 0;
            int accountType = 0;

            // First call with a zero-size buffer and a null SID pointer. Its result is ignored; it
            // is made only so that sidBufferSize and nameSize come back holding the sizes the real
            // lookup needs.
            NativeMethods.LookupAccountName (string.Empty, AccountName, _sid, ref sidBufferSize, domainName, ref nameSize,
                    ref accountType);

            // Sizes the domain buffer and SID buffer from the lengths reported by the first call.
            domainName = new StringBuilder(nameSize);
            _sid = Marshal.AllocHGlobal(sidBufferSize);
            bool success = NativeMethods.LookupAccountName (
                string.Empty, accountName, _sid, ref sidBufferSize, domainName, ref nameSize, ref accountType);

            // The constructor throws on failure, so no object is returned to dispose; freeing here
            // is the only release of this buffer.
            if (!success)
            {
                int lookupError = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(_sid);
                _sid = IntPtr.Zero;
                throw new Win32Exception(lookupError);
            }
        }

        public static bool IsAdministrator()
        {
            var wi = WindowsIdentity.GetCurrent();
            return (new WindowsPrincipal(wi)).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Uses the same two-call pattern: the first GetTokenInformation call has a null buffer of
        /// length 0, and its return value is ignored. It serves only to fill in the needed length.
        /// </summary>
        public static NativeMethods.TOKEN_ELEVATION_TYPE GetProcessTokenElevationType()
        {
            uint neededTokenInformationLength = 0;
            var identity = WindowsIdentity.GetCurrent();

            NativeMethods.GetTokenInformation(identity.Token,
                NativeMethods.TOKEN_INFORMATION_CLASS.TokenElevationType,
                IntPtr.Zero, neededTokenInformationLength, out neededTokenInformationLength);

            IntPtr tokenInformation = Marshal.AllocHGlobal((int) neededTokenInformationLength);

            try
            {
                if (!NativeMethods.GetTokenInformation(identity.Token,
                    NativeMethods.TOKEN_INFORMATION_CLASS.TokenElevationType,
                    tokenInformation, neededTokenInformationLength, out neededTokenInformationLength))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                else
                {
                    unsafe
                    {
                        // Reads the first four bytes of the returned buffer as an Int32 and casts
                        // them to the enum; this needs the assembly compiled with unsafe code
                        // enabled.
                        return (NativeMethods.TOKEN_ELEVATION_TYPE) (*(Int32*) tokenInformation.ToPointer());
                    }
                }
            }
            finally
            {
                // Runs on both success and the Win32Exception path, so the buffer and the identity
                // are released either way.
                Marshal.FreeHGlobal(tokenInformation);
                identity.Dispose();
            }
        }

        /// <summary>
        /// Passes a zeroed system-name string and zeroed object attributes to LsaOpenPolicy. It
        /// converts the NTSTATUS to a Win32 code and throws on any non-zero value. The caller owns
        /// the returned handle and must pass it to LsaClose.
        /// </summary>
        private IntPtr OpenPolicy (NativeMethods.LSA_AccessPolicy accessMask)
        {
            var localSystemName = new NativeMethods.LSA_UNICODE_STRING();
            var pLocalSystemName = IntPtr.Zero;
            var objectAttributes = new NativeMethods.LSA_OBJECT_ATTRIBUTES();
            objectAttributes.Length = 0;
            objectAttributes.RootDirectory = IntPtr.Zero;
            objectAttributes.Attributes = 0;
            objectAttributes.SecurityDescriptor = IntPtr.Zero;
            objectAttributes.SecurityQualityOfService = IntPtr.Zero;

            var ntsResult = NativeMethods.LsaOpenPolicy(ref localSystemName, ref objectAttributes, (int) accessMask, out pLocalSystemName);
            var winErrorCode = NativeMethods.LsaNtStatusToWinError(ntsResult);
            if (winErrorCode != 0)
            {
                throw new Win32Exception((int) winErrorCode);
            }
            return pLocalSystemName;
        }

        /// <summary>
        /// Lists the rights assigned to this account's SID and returns true if one matches
        /// rightName. The match uses string ==, so it is case-sensitive: "seservicelogonright"
        /// would not match "SeServiceLogonRight".
        /// </summary>
        public bool HasRight(string rightName)
        {
            bool hasRight = false;
            IntPtr localPolicyHandle = OpenPolicy(NativeMethods.LSA_AccessPolicy.POLICY_LOOKUP_NAMES);

            try
            {
                long countOfRights = 0;
                IntPtr ptrRightList;
                long result = NativeMethods.LsaNtStatusToWinError(
                    NativeMethods.LsaEnumerateAccountRights(localPolicyHandle, Sid, out ptrRightList, out countOfRights));
                
                if (result == 0)
                {
                    try
                    {
                        // LSA returns a contiguous array of LSA_UNICODE_STRING structs. The loop
                        // steps the address by one struct size per entry until countOfRights
                        // entries are read or a match is found.
                        long currentPtr = ptrRightList.ToInt64();
                        
                        for (long i = 0; i < countOfRights; i++)
                        {
                            var lsaStringRight =
                                (NativeMethods.LSA_UNICODE_STRING)
                                Marshal.PtrToStructure(new IntPtr(currentPtr), typeof (NativeMethods.LSA_UNICODE_STRING));

                            var convertedRight = Marshal.PtrToStringAuto(lsaStringRight.Buffer);

                            if (convertedRight == rightName)
                            {
                                hasRight = true;
                                break;
                            }
                            
                            currentPtr += Marshal.SizeOf(lsaStringRight);
                        }
                    }
                    finally
                    {
                        // Releases the LSA-allocated array whether the loop finishes, breaks on a
                        // match or throws.
                        NativeMethods.LsaFreeMemory(ptrRightList);
                    }
                }
                // ERROR_FILE_NOT_FOUND (2) means the account holds no rights at all.
                else if (result != 2)
                {
                    throw new Win32Exception((int) result);
                }
            }
            finally
            {
                NativeMethods.LsaClose(localPolicyHandle);
            }

            return hasRight;
        }

        /// <summary>
        /// Grants one right to this account's SID. It opens the policy with POLICY_ALL_ACCESS,
        /// unlike the lookup-only access HasRight uses.
        /// </summary>
        public void AddRight(string rightName)
        {
            IntPtr localPolicyHandle = OpenPolicy(NativeMethods.LSA_AccessPolicy.POLICY_ALL_ACCESS);

            try
            {
                var rightsArray = new NativeMethods.LSA_UNICODE_STRING[1];
                rightsArray[0] = new NativeMethods.LSA_UNICODE_STRING();
                rightsArray[0].Buffer = Marshal.StringToHGlobalUni(rightName);
                // Length is in bytes without a terminator and MaximumLength adds one character.
                // For "SeServiceLogonRight" (19 characters) they are 38 and 40.
                rightsArray[0].Length = (ushort) (rightName.Length*+UnicodeEncoding.CharSize);
                rightsArray[0].MaximumLength = (ushort) ((rightName.Length + 1)*UnicodeEncoding.CharSize);
                long result = NativeMethods.LsaNtStatusToWinError(
                    NativeMethods.LsaAddAccountRights(localPolicyHandle, Sid, rightsArray, 1));
                // The unmanaged string is freed right after the call, before the result is
                // checked, so it is released on an error result too.
                Marshal.FreeHGlobal(rightsArray[0].Buffer);

                if (result != 0)
                {
                    throw new Win32Exception((int) result);
                }
            }
            finally
            {
                NativeMethods.LsaClose(localPolicyHandle);
            }
        }

        /// <summary>
        /// Names of LSA rights, for use with HasRight and AddRight.
        /// </summary>
        public struct Rights
        {
            public static readonly string SE_LOGON_SERVICE = "SeServiceLogonRight";
        }

        public static void AddUserToLocalAdministratorGroup(string logonIdentity)
        {
            ExDebug.Print("pr",()=> "AddUserToLocalAdministratorGroup " + logonIdentity);

            using (var machineContext = new PrincipalContext(ContextType.Machine))
            using (var domainContext = new PrincipalContext(ContextType.Domain))
            {
                // Finds the Administrators group by its well-known SID rather than by a name,
                // which can differ between machines.
                var sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

                var group = GroupPrincipal.FindByIdentity(machineContext, IdentityType.Sid, sid.ToString());

                if (group == null)
                {
                    throw new InvalidOperationException("Unable to obtain machine admin account");
                }

                // Tries the value as a user principal name first, then as a SAM account name; only
                // if both miss is the user reported as not found.
                var user = UserPrincipal.FindByIdentity(domainContext, IdentityType.UserPrincipalName, logonIdentity)
                           ?? UserPrincipal.FindByIdentity(domainContext, IdentityType.SamAccountName, logonIdentity);

                if (user == null)
                {
                    throw new NoMatchingPrincipalException(string.Format("The user '{0}' could not be found", logonIdentity));
                }

                bool userAlreadyAdded;

                try
                {
                    // Both helpers return true when they add the user, so the negation marks the
                    // case where the user was already a member. A PrincipalOperationException from
                    // the AccountManagement route makes the DirectoryServices route run instead.
                    userAlreadyAdded = !AddUserToGroupViaAccountManagement(group, user);
                }
                catch (PrincipalOperationException)
                {
                    userAlreadyAdded = !AddUserToGroupViaDirectoryServices(group, user);
                }

                if (userAlreadyAdded)
                {
                    ExDebug.Print("pr", () => logonIdentity + " is already a local admin. (The specified account name is already a member of the group. (Exception from HRESULT: 0x80070562)");
                }
            }
        }

        /// <summary>
        /// Adds the domain account (domain\userName) to the local Administrators group.
        /// </summary>
        public void AddUserToLocalAdministratorGroup(string domain, string userName)
        {
            // Joins the parts with a backslash, for example "CORP" and "svc" become "CORP\svc",
            // and passes that string to the static overload.
            AddUserToLocalAdministratorGroup(domain + "\\" + userName);
        }

        #region Private methods
        /// <summary>
        /// Adds the user through the group's underlying DirectoryEntry. It returns true on success
        /// and false when the COM error shows the user is already present; any other error is
        /// thrown.
        /// </summary>
        private static bool AddUserToGroupViaDirectoryServices(GroupPrincipal group, UserPrincipal user)
        {
            var userAdded = false;

            var directoryEntry = group.GetUnderlyingObject() as DirectoryEntry;

            if (directoryEntry == null)
            {
                throw new InvalidOperationException(
                    string.Format("Unable to obtain directory entry for group '{0}'", @group.DisplayName));
            }

            var userSid = user.Sid;

            var objectPath = string.Format("WinNT://{0}", userSid);

            try
            {
                directoryEntry.Invoke("Add", new object[] { objectPath });
                userAdded = true;
            }
            catch (DirectoryServicesCOMException excep)
            {
                if (!IsObjectAlreadyExistsException(excep))
                {
                    throw;
                }
            }
            catch (System.Reflection.TargetInvocationException excep)
            {
                // If an exception is thrown on invoke, type information may not be reported correctly
                // so we need to reference the inner exception directly instead
                var innerExcep = excep.InnerException as System.Runtime.InteropServices.COMException;

                // Invoke wraps COM failures in TargetInvocationException. An inner exception that
                // is not a COMException, or that carries any other code, is rethrown as
                // InvalidOperationException.
                if (innerExcep == null || !IsObjectAlreadyExistsException(innerExcep))
                {
                    throw new InvalidOperationException(excep.InnerException.Message, excep.InnerException);
                }
            }

            return userAdded;
        }

        private static bool IsObjectAlreadyExistsException(System.Runtime.InteropServices.COMException ex)
        {
            // Compares the COM error code to this single HRESULT; unchecked allows the value,
            // which does not fit in a signed int, to be cast.
            return (ex.ErrorCode == unchecked((int)0x80070562));
        }

        private static bool AddUserToGroupViaAccountManagement(GroupPrincipal group, UserPrincipal user)
        {
            var userAdded = false;

            // The Contains check means a user who is already a member returns false without
            // calling Save. Save is what commits the Add to the store.
            if (!group.Members.Contains(user))
            {
                group.Members.Add(user);
                group.Save();
                userAdded = true;
            }

            return userAdded;
        }
        
        public void Dispose()
        {
            // Zeroing the pointer after freeing makes a second Dispose call pass IntPtr.Zero,
            // which FreeHGlobal ignores.
            Marshal.FreeHGlobal(_sid);
            _sid = IntPtr.Zero;
        }
        #endregion
    }
}
