using System;
using System.Linq;

namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// This class provides a serializable UI friendly Active Directory information
    /// </summary>
    public class LocalDirectoryEntryUIInfo
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalDirectoryEntryUIInfo"/> class.
        /// </summary>
        /// <param name="Id">The unique node id of the object in the directory</param>
        /// <param name="distinguishedName">The canonical distinguished name of node</param>
        /// <param name="text">The UI display name of the node</param>
        /// <param name="imageIndex">The image index of the node. (This is currently defined as an ADObjectPresentationType)</param>
        public LocalDirectoryEntryUIInfo(Guid Id, string distinguishedName, string text, int imageIndex)
        {
            // ImageIndex holds the int value of ADObjectPresentationType.
            m_Id = Id;
            m_DistinguishedName = distinguishedName;
            m_Text = text;
            m_ImageIndex = imageIndex;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalDirectoryEntryUIInfo"/> class using the information in a <see cref="LocalDirectoryEntryPresentationBase"/>
        /// </summary>
        /// <param name="presentation">The presentation object used to populate the class.</param>
        public LocalDirectoryEntryUIInfo(LocalDirectoryEntryPresentationBase presentation)
            : this(
                  presentation.LDE.ObjectGuid, 
                  presentation.LDE.PropertyValues[DirectoryAttributes.DistinguishedName].First().ToString(), 
                  presentation.Name,
                  (int)presentation.Type
                  )
        {
            // Keeps the presentation that was supplied, so Presentation can skip a directory
            // lookup.
            m_Presentation = presentation;
        }

        private readonly Guid m_Id;
        /// <summary>
        /// Gets the Id for the Object
        /// </summary>
        public Guid Id { get { return m_Id; } }

        private readonly string m_DistinguishedName;
        /// <summary>
        /// Gets the distinguished name for the Object
        /// </summary>
        public string DistinguishedName { get { return m_DistinguishedName; } }

        private readonly string m_Text;
        /// <summary>
        /// Gets the UI Text for the Object
        /// </summary>
        public string Text { get { return m_Text; } }

        private readonly int m_ImageIndex;
        /// <summary>
        /// Gets the Image index for the Object
        /// </summary>
        public int ImageIndex { get { return m_ImageIndex; } }

        private LocalDirectoryEntryPresentationBase m_Presentation;
        /// <summary>
        /// Gets the associated <see cref="LocalDirectoryEntryPresentationBase"/> object for this object.
        /// </summary>
        public LocalDirectoryEntryPresentationBase Presentation { get { return m_Presentation ?? (m_Presentation = new LocalDirectoryEntryPresentationBase(LocalDirectoryEntry.Create(Id))); } }

        /// <summary>
        /// Explicit cast from a <see cref="LocalDirectoryEntryPresentationBase"/> object to a <see cref="LocalDirectoryEntryUIInfo"/> object, object
        /// </summary>
        public static explicit operator LocalDirectoryEntryUIInfo(LocalDirectoryEntryPresentationBase presentation)
        {
            // A null presentation gives null rather than throwing.
            if (presentation != null)
                return new LocalDirectoryEntryUIInfo(presentation);
            else
                return null;
        }
    }
}
