/*
 * Holds a fixed snapshot of a directory entry's id, distinguished name, display text and image
 * index, optionally linked to the presentation it was built from. When it is built from raw
 * values, the Presentation property creates a presentation from the id the first time it is read
 * and keeps it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmeto.DirectoryServices.UI
{
    [Obsolete("Use LocalDirectoryEntryUIInfo from Melmeto.DirectoryServices")]
    public class LocalDirectoryEntryUIInfo
    {
        private readonly Guid m_Id;
        private readonly string m_DistinguishedName;
        private readonly string m_Text;
        private readonly int m_ImageIndex;
        /// <summary>
        /// Not readonly because the Presentation property fills it lazily.
        /// </summary>
        private LocalDirectoryEntryPresentation m_Presentation;

        public LocalDirectoryEntryUIInfo(Guid Id, string distinguishedName, string text, int imageIndex)
        {
            m_Id = Id;
            m_DistinguishedName = distinguishedName;
            m_Text = text;
            m_ImageIndex = imageIndex;
        }

        /// <summary>
        /// Takes the first value of the entry's distinguished-name property, which must be stored
        /// as a List&lt;object&gt; with at least one item, or the cast or First() throws. The
        /// presentation's Type is cast to int to give the image index.
        /// </summary>
        public LocalDirectoryEntryUIInfo(LocalDirectoryEntryPresentation presentation) : this(presentation.LDE.ObjectGuid, ((List<object>)presentation.LDE.PropertyValues[DirectoryAttributes.DistinguishedName]).First().ToString(), presentation.Name, (int)presentation.Type)
        {
            m_Presentation = presentation;
        }

        public Guid Id
        {
            get { return m_Id; }
        }

        public string DistinguishedName
        {
            get { return m_DistinguishedName; }
        }

        public string Text
        {
            get { return m_Text; }
        }

        public int ImageIndex
        {
            get { return m_ImageIndex; }
        }

        public LocalDirectoryEntryPresentation Presentation
        {
            // Looks up the entry by Id only on first access and reuses the result afterwards.
            get { return m_Presentation ?? (m_Presentation = new LocalDirectoryEntryPresentation(LocalDirectoryEntry.Create(Id))); }
        }

        public static explicit operator LocalDirectoryEntryUIInfo(LocalDirectoryEntryPresentation presentation)
        {
            // The cast to object forces a reference comparison, bypassing any user-defined == on
            // the presentation type; a null presentation yields null instead of throwing.
            return (object)presentation != null ? new LocalDirectoryEntryUIInfo(presentation) : null;
        }
    }
}
