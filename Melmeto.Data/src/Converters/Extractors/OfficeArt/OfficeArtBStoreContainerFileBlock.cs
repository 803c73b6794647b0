/*
 * Reads an OfficeArt record header and chooses the block type from its record type: 0xF007 yields
 * a file entry block, types 0xF018 through 0xF117 go to the blip parser, and any other type
 * returns null with the stream left just after the header.
 */
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.OfficeArt {
  class OfficeArtBStoreContainerFileBlock : OfficeArtRecordHeader {

    public static OfficeArtBStoreContainerFileBlock TryParse(Stream stm) {
      long start = stm.Position;
      OfficeArtRecordHeader header = new OfficeArtRecordHeader(stm);
      if (header.recType == 0xF007) {
        return new OfficeArtFBSE(header, stm);
      }
      else if (header.recType >= 0xF018 && header.recType <= 0xF117) {
        return OfficeArtBlip.TryParse(header, stm);
      }
      else {
        return null;
      }
    }
  
    protected OfficeArtBStoreContainerFileBlock(Stream stm) : base (stm) {
    }
    
    protected OfficeArtBStoreContainerFileBlock(OfficeArtRecordHeader other) : base(other) {
    }
    
    /// <summary>
    /// The stream is not read here; the header fields are copied from the one already parsed.
    /// </summary>
    protected OfficeArtBStoreContainerFileBlock(OfficeArtRecordHeader other, Stream stm) : base (other) {
    }
    
    public Stream bitStream { get; set; }
  }
}
