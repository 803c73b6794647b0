/*
 * Records one mailbox's local name, domain and location, stamped with a process-wide serial number
 * and a tick-count time taken when it is built, and writes that record to XML (reading it back is
 * not supported). UserAge and DomainPopularity are small immutable records that sort by creation
 * tick count and by a count, ascending. UserAge and CategorizerItemEventArgs each carry an Int64
 * serial, the same kind of number CategorizerData hands out, so a lookup by serial can reach a
 * CategorizerData item.
 */
using System;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

using Melmeto.Diagnostics;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// A class used to maintain persistent information about mailbox categorization
    /// </summary>
    public class CategorizerData : IXmlSerializable
    {
        #region _serialBase Field
        /// <summary>
        /// Shared by every instance across all threads and starts at 0, so the first populated
        /// object gets serial 1.
        /// </summary>
        static long _serialBase;
        #endregion _serialBase Field

        /// <summary>
        /// Create an empty categorizer data object. Intended for use by the serializer
        /// </summary>
        public CategorizerData()
        {
            // The serializer's constructor sets nothing, so Serial stays 0, a value no populated
            // instance receives, and every other property keeps its default.
            ExDebug.Print("cat.data",
                delegate()
                {
                    String result = String.Concat(
                        "+CategorizerData"
                    );
                    return result;
                }
            );
        }

        /// <summary>
        /// Create an populated categorizer data object.
        /// </summary>
        /// <param name="localName"></param>
        /// <param name="domain"></param>
        /// <param name="location"></param>
        public CategorizerData(String localName, String domain, MailboxLocation location)
        {
            ExDebug.Print("cat.data",
                delegate()
                {
                    // Concatenating the anonymous object uses its generated ToString, which prints
                    // the three arguments as name = value pairs inside braces.
                    String result = String.Concat(
                        "+CategorizerData ",
                        (new { localName, domain, location })
                    );
                    return result;
                }
            );
            // Interlocked.Increment returns the new value atomically, so constructors running at
            // the same time still get distinct serials.
            Serial = Interlocked.Increment(ref _serialBase);
            // TickCount is milliseconds since system start as an Int32. It wraps to negative after
            // about 24.9 days, so a later stamp can compare as smaller than an earlier one.
            CacheTime = System.Environment.TickCount;
            LocalName = localName;
            Domain = domain;
            MailboxLocation = location;
        }

        #region CacheTime Property
        public int CacheTime { get; private set; }
        #endregion CacheTime Property

        #region Domain Property
        public String Domain { get; private set; }
        #endregion Domain Property

        #region LocalName Property
        public String LocalName { get; private set; }
        #endregion LocalName Property

        #region MailboxLocation Property
        /// <summary>
        /// Unlike the other properties, this one can be reassigned after construction by code in
        /// the same assembly.
        /// </summary>
        public MailboxLocation MailboxLocation { get; internal set; }
        #endregion MailboxLocation Property

        #region Properties Property
        /// <summary>
        /// A null value makes WriteXml leave out the Properties element entirely, while an empty
        /// array writes an empty Properties element.
        /// </summary>
        public Object[] Properties { get; set; }
        #endregion Properties Property

        #region Serial Property
        /// <summary>
        /// An unique integer assigned to this item at creation-time. This allows additional
        /// items (eg associated with alias entries) to be looked up.
        /// </summary>
        public long Serial { get; private set; }
        #endregion Serial Property

        #region CategorizerData Serialization
        XmlSchema IXmlSerializable.GetSchema()
        {
            // Returning null is the expected answer for IXmlSerializable.GetSchema.
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Deserializing this type with XmlSerializer always throws, so the XML form can only
            // be written.
            throw new NotSupportedException();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            ExDebug.Print("cat.data",
                delegate()
                {
                    String result = String.Concat(
                        "WriteXml"
                    );
                    return result;
                }
            );
            // When XmlSerializer drives WriteXml it has already written its own root element, so
            // this CategorizerData element ends up nested inside it, with Serial as an attribute
            // and the remaining values as child elements.
            writer.WriteStartElement("CategorizerData");
            writer.WriteStartAttribute("Serial");
            writer.WriteValue(Serial);
            writer.WriteEndAttribute();
            writer.WriteStartElement("MailboxLocation");
            writer.WriteValue(MailboxLocation.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("CacheTime");
            writer.WriteValue(CacheTime);
            writer.WriteEndElement();
            writer.WriteStartElement("LocalName");
            writer.WriteValue(LocalName);
            writer.WriteEndElement();
            writer.WriteStartElement("Domain");
            writer.WriteValue(Domain);
            writer.WriteEndElement();
            if (Properties != null)
            {
                WriteXmlProperties(writer);
            }
            // Closes the CategorizerData element opened at the top of WriteXml.
            writer.WriteEndElement();   // End data
        }

        private void WriteXmlProperties(XmlWriter writer)
        {
            ExDebug.Print("cat.data",
                delegate()
                {
                    String result = String.Concat(
                        "WriteXmlProperties"
                    );
                    return result;
                }
            );
            writer.WriteStartElement("Properties");
            foreach (Object value in Properties)
            {
                writer.WriteStartElement("Property");
                // A null entry still writes an empty Property element with no PropertyType
                // attribute, so each entry keeps its position in the list.
                if (value != null)
                {
                    writer.WriteStartAttribute("PropertyType");
                    // The full type name goes with the text so a reader can tell how to read it
                    // back; for example, the boxed Int32 5 becomes a Property element with
                    // PropertyType System.Int32 and text 5.
                    writer.WriteValue(value.GetType().FullName);
                    writer.WriteEndAttribute();
                    writer.WriteValue(value);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        #endregion CategorizerData Serialization
    }

    /// <summary>
    /// Each UserAge item contains age information, 
    /// for the user referenced by a CategorizerData serial number
    /// </summary>
    public class UserAge : IComparable<UserAge>
    {
        /// <summary>
        /// Holds the tick-count creation time and serial of a CategorizerData entry under a name,
        /// so entries can be ordered by age.
        /// </summary>
        public UserAge(String name, Int32 creationTime, Int64 serial)
        {
            ExDebug.Print("cat.age",
                delegate()
                {
                    String result = String.Concat(
                        "+UserAge ",
                        (new { name, creationTime, serial })
                    );
                    return result;
                }
            );
            Name = name;
            CreationTime = creationTime;
            Serial = serial;
        }

        #region CreationTime Property
        public Int32 CreationTime { get; private set; }
        #endregion CreationTime Property

        #region Name Property
        public String Name { get; private set; } 
        #endregion Name Property

        #region Serial Property
        public Int64 Serial { get; private set; }
        #endregion Serial Property

        #region IComparable<UserAge> Members
        public Int32 CompareTo(UserAge other)
        {
            ExDebug.Print("cat.age",
                delegate()
                {
                    String result = String.Concat(
                        "CompareTo"
                    );
                    return result;
                }
            );
            // Orders by CreationTime ascending, so sorting puts the oldest stamp first and equal
            // stamps compare as 0. A null other throws NullReferenceException. Because the times
            // come from a wrapping tick count, an entry created after a wrap sorts ahead of older
            // ones.
            return CreationTime.CompareTo(other.CreationTime);
        }
        #endregion
    }

    /// <summary>
    /// Each DomainPopularity item contains count information about a domain
    /// </summary>
    public class DomainPopularity : IComparable<DomainPopularity>
    {
        /// <summary>
        /// Pairs a domain name with a count; nothing here changes the count after construction.
        /// </summary>
        public DomainPopularity(String domainName, Int32 popularity)
        {
            ExDebug.Print("cat.dompop",
                delegate()
                {
                    String result = String.Concat(
                        "+DomainPopularity ",
                        (new { domainName, popularity })
                    );
                    return result;
                }
            );
            DomainName = domainName;
            Popularity = popularity;
        }

        #region DomainName Property
        public String DomainName { get; private set; }
        #endregion DomainName Property

        #region Popularity Property
        public Int32 Popularity { get; private set; }
        #endregion Popularity Property

        #region IComparable<DomainPopularity> Members
        public Int32 CompareTo(DomainPopularity other)
        {
            ExDebug.Print("cat.dompop",
                delegate()
                {
                    String result = String.Concat(
                        "CompareTo"
                    );
                    return result;
                }
            );
            // Ascending by Popularity: 3 against 7 gives a negative result, so a sort puts the
            // least popular domain first. A null other throws NullReferenceException.
            return Popularity.CompareTo(other.Popularity);
        }
        #endregion IComparable<DomainPopularity> Members
    }

    /// <summary>
    /// A custom event argument derived class, used to visit specific Serial-numbered values
    /// </summary>
    public class CategorizerItemEventArgs : EventArgs
    {
        /// <summary>
        /// Fixed once at construction, so every handler that receives the same args sees the same
        /// serial.
        /// </summary>
        private readonly Int64 _serial;

        /// <summary>
        /// Create the event args containing serial number
        /// </summary>
        /// <param name="serial">The serial number</param>
        public CategorizerItemEventArgs(Int64 serial)
        {
            ExDebug.Print("cat.args",
                delegate()
                {
                    String result = String.Concat(
                        "+CategorizerItemEventArgs ",
                        serial
                    );
                    return result;
                }
            );
            _serial = serial;
        }

        /// <summary>
        /// The serial number we are visiting
        /// </summary>
        public Int64 Serial
        {
            get { return _serial; }
        }
    }
}
