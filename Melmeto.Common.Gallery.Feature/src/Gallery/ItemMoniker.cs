using System;
using System.IO;

namespace Melmeto.Common.Gallery
{
    /// <summary>
    /// Names one gallery item: the path of its package in a template library folder and the
    /// version of the package it was read at. Stored in policy settings (XML), so it keeps public
    /// read-write properties and a parameterless constructor.
    /// </summary>
    [Serializable]
    public class ItemMoniker : ICloneable, IComparable, IComparable<ItemMoniker>
    {
        public ItemMoniker() { }

        public ItemMoniker(string location)
        {
            Location = location;
        }

        public string Location { get; set; }

        public int Version { get; set; }

        public ItemMoniker Clone()
        {
            return (ItemMoniker)MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>Two monikers name the same item when their locations are the same path.</summary>
        public int CompareTo(ItemMoniker other)
        {
            if (other == null)
                return 1;
            return string.Compare(Normalize(Location), Normalize(other.Location), StringComparison.OrdinalIgnoreCase);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as ItemMoniker);
        }

        private static string Normalize(string location)
        {
            return string.IsNullOrEmpty(location) ? string.Empty : Path.GetFullPath(location);
        }

        public override string ToString()
        {
            return Location;
        }
    }
}
