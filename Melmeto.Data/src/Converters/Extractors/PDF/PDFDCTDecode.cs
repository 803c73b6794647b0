/*
 * Passes the input stream through as-is, leaving its data undecoded.
 */
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.PDF
{
  internal class PDFDCTDecode : PDFDecoder
  {
    public static Stream Decode(Stream stmIn)
    {
      return stmIn;
    }
  }
}
