/*
 * Holds the header that opens each OfficeArt record: a 16-bit word packing version and instance, a
 * 16-bit record type and a 32-bit length, read in that order.
 */
using System;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.OfficeArt {
  class OfficeArtRecordHeader {
    internal OfficeArtRecordHeader(Stream stm) {
      recVerAndInstance = stm.ReadUInt16();
      recType = stm.ReadUInt16();
      recLen = stm.ReadUInt32();
    }
    
    internal OfficeArtRecordHeader(OfficeArtRecordHeader other) {
      recVerAndInstance = other.recVerAndInstance;
      recType = other.recType;
      recLen = other.recLen;
    }
    
    public UInt16 recVerAndInstance { get; set; }
    /// <summary>
    /// The version is the low 4 bits and the instance the high 12: for 0x0F4A, recVer is 0xA and
    /// recInstance is 0xF4.
    /// </summary>
    public int recVer {
        get {
            return recVerAndInstance & 0x000F;
        }
    }
    
    public int recInstance {
        get {
            return (recVerAndInstance & 0xFFF0) >> 4;
        }
    }
    public UInt16 recType { get; set; }
    public UInt32 recLen  { get; set; }
  }
}
