using System;
using System.IO;
using System.Reflection;

namespace Melmeto.IO.Obsolete
{
    /// <summary>
    /// Value class in an indexed record
    /// </summary>
    [Obsolete]
    public class IndexRecordValue : Attribute
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iPosition">Index into from beginning of record</param>
        /// <param name="typ">Type to serialize as</param>
        public IndexRecordValue(int iPosition, Type typ)
        {
            // The position is stored but never read by Serialize or Deserialize, so record layout
            // depends on the order the caller invokes them.
            m_iPos = iPosition;
            m_typ = typ;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iPosition">Index into from beginning of record</param>
        public IndexRecordValue(int iPosition)
        {
            // This overload leaves the serialization type at its field default, which none of the
            // switches accept, so SerializationType must be set before use.
            m_iPos = iPosition;
        }

        /// <summary>
        /// Index into record
        /// </summary>
        public int IndexPosition
        {
            get
            {
                return m_iPos;
            }
        }

        /// <summary>
        /// PropertyInfo of this property
        /// </summary>
        public PropertyInfo PropInfo
        {
            // Must be assigned before Serialize or Deserialize, which dereference it without a
            // null check.
            get;
            set;
        }

        /// <summary>
        /// Type to serialize as
        /// </summary>
        public Type SerializationType
        {
            get
            {
                return m_typ;
            }
            set
            {
                m_typ = value;
            }
        }

        /// <summary>
        /// Size of serialized value
        /// </summary>
        public int SizeOf
        {
            get
            {
                // Matching uses the full type name, so only these five primitive types have a
                // size; any other type throws.
                switch (this.SerializationType.ToString())
                {
                    case "System.Byte":
                        return 1;
                    case "System.Int16":
                        return 2;
                    case "System.Int32":
                        return 4;
                    case "System.Int64":
                        return 8;
                    case "System.DateTime":
                        // DateTime is stored as the 64-bit value from ToBinary, hence 8 bytes.
                        return 8;
                }

                throw new ArgumentException(String.Format("Cannot get size of type {0}", SerializationType));
            }
        }

        /// <summary>
        /// Deserialize from stream
        /// </summary>
        /// <param name="br"></param>
        public void Deserialize(BinaryReader br, object item)
        {
            object val;
            // Each case reads exactly SizeOf bytes for the same type, so SizeOf and this switch
            // must stay in step.
            switch (this.SerializationType.ToString())
            {
                case "System.Byte":
                    val = br.ReadByte();
                    break;
                case "System.Int16":
                    val = br.ReadInt16();
                    break;
                case "System.Int32":
                    val = br.ReadInt32();
                    break;
                case "System.Int64":
                    val = br.ReadInt64();
                    break;
                case "System.DateTime":
                    // FromBinary reverses the ToBinary call in Serialize, keeping the DateTime
                    // kind across a round trip.
                    val = DateTime.FromBinary(br.ReadInt64());
                    break;
                default:
                    throw new ArgumentException(String.Format("Cannot deserialize type {0}", SerializationType));
            }

            // The property type must accept the boxed value as read, for example an Int32 property
            // for "System.Int32"; no conversion happens here.
            PropInfo.SetValue(item, val, null);
        }

        /// <summary>
        /// Serialize to stream
        /// </summary>
        /// <param name="bw"></param>
        public void Serialize(BinaryWriter bw, object item)
        {
            // Values pass through Convert, so a property wider than the serialized type throws
            // OverflowException when out of range, e.g. 300 to System.Byte.
            object val = PropInfo.GetValue(item, null);
            switch (this.SerializationType.ToString())
            {
                case "System.Byte":
                    bw.Write(Convert.ToByte(val)); 
                    break;
                case "System.Int16":
                    bw.Write(Convert.ToInt16(val));
                    break;
                case "System.Int32":
                    bw.Write(Convert.ToInt32(val));
                    break;
                case "System.Int64":
                    bw.Write(Convert.ToInt64(val));
                    break;
                case "System.DateTime":
                    // A direct cast, so the property must hold a DateTime; unlike the integer
                    // cases, no conversion is attempted.
                    bw.Write(((DateTime)val).ToBinary());
                    break;
                default:
                    throw new ArgumentException(String.Format("Cannot serialize type {0}", SerializationType));
            }
        }

        private readonly int m_iPos;
        /// <summary>
        /// This default is not one of the serializable types, so SizeOf, Serialize and Deserialize
        /// throw until a real type is set.
        /// </summary>
        private Type m_typ = typeof(IndexRecordValue);
    }

    /// <summary>
    /// Key class in an indexed record 
    /// </summary>
    [Obsolete]
    public class IndexRecordKey : IndexRecordValue
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="typ">Type this value should serialize as</param>
        public IndexRecordKey(Type typ)
            : base(0, typ)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public IndexRecordKey()
            : base(0)
        {
        }
    }
}
