using System.IO;
using System.IO.Compression;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.PDF
{
  internal class PDFFlateDecode : PDFDecoder
  {
    public static Stream Decode(Stream stmIn, PDFDictionary dictionary)
    {
      Stream stmOut;

      stmIn.Position += 2; // Might as well skip the header

      // Inflate the stream (but skip the CRC for now)
      Stream stmCrc = new DeflateStream(stmIn, CompressionMode.Decompress);

      // Take a look for predictors, and handle accordingly
      PDFDictionary decodeDictionary = null;

      if (dictionary.ContainsKey("DecodeParms", typeof(PDFDictionary)))
      {
        decodeDictionary = dictionary.GetValue<PDFDictionary>("DecodeParms");
      }
      else if (dictionary.ContainsKey("DecodeParms", typeof(object[])))
      {
        decodeDictionary = (PDFDictionary)dictionary.GetValue<object[]>("DecodeParms")[0];
      }

      stmOut = UnPredict(stmCrc, decodeDictionary);

      stmOut.Position = 0; // Ready to rock and roll

      return stmOut;
    }
  }
}
