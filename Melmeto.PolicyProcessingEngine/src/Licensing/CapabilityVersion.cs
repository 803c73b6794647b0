using System;
using System.Reflection;
using System.Xml.Serialization;

namespace Melmeto.Licensing
{
    /// <summary>
    /// Major and minor version of a capability, taken from its assembly; a licence covers a
    /// capability up to the major version it names.
    /// </summary>
    [Serializable]
    public class CapabilityVersion
    {
        public CapabilityVersion()
        {
        }

        public CapabilityVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        public CapabilityVersion(Assembly assembly)
            : this(assembly.GetName().Version.Major, assembly.GetName().Version.Minor)
        {
        }

        [XmlAttribute]
        public int Major { get; set; }

        [XmlAttribute]
        public int Minor { get; set; }

        public override string ToString()
        {
            return string.Format("{0}.{1}", Major, Minor);
        }
    }
}
