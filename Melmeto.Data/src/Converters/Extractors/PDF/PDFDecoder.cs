/*
 * Undoes the predictor step named in a filter's decode parameters, giving decoder subclasses a
 * fresh stream positioned at its start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.PDF
{
  /// <summary>
  /// Base class for decoders
  /// </summary>
  /// <see >Adobe PDF 1.7 specification, section 3.3</see>
  internal class PDFDecoder
  {
    protected static Stream UnPredict(Stream stmIn, PDFDictionary decodeParms)
    {
      Stream stmOut = null;
      // A missing dictionary or a missing Predictor key means predictor 1, which is a plain copy.
      int predictor = 1;

      if (null != decodeParms && decodeParms.ContainsKey("Predictor"))
        predictor = decodeParms.GetValue<int>("Predictor");

      switch (predictor)
      {
        case 1:
          // No predictor... 'tis simple
        {
          stmOut = new Melmeto.IO.FileBackedMemoryStream();
          stmIn.CopyTo(stmOut);
        }
        break;
        case 2:
          throw new NotImplementedException("TIFF Predictor 2 not implemented");
        case 10:
        case 11:
        case 12:
        case 13:
        case 14:
        case 15:
        {
          // Values 10 to 15 all select PNG prediction; PDFPNGPredictor is given the whole
          // parameter dictionary.
          PDFPNGPredictor pngPred = new PDFPNGPredictor(decodeParms);
          stmOut = pngPred.UnPredict(stmIn);
        }
        break;
        default:
          throw new NotImplementedException(string.Format("Unhandled predictor type {0}", predictor));
      }

      // CopyTo leaves the copy at its end, so rewinding here lets callers read from the first
      // byte.
      stmOut.Position = 0;
      return stmOut;
    }
  }
}
