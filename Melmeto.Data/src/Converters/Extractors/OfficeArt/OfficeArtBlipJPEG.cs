/*
 * Reads a JPEG picture record: the base reads the GUIDs, then one tag byte is skipped and the rest
 * of the record is exposed as bitStream.
 */
using System;
using Melmeto.Common.Extensions;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.OfficeArt
{
  internal class OfficeArtBlipJPEG : OfficeArtBlip
  {
    public OfficeArtBlipJPEG(OfficeArtRecordHeader other, System.IO.Stream stm)
      : base(other, stm, false)
    {
      // Expect JPEG or JPEG alternate
      if (other.recType != 0xF01D && other.recType != 0xF02A)
        throw new ArgumentException(string.Format("Oops, attempt to construct OfficeArtBlipJPEG object on header type {0:X4}", other.recType));

      stm.ReadByte();
      // remove tag

      bitStream = new SubStream(stm, stm.Position, stm.Position + (recLen - SizeOf));
      // Moves past the picture bytes so the next record header can be read; for example recLen
      // 1017 with one GUID gives SizeOf 17 and 1000 picture bytes.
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
        switch (recInstance)
        {
          case 0x46A:
          case 0x6E2:
            return false;
          case 0x46B:
          case 0x6E3:
            return true;
          default:
            throw new ArgumentOutOfRangeException("recInstance", "Instance data should be either one of 0x46A, 0x46B, 0x6E2 or 0x6E3");
        }
      }
    }
  }
}
