using Melmeto.Common.Extensions;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.OfficeArt
{
  internal class OfficeArtFBSE : OfficeArtBStoreContainerFileBlock
  {
    public OfficeArtFBSE(OfficeArtRecordHeader other, System.IO.Stream stm)
      : base(other, stm)
    {
      // Skip first two bytes
      stm.Position += sizeof(byte);
      stm.Position += sizeof(byte);
      stm.Position += 16; // rgbUID
      stm.Position += 2; // tag
      stm.Position += sizeof(int); // blipSize
      stm.Position += sizeof(int); // ref count;
      stm.Position += sizeof(int); // offset in blip stream
      stm.Position += sizeof(byte); // usage
      byte len = stm.ReadOneByte();
      stm.Position += 1; // long-word aligned
      stm.Position += 1; // unused         

      // Now read embedded blip
      stm.Position += len; // skip file name
      embeddedBlip = OfficeArtBlip.TryParse(new OfficeArtRecordHeader(stm), stm);
      if (embeddedBlip != null)
        bitStream = embeddedBlip.bitStream;
    }

    public OfficeArtBlip embeddedBlip { get; private set; }
  }
}
