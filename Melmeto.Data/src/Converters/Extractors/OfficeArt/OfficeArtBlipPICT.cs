/*
 * Reads a PICT picture record: after the base reads the GUIDs, a fixed 34-byte block is skipped
 * and the remaining bytes become bitStream.
 */
using System;
using Melmeto.Common.Extensions;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.OfficeArt
{
  internal class OfficeArtBlipPICT : OfficeArtBlip
  {
    public OfficeArtBlipPICT(OfficeArtRecordHeader other, System.IO.Stream stm)
      : base(other, stm, false)
    {
      if (other.recType != 0xF01C)
        throw new ArgumentException(string.Format("Oops, attempt to construct OfficeArtBlipPICT object on header type {0:X4}", other.recType));

      stm.Position += 34;
      // 34-byte header of junk

      bitStream = new SubStream(stm, stm.Position, stm.Position + (recLen - SizeOf));
      stm.Position += bitStream.Length;
    }

    public override int SizeOf
    {
      get
      {
        // Counts the 34 skipped bytes so recLen minus SizeOf is only the picture data; for example
        // recLen 1050 with one GUID leaves 1000 bytes.
        return base.SizeOf + 34;
      }
    }

    public override bool hasSecondUID
    {
      get
      {
        switch (recInstance)
        {
          case 0x542:
            return false;
          case 0x543:
            return true;
          default:
            throw new ArgumentOutOfRangeException("recInstance", "Instance data should be either 0x542 or 0x543");
        }
      }
    }
  }
}
