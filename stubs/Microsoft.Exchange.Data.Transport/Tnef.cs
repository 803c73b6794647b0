// Stands in for Exchange's TNEF reader and writer (Microsoft.Exchange.Data.ContentTypes.Tnef): reading goes through
// MimeKit's TNEF reader; the writer here writes the TNEF stream (attributes, MAPI property lists, checksums).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Exchange.Data.ContentTypes.Tnef
{
    /// <summary>
    /// Wraps MimeKit's TNEF reader and turns its tags, levels and name ids into the local enums and
    /// structs by casting their numeric values, while TnefWriter builds the byte stream itself.
    /// Copying goes through the pair. WriteAttribute(TnefReader) passes an attribute's raw bytes
    /// through unchanged. WriteProperty(TnefPropertyReader) re-encodes one property from
    /// ReadAllValues, which returns byte arrays for Binary and Object values and one entry per
    /// value of a multi-valued property. The writer's constructor writes the signature and
    /// attachment key, then the version and codepage attributes unless NoStandardAttributes is set;
    /// starting a property before any StartAttribute throws InvalidOperationException. Each
    /// attribute goes out as a level byte, tag, length, value and a 16-bit byte-sum checksum, and
    /// Close flushes the pending attribute and closes the output stream.
    /// </summary>
    public enum TnefAttributeLevel
    {
        Message = 1,
        Attachment = 2
    }

    public enum TnefAttributeTag
    {
        Null = 0,
        From = 0x00008000,
        Subject = 0x00018004,
        DateSent = 0x00038005,
        DateReceived = 0x00038006,
        MessageStatus = 0x00068007,
        MessageClass = 0x00078008,
        MessageId = 0x00018009,
        Body = 0x0002800C,
        Priority = 0x0004800D,
        AttachData = 0x0006800F,
        AttachTitle = 0x00018010,
        AttachMetaFile = 0x00068011,
        AttachCreateDate = 0x00038012,
        AttachModifyDate = 0x00038013,
        DateModified = 0x00038020,
        AttachTransportFilename = 0x00069001,
        AttachRenderData = 0x00069002,
        MapiProperties = 0x00069003,
        MessageProps = 0x00069003,
        RecipientTable = 0x00069004,
        Attachment = 0x00069005,
        TnefVersion = 0x00089006,
        OemCodepage = 0x00069007,
        OriginalMessageClass = 0x00078009
    }

    public enum TnefPropertyType : short
    {
        Unspecified = 0x0000,
        Null = 0x0001,
        I2 = 0x0002,
        Long = 0x0003,
        R4 = 0x0004,
        Double = 0x0005,
        Currency = 0x0006,
        AppTime = 0x0007,
        Error = 0x000A,
        Boolean = 0x000B,
        Object = 0x000D,
        I8 = 0x0014,
        String8 = 0x001E,
        Unicode = 0x001F,
        SysTime = 0x0040,
        ClassId = 0x0048,
        Binary = 0x0102,
        MultiValued = 0x1000
    }

    public enum TnefPropertyId : short
    {
        ReadReceiptRequested = 0x0029,
        MessageClass = 0x001A,
        Subject = 0x0037,
        Body = 0x1000,
        RtfSyncBodyCrc = 0x1006,
        RtfSyncBodyCount = 0x1007,
        RtfSyncBodyTag = 0x1008,
        RtfCompressed = 0x1009,
        RtfSyncPrefixCount = 0x1010,
        RtfSyncTrailingCount = 0x1011,
        BodyHtml = 0x1013,
        RtfInSync = 0x0E1F,
        AttachDataObj = 0x3701,
        AttachFilename = 0x3704,
        AttachMethod = 0x3705,
        AttachLongFilename = 0x3707,
        AttachMimeTag = 0x370E,
        AttachContentId = 0x3712,
        AttachContentLocation = 0x3713,
        InternetCPID = 0x3FDE
    }

    public enum TnefNameIdKind
    {
        Id = 0,
        Name = 1
    }

    /// <summary>The name of a named MAPI property.</summary>
    public struct TnefNameId
    {
        public TnefNameId(Guid propertySetGuid, int id)
            : this()
        {
            PropertySetGuid = propertySetGuid;
            Id = id;
            Kind = TnefNameIdKind.Id;
        }

        public TnefNameId(Guid propertySetGuid, string name)
            : this()
        {
            PropertySetGuid = propertySetGuid;
            Name = name;
            Kind = TnefNameIdKind.Name;
        }

        public Guid PropertySetGuid { get; private set; }
        public int Id { get; private set; }
        public string Name { get; private set; }
        public TnefNameIdKind Kind { get; private set; }
    }

    /// <summary>A MAPI property tag: the id in the high word, the value type in the low word.</summary>
    public struct TnefPropertyTag
    {
        public static readonly TnefPropertyTag BodyHtmlB = new TnefPropertyTag(TnefPropertyId.BodyHtml, TnefPropertyType.Binary);
        public static readonly TnefPropertyTag BodyHtmlW = new TnefPropertyTag(TnefPropertyId.BodyHtml, TnefPropertyType.Unicode);
        public static readonly TnefPropertyTag BodyW = new TnefPropertyTag(TnefPropertyId.Body, TnefPropertyType.Unicode);
        public static readonly TnefPropertyTag RtfCompressed = new TnefPropertyTag(TnefPropertyId.RtfCompressed, TnefPropertyType.Binary);
        public static readonly TnefPropertyTag RtfInSync = new TnefPropertyTag(TnefPropertyId.RtfInSync, TnefPropertyType.Boolean);
        public static readonly TnefPropertyTag InternetCPID = new TnefPropertyTag(TnefPropertyId.InternetCPID, TnefPropertyType.Long);

        readonly int tag;

        public TnefPropertyTag(int tag)
        {
            this.tag = tag;
        }

        public TnefPropertyTag(TnefPropertyId id, TnefPropertyType type)
        {
            tag = ((ushort)id << 16) | (ushort)type;
        }

        public TnefPropertyId Id
        {
            get { return (TnefPropertyId)(short)(tag >> 16); }
        }

        public TnefPropertyType TnefType
        {
            get { return (TnefPropertyType)(short)(tag & 0xFFFF); }
        }

        public TnefPropertyType ValueTnefType
        {
            get { return (TnefPropertyType)((short)(tag & 0xFFFF) & ~(short)TnefPropertyType.MultiValued); }
        }

        public bool IsMultiValued
        {
            get { return (tag & (int)TnefPropertyType.MultiValued) != 0; }
        }

        public bool IsNamed
        {
            get { return (ushort)(tag >> 16) >= 0x8000; }
        }

        public static implicit operator int(TnefPropertyTag tag)
        {
            return tag.tag;
        }

        public override string ToString()
        {
            return tag.ToString("X8");
        }
    }

    /// <summary>Reads the properties of the current MAPI attribute.</summary>
    public sealed class TnefPropertyReader
    {
        readonly TnefReader owner;

        internal TnefPropertyReader(TnefReader owner)
        {
            this.owner = owner;
        }

        MimeKit.Tnef.TnefPropertyReader Inner
        {
            get { return owner.Inner.TnefPropertyReader; }
        }

        public bool ReadNextProperty()
        {
            return Inner.ReadNextProperty();
        }

        public TnefPropertyTag PropertyTag
        {
            get
            {
                var tag = Inner.PropertyTag;
                return new TnefPropertyTag((TnefPropertyId)(short)tag.Id, (TnefPropertyType)(short)tag.TnefType);
            }
        }

        public bool IsNamedProperty
        {
            get { return Inner.IsNamedProperty; }
        }

        public TnefNameId PropertyNameId
        {
            get
            {
                var name = Inner.PropertyNameId;
                return name.Kind == MimeKit.Tnef.TnefNameIdKind.Id
                    ? new TnefNameId(name.PropertySetGuid, name.Id)
                    : new TnefNameId(name.PropertySetGuid, name.Name);
            }
        }

        public object ReadValue()
        {
            return Inner.ReadValue();
        }

        public string ReadValueAsString()
        {
            return Inner.ReadValueAsString();
        }

        public int ReadValueAsInt32()
        {
            return Inner.ReadValueAsInt32();
        }

        public byte[] ReadValueAsBytes()
        {
            return Inner.ReadValueAsBytes();
        }

        /// <summary>Every value of the current property, as the writer needs them.</summary>
        internal List<object> ReadAllValues()
        {
            var values = new List<object>();
            var type = PropertyTag.ValueTnefType;
            if (Inner.IsMultiValuedProperty)
            {
                while (Inner.ReadNextValue())
                {
                    values.Add(ReadOne(type));
                }
            }
            else
            {
                values.Add(ReadOne(type));
            }
            return values;
        }

        object ReadOne(TnefPropertyType type)
        {
            switch (type)
            {
                case TnefPropertyType.Binary:
                case TnefPropertyType.Object:
                    return Inner.ReadValueAsBytes();
                default:
                    return Inner.ReadValue();
            }
        }
    }

    /// <summary>Reads a TNEF stream attribute by attribute, through MimeKit's reader.</summary>
    public sealed class TnefReader : IDisposable
    {
        readonly MimeKit.Tnef.TnefReader inner;
        readonly TnefPropertyReader propertyReader;

        public TnefReader(Stream inputStream)
            : this(inputStream, 1252)
        {
        }

        public TnefReader(Stream inputStream, int defaultMessageCodepage)
        {
            inner = new MimeKit.Tnef.TnefReader(inputStream, defaultMessageCodepage, MimeKit.Tnef.TnefComplianceMode.Loose);
            propertyReader = new TnefPropertyReader(this);
        }

        internal MimeKit.Tnef.TnefReader Inner
        {
            get { return inner; }
        }

        public short AttachmentKey
        {
            get { return inner.AttachmentKey; }
        }

        public bool ReadNextAttribute()
        {
            return inner.ReadNextAttribute();
        }

        public TnefAttributeTag AttributeTag
        {
            get { return (TnefAttributeTag)(int)inner.AttributeTag; }
        }

        public TnefAttributeLevel AttributeLevel
        {
            get { return (TnefAttributeLevel)(int)inner.AttributeLevel; }
        }

        public TnefPropertyReader PropertyReader
        {
            get { return propertyReader; }
        }

        /// <summary>The raw value of the current attribute.</summary>
        internal byte[] ReadAttributeRawValue()
        {
            using (var buffer = new MemoryStream())
            {
                var chunk = new byte[4096];
                int count;
                while ((count = inner.ReadAttributeRawValue(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.Write(chunk, 0, count);
                }
                return buffer.ToArray();
            }
        }

        public void Close()
        {
            inner.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }

    [Flags]
    public enum TnefWriterFlags
    {
        Default = 0,
        NoStandardAttributes = 1
    }

    /// <summary>
    /// Writes a TNEF stream. Properties are collected for the attribute started last and written with their count and
    /// checksum when the next attribute starts or the writer is closed.
    /// </summary>
    public sealed class TnefWriter : IDisposable
    {
        const int TnefSignature = 0x223E9F78;

        readonly Stream output;
        readonly Encoding string8Encoding;
        MemoryStream properties;
        int propertyCount;
        TnefAttributeTag attributeTag;
        TnefAttributeLevel attributeLevel;
        TnefPropertyTag currentTag;
        bool closed;

        public TnefWriter(Stream outputStream, short attachmentKey, int defaultMessageCodepage, TnefWriterFlags flags)
        {
            output = outputStream;
            string8Encoding = Encoding.GetEncoding(defaultMessageCodepage > 0 ? defaultMessageCodepage : 1252);
            var header = new byte[6];
            BitConverter.GetBytes(TnefSignature).CopyTo(header, 0);
            BitConverter.GetBytes(attachmentKey).CopyTo(header, 4);
            output.Write(header, 0, header.Length);
            if ((flags & TnefWriterFlags.NoStandardAttributes) == 0)
            {
                WriteAttribute(TnefAttributeTag.TnefVersion, TnefAttributeLevel.Message, BitConverter.GetBytes(0x00010000));
                WriteAttribute(TnefAttributeTag.OemCodepage, TnefAttributeLevel.Message, BitConverter.GetBytes(string8Encoding.CodePage).Concat(new byte[4]).ToArray());
            }
        }

        /// <summary>Starts an attribute whose MAPI properties follow.</summary>
        public void StartAttribute(TnefAttributeTag tag, TnefAttributeLevel level)
        {
            FlushAttribute();
            attributeTag = tag;
            attributeLevel = level;
            properties = new MemoryStream();
            propertyCount = 0;
        }

        /// <summary>Copies the reader's current attribute as it is.</summary>
        public void WriteAttribute(TnefReader reader)
        {
            FlushAttribute();
            WriteAttribute(reader.AttributeTag, reader.AttributeLevel, reader.ReadAttributeRawValue());
        }

        /// <summary>Copies the reader's current property.</summary>
        public void WriteProperty(TnefPropertyReader reader)
        {
            var tag = reader.PropertyTag;
            if (reader.IsNamedProperty)
            {
                var name = reader.PropertyNameId;
                if (name.Kind == TnefNameIdKind.Id)
                {
                    StartProperty(tag, name.PropertySetGuid, name.Id);
                }
                else
                {
                    StartProperty(tag, name.PropertySetGuid, name.Name);
                }
            }
            else
            {
                StartProperty(tag);
            }
            WriteValues(reader.ReadAllValues());
        }

        public void WriteProperty(TnefPropertyTag tag, object value)
        {
            StartProperty(tag);
            WritePropertyValue(value);
        }

        public void StartProperty(TnefPropertyTag tag)
        {
            BeginProperty(tag);
        }

        public void StartProperty(TnefPropertyTag tag, Guid propertySetGuid, int id)
        {
            BeginProperty(tag);
            WriteRaw(propertySetGuid.ToByteArray());
            WriteInt(0);
            WriteInt(id);
        }

        public void StartProperty(TnefPropertyTag tag, Guid propertySetGuid, string name)
        {
            BeginProperty(tag);
            WriteRaw(propertySetGuid.ToByteArray());
            WriteInt(1);
            var bytes = Encoding.Unicode.GetBytes(name + "\0");
            WriteInt(bytes.Length);
            WriteRaw(bytes);
            Pad(bytes.Length);
        }

        /// <summary>Writes the single value of the property started last.</summary>
        public void WritePropertyValue(object value)
        {
            WriteValues(new List<object> { value });
        }

        void BeginProperty(TnefPropertyTag tag)
        {
            if (properties == null)
            {
                throw new InvalidOperationException("No attribute has been started.");
            }
            currentTag = tag;
            propertyCount++;
            WriteInt((int)tag);
        }

        void WriteValues(IList<object> values)
        {
            var type = currentTag.ValueTnefType;
            bool variable = type == TnefPropertyType.String8 || type == TnefPropertyType.Unicode ||
                            type == TnefPropertyType.Binary || type == TnefPropertyType.Object;
            if (currentTag.IsMultiValued || variable)
            {
                WriteInt(values.Count);
            }
            foreach (var value in values)
            {
                WriteValue(type, value);
            }
        }

        void WriteValue(TnefPropertyType type, object value)
        {
            switch (type)
            {
                case TnefPropertyType.I2:
                    WriteRaw(BitConverter.GetBytes(Convert.ToInt16(value)));
                    Pad(2);
                    break;
                case TnefPropertyType.Long:
                case TnefPropertyType.Error:
                    WriteInt(Convert.ToInt32(value));
                    break;
                case TnefPropertyType.Boolean:
                    WriteInt(Convert.ToBoolean(value) ? 1 : 0);
                    break;
                case TnefPropertyType.R4:
                    WriteRaw(BitConverter.GetBytes(Convert.ToSingle(value)));
                    break;
                case TnefPropertyType.Double:
                    WriteRaw(BitConverter.GetBytes(Convert.ToDouble(value)));
                    break;
                case TnefPropertyType.AppTime:
                    WriteRaw(BitConverter.GetBytes(value is DateTime ? ((DateTime)value).ToOADate() : Convert.ToDouble(value)));
                    break;
                case TnefPropertyType.Currency:
                case TnefPropertyType.I8:
                    WriteRaw(BitConverter.GetBytes(Convert.ToInt64(value)));
                    break;
                case TnefPropertyType.SysTime:
                    WriteRaw(BitConverter.GetBytes(value is DateTime ? ((DateTime)value).ToFileTimeUtc() : Convert.ToInt64(value)));
                    break;
                case TnefPropertyType.ClassId:
                    WriteRaw(((Guid)value).ToByteArray());
                    break;
                case TnefPropertyType.String8:
                case TnefPropertyType.Unicode:
                    {
                        var text = value as string ?? string.Empty;
                        var bytes = (type == TnefPropertyType.Unicode ? Encoding.Unicode : string8Encoding).GetBytes(text + "\0");
                        WriteInt(bytes.Length);
                        WriteRaw(bytes);
                        Pad(bytes.Length);
                        break;
                    }
                default:
                    {
                        var bytes = value as byte[] ?? (value is string ? Encoding.UTF8.GetBytes((string)value) : new byte[0]);
                        WriteInt(bytes.Length);
                        WriteRaw(bytes);
                        Pad(bytes.Length);
                        break;
                    }
            }
        }

        void WriteInt(int value)
        {
            WriteRaw(BitConverter.GetBytes(value));
        }

        void WriteRaw(byte[] bytes)
        {
            properties.Write(bytes, 0, bytes.Length);
        }

        void Pad(int length)
        {
            int padding = (4 - length % 4) % 4;
            WriteRaw(new byte[padding]);
        }

        void FlushAttribute()
        {
            if (properties == null)
            {
                return;
            }
            var value = BitConverter.GetBytes(propertyCount).Concat(properties.ToArray()).ToArray();
            properties = null;
            WriteAttribute(attributeTag, attributeLevel, value);
        }

        void WriteAttribute(TnefAttributeTag tag, TnefAttributeLevel level, byte[] value)
        {
            output.WriteByte((byte)level);
            var head = BitConverter.GetBytes((int)tag).Concat(BitConverter.GetBytes(value.Length)).ToArray();
            output.Write(head, 0, head.Length);
            output.Write(value, 0, value.Length);
            ushort checksum = 0;
            foreach (var b in value)
            {
                checksum += b;
            }
            output.Write(BitConverter.GetBytes(checksum), 0, 2);
        }

        public void Close()
        {
            if (!closed)
            {
                closed = true;
                FlushAttribute();
                output.Flush();
                output.Close();
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
