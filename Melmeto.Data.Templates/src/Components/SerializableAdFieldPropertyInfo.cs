/*
 * Plain copy of an AdFieldPropertyInfo's name, directory attribute, type, syntax and user property
 * settings in a form XML serialization can write.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Xml.Serialization;

namespace Melmeto.Data.Templates.Components
{
    [Serializable]
    public class SerializableAdFieldPropertyInfo
    {
        public SerializableAdFieldPropertyInfo()
        {
        }

        public SerializableAdFieldPropertyInfo(AdFieldPropertyInfo propInfo)
        {
            Name = propInfo.Name;
            ADField = propInfo.ADField;
            Type = propInfo.Type;
            Syntax = propInfo.Syntax;
            UserProperty = propInfo.UserProperty;
            UserPropertySource = propInfo.UserPropertySource;
        }

        public string Name { get; set; }

        public string ADField { get; set; }

        /// <summary>
        /// Type itself is not serialized, so it travels as its full name through Type.ToString and
        /// Type.GetType; a name that does not resolve from the calling assembly or mscorlib gives a
        /// null Type.
        /// </summary>
        public string TypeString
        {
            get
            {
                return Type.ToString();
            }
            set
            {
                Type = System.Type.GetType(value);
            }
        }

        [XmlIgnore]
        public Type Type { get; set; }

        public ActiveDirectorySyntax Syntax { get; set; }

        public string UserProperty { get; set; }

        public string UserPropertySource { get; set; }
    }
}
