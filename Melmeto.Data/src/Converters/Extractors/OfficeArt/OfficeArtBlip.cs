/*
 * Reads the shared start of an OfficeArt picture record, which is one or two 16-byte GUIDs.
 * TryParse picks a subclass from the header's record type, and that subclass reads its own leading
 * bytes and the picture data. For any other record type, TryParse skips the record's recLen bytes
 * and returns null. Subclasses decide through hasSecondUID whether a second GUID follows, and
 * through SizeOf how many bytes come before the picture data.
 */
using System;
using Melmeto.Common.Extensions;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.OfficeArt
{
  internal abstract class OfficeArtBlip : OfficeArtBStoreContainerFileBlock
  {
    public OfficeArtBlip(System.IO.Stream stm)
      : base(stm)
    {
      ReadBlipData(stm);
    }

    public OfficeArtBlip(OfficeArtRecordHeader other, System.IO.Stream stm)
      : this(other, stm, true)
    {
    }

    protected OfficeArtBlip(OfficeArtRecordHeader other, System.IO.Stream stm, bool skipData)
      : base(other)
    {
      // hasSecondUID is answered by the subclass override from the header, so it already works
      // here even though the subclass constructor body has not run yet.
      ReadBlipData(stm);
      if (skipData)
      {
        stm.Position += recLen - SizeOf;
      }
    }

    private void ReadBlipData(System.IO.Stream stm)
    {
      rgbUid1 = new Guid(stm.ReadBytes(16));
      if (hasSecondUID)
      {
        rgbUid2 = new Guid(stm.ReadBytes(16));
      }
    }

    public static OfficeArtBlip TryParse(OfficeArtRecordHeader theRecord, System.IO.Stream stm)
    {
      OfficeArtBlip result = null;

      switch (theRecord.recType)
      {
        case 0xF01A:
          // OfficeArtBlipEMF
          stm.Position += theRecord.recLen;
          break;
        case 0xF01B:
          // OfficeArtBlipWMF
          stm.Position += theRecord.recLen;
          break;
        case 0xF01C:
          result = new OfficeArtBlipPICT(theRecord, stm);
          break;
        case 0xF01D:
          result = new OfficeArtBlipJPEG(theRecord, stm);
          break;
        case 0xF01E:
          result = new OfficeArtBlipPNG(theRecord, stm);
          break;
        case 0xF01F:
          // OfficeArtBlipDIB
          stm.Position += theRecord.recLen;
          break;
        case 0xF029:
          result = new OfficeArtBlipTIFF(theRecord, stm);
          break;
        case 0xF02A:
          result = new OfficeArtBlipJPEG(theRecord, stm);
          break;
        default:
          stm.Position += theRecord.recLen;
          break;
      }

      return result;
    }

    public abstract bool hasSecondUID { get; }

    public virtual int SizeOf
    {
      get
      {
        // One GUID takes 16 bytes and two take 32; subclasses add their own leading bytes on top
        // of this.
        if (hasSecondUID)
          return 32;
        else
          return 16;
      }
    }

    public Guid rgbUid1 { get; set; }
    public Guid rgbUid2 { get; set; }
  }
}
