namespace Melmeto.ManagementConsole
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Represents a collection of images available in the snap-in
    /// </summary>
    public sealed class SnapInImageList : ICollection<Image>
    {
        ImageList m_ImageList;

        /// <summary>
        /// Initializes a new instance of the SnapInImageList class.
        /// </summary>
        public SnapInImageList()
        {
            m_ImageList = new ImageList();
            // Images are kept at 32-bit color depth so their alpha channel is preserved.
            m_ImageList.ColorDepth = ColorDepth.Depth32Bit;
        }

        /// <summary>
        /// Adds an icon to the snap-in image list
        /// </summary>
        /// <param name="value"></param>
        public void Add(Icon value)
        {
            // The icon is converted into the image list at its fixed size.
            m_ImageList.Images.Add(value);
        }

        internal ImageList ImageList
        {
            get { return m_ImageList; }
        }

        public Image this[int index]
        {
            get { return m_ImageList.Images[index]; }
            set { m_ImageList.Images[index] = value; }
        }


        #region ICollection<Image> Members

        public void Add(Image item)
        {
            m_ImageList.Images.Add(item);
        }

        public void Clear()
        {
            m_ImageList.Images.Clear();
        }

        public bool Contains(Image item)
        {
            // The list stores copies of added images, so no instance held by a caller is ever contained.
            return false;
        }

        public void CopyTo(Image[] array, int arrayIndex)
        {
            ((System.Collections.ICollection)m_ImageList.Images).CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return m_ImageList.Images.Count; }
        }

        public bool IsReadOnly
        {
            // This reflects the underlying image collection rather than a fixed value.
            get { return m_ImageList.Images.IsReadOnly; }
        }

        public bool Remove(Image item)
        {
            // As in Contains, no instance held by a caller is ever in the list, so none is removed.
            return false;
        }

        #endregion

        #region IEnumerable<Image> Members

        public IEnumerator<Image> GetEnumerator()
        {
            // The images are read from the ImageList, so each item returned is a copy of a stored
            // image.
            foreach (var childImage in m_ImageList.Images)
            {
                yield return (Image)childImage;
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
