/*
 * Reads a PNG picture record: the base reads one or two GUIDs, one tag byte is skipped, and the
 * rest of the record becomes bitStream.
 */
using System;
using Melmeto.Common.Extensions;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.OfficeArt
{
  internal class OfficeArtBlipPNG : OfficeArtBlip
  {
    public OfficeArtBlipPNG(OfficeArtRecordHeader other, System.IO.Stream stm)
      : base(other, stm, false)
    {
      if (other.recType != 0xF01E)
        throw new ArgumentException(string.Format("Oops, attempt to construct OfficeArtBlipPNG object on header type {0:X4}", other.recType));

      stm.ReadByte();
      // remove tag

      bitStream = new SubStream(stm, stm.Position, stm.Position + (recLen - SizeOf));
      stm.Position += bitStream.Length;
    }

    public override int SizeOf
    {
      get
      {
        return base.SizeOf + 1;
      }
    }

    public override bool hasSecondUID
    {
      get
      {
        // Instance 0x6E1 means a second GUID, adding 16 bytes to SizeOf; any value other than
        // 0x6E0 or 0x6E1 throws, which aborts construction because the base constructor reads this
        // property.
        switch (recInstance)
        {
          case 0x6E0:
            return false;
          case 0x6E1:
            return true;
          default:
            throw new ArgumentOutOfRangeException("recInstance", "Instance data should be either 0x6E0 or 0x6E1");
        }
      }
    }
  }
}
