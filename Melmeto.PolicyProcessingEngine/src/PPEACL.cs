/*
 * Defines an access control list as a serializable list of entries, where each entry pairs a
 * PPEAccess value with a LocalDirectoryEntry.
 */
using System;
using System.Collections.Generic;
using Melmeto.DirectoryServices;
using Melmeto.Common.DatePatterns;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Adds nothing to List, so entries keep insertion order and duplicates are allowed.
    /// </summary>
    [Serializable()]
    public class PPEACL : List<PPEACLEntry>
    {
        public PPEACL()
            : base()
        {
        }
    }

    [Serializable()]
    public class PPEACLEntry
    {
        #region Fields

        PPEAccess _access;
        LocalDirectoryEntry _directoryEntry;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves the access at its default and the directory entry null, so callers or serializers
        /// can create an entry and fill it through the setters.
        /// </summary>
        public PPEACLEntry()
            : base()
        {
        }

        /// <summary>
        /// Both values are stored as given, without any null check.
        /// </summary>
        public PPEACLEntry(PPEAccess access, LocalDirectoryEntry directoryEntry)
        {
            _access = access;
            _directoryEntry = directoryEntry;
        }

        #endregion Constructors

        #region Properties

        public PPEAccess Access
        {
            get { return _access; }
            set { _access = value; }
        }

        public LocalDirectoryEntry DirectoryEntry
        {
            get { return _directoryEntry; }
            set { _directoryEntry = value; }
        }

        #endregion Properties
    }
}
