/*
 * Handles the JPXDecode filter by returning the stream it receives, so the encoded bytes pass
 * through unchanged.
 */
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.PDF
{
    internal class PDFJPXDecode : PDFDecoder
    {
        public static Stream Decode(Stream stmIn)
        {
            Stream stm;
            stm = stmIn;

            return stm;
        }
    }
}
