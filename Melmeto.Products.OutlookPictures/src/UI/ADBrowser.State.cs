/*
 * The browser's state: the busy states, where the scan starts (LDESearchRoot, shared with the name
 * matching in UserWrapper), the chosen domain controller and the forest's controllers, the scan and
 * display options, and the image options photos are written with (Parms).
 */
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using DevExpress.XtraBars.Ribbon;
using Melmeto.DirectoryServices;

namespace Melmeto.Products.OutlookPictures.UI
{
    public partial class ADBrowser : RibbonForm
    {
        /// <summary>
        /// What the browser is doing; anything but Idle disables the commands (SetupButtons).
        /// </summary>
        public enum BusyState
        {
            Idle,
            Scanning,
            Stopping,
            Deleting,
            CopyFilesIn,
            CopyFilesOut,
            Error
        }

        private static string _currentDC = string.Empty;

        /// <summary>
        /// The container or domain the scan searches and names are matched in.
        /// </summary>
        public static LocalDirectoryEntry LDESearchRoot
        {
            get;
            set;
        }

        /// <summary>
        /// The forest's domain controllers, read once by SetWarningMultiDC.
        /// </summary>
        public static List<DomainController> DomainControllers
        {
            get { return _domainControllers; }
            set { _domainControllers = value; }
        }
        private static List<DomainController> _domainControllers = new List<DomainController>();

        /// <summary>
        /// Whether the scan includes the containers below the search root.
        /// </summary>
        public bool IncludeSubfolders
        {
            get;
            set;
        }

        /// <summary>
        /// Whether disabled accounts are listed.
        /// </summary>
        public bool ShowDisabled
        {
            get;
            set;
        }

        public DisplayUsersWithOrWithoutPhotoOptions DisplayUsersWithOrWithoutPhoto
        {
            get;
            set;
        }

        /// <summary>
        /// The size, fit/fill, greyscale and format options photos are written with.
        /// </summary>
        public PictureParms Parms
        {
            get { return _parms; }
        }
        private readonly PictureParms _parms = new PictureParms();
    }
}
