/*
 * Reads a TIFF picture record: the base reads one or two GUIDs, one tag byte is skipped, and the
 * rest of the record becomes bitStream.
 */
using System;
using Melmeto.Common.Extensions;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.OfficeArt
{
  internal class OfficeArtBlipTIFF : OfficeArtBlip
  {
    public OfficeArtBlipTIFF(OfficeArtRecordHeader other, System.IO.Stream stm)
      : base(other, stm, false)
    {
      if (other.recType != 0xF029)
        throw new ArgumentException(string.Format("Oops, attempt to construct OfficeArtBlipTIFF object on header type {0:X4}", other.recType));

      stm.ReadByte();
      // remove tag

      bitStream = new SubStream(stm, stm.Position, stm.Position + (recLen - SizeOf));
      stm.Position += bitStream.Length;
    }

    public override int SizeOf
    {
      get
      {
        // The extra byte is the tag skipped in the constructor; for example two GUIDs give 33, so
        // recLen 1033 leaves 1000 picture bytes.
        return base.SizeOf + 1;
      }
    }

    public override bool hasSecondUID
    {
      get
      {
        switch (recInstance)
        {
          case 0x6E4:
            return false;
          case 0x6E5:
            return true;
          default:
            throw new ArgumentOutOfRangeException("recInstance", "Instance data should be either 0x6E4 or 0x6E5");
        }
      }
    }
  }
}
