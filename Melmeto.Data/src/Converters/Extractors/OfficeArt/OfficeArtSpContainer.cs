/*
 * Reads a record header, insists it is type 0xF004, and skips all of its child records without
 * parsing them.
 */
namespace Melmeto.Data.Converters.Extractors.OfficeArt
{
  internal class OfficeArtSpContainer : OfficeArtRecordHeader
  {
    public OfficeArtSpContainer(System.IO.Stream stm)
      : base(stm)
    {
      if (recType != 0xf004)
        throw new System.IO.InvalidDataException(string.Format("Expected OfficeArtSpContainer here, but actually read record of type {0:X2}", recType));

      stm.Position += recLen; // skip the child records
    }
  }
}
