/*
 * Declares the COM interop types for the ADSI NameTranslate object, which converts a directory
 * object's name from one format to another. ADS_NAME_TYPE_ENUM supplies the format codes, and
 * IADsNameTranslate and NameTranslateClass take them as plain ints. A caller first binds with Init
 * or InitEx, then sets a name with Set or SetEx, and finally reads it back with Get or GetEx in
 * the requested format.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// The values are ADSI format codes and are listed out of numeric order, so a member's position
    /// says nothing about its value.
    /// </summary>
    internal enum ADS_NAME_TYPE_ENUM
    {
        ADS_NAME_TYPE_1779 = 1,
        ADS_NAME_TYPE_CANONICAL = 2,
        ADS_NAME_TYPE_CANONICAL_EX = 10,
        ADS_NAME_TYPE_DISPLAY = 4,
        ADS_NAME_TYPE_DOMAIN_SIMPLE = 5,
        ADS_NAME_TYPE_ENTERPRISE_SIMPLE = 6,
        ADS_NAME_TYPE_GUID = 7,
        ADS_NAME_TYPE_NT4 = 3,
        ADS_NAME_TYPE_SERVICE_PRINCIPAL_NAME = 11,
        ADS_NAME_TYPE_SID_OR_SID_HISTORY_NAME = 12,
        ADS_NAME_TYPE_UNKNOWN = 8,
        ADS_NAME_TYPE_USER_PRINCIPAL_NAME = 9
    }

    /// <summary>
    /// The runtime binds through this exact GUID and these DispIds, so changing either breaks the
    /// calls.
    /// </summary>
    [ComImport]
    [GuidAttribute("B1B272A3-3625-11D1-A3A4-00C04FB950DC")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    internal interface IADsNameTranslate
    {
        /// <summary>
        /// This property is write-only and controls whether translation follows referrals to other
        /// domains.
        /// </summary>
        [DispId(1)]
        int ChaseReferral
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [param: In]
            set;
        }

        /// <summary>
        /// The first argument is an ADSI initialization type, not an ADS_NAME_TYPE_ENUM value, and
        /// Init must run before Set or Get.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Init([In]int lnSetType, [In, MarshalAs(UnmanagedType.BStr)]string bstrADsPath);

        /// <summary>
        /// Works like Init but binds with the supplied user, domain and password.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitEx([In]int lnSetType, [In, MarshalAs(UnmanagedType.BStr)]string bstrADsPath, [In, MarshalAs(UnmanagedType.BStr)]string bstrUserID, [In, MarshalAs(UnmanagedType.BStr)]string
            bstrDomain, [In, MarshalAs(UnmanagedType.BStr)]string bstrPassword);

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Set([In]int lnSetType, [In, MarshalAs(UnmanagedType.BStr)]string bstrADsPath);

        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Get([In]int lnFormatType);

        /// <summary>
        /// Takes a VARIANT holding an array of names, so several names can be translated in one
        /// call.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetEx([In]int lnFormatType, [In, MarshalAs(UnmanagedType.Struct)]object pVar);

        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetEx([In]int lnFormatType);
    }

    /// <summary>
    /// Because of FCanCreate, constructing this class creates the COM object, and each extern
    /// member forwards to it by a DispId that matches the interface.
    /// </summary>
    [ComImport, Guid("274FAE1F-3626-11D1-A3A4-00C04FB950DC"), ClassInterface(ClassInterfaceType.None),
    TypeLibType(TypeLibTypeFlags.FCanCreate)]
    internal class NameTranslateClass : NameTranslate, IADsNameTranslate
    {
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Get([In]int lnFormatType);

        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetEx([In]int lnFormatType);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Init([In]int lnSetType, [In, MarshalAs(UnmanagedType.BStr)]string bstrADsPath);

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void InitEx([In]int lnSetType, [In, MarshalAs(UnmanagedType.BStr)]string bstrADsPath, [In, MarshalAs(UnmanagedType.BStr)]string bstrUserID, [In, MarshalAs(UnmanagedType.BStr)]string
                                              bstrDomain, [In, MarshalAs(UnmanagedType.BStr)]string bstrPassword);

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Set([In]int lnSetType, [In, MarshalAs(UnmanagedType.BStr)]string bstrADsPath);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetEx([In]int lnFormatType, [In, MarshalAs(UnmanagedType.Struct)]object pVar);

        [DispId(1)]
        public virtual extern int ChaseReferral
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [param: In]
            set;
        }
    }
}
