/*
 * Reads the predictor parameters from a DecodeParms dictionary, with Columns and Colors defaulting
 * to 1 and BitsPerComponent to 8. PixelWidth is the byte count of one pixel, rounded up: 3 colors
 * of 8 bits give 3 and one 4-bit color gives 1, so the left neighbor is always at least one byte
 * back.
 */
using System;

namespace Melmeto.Data.Converters.Extractors.PDF
{
    internal class PDFPredictor
    {
        public PDFPredictor(PDFDictionary decodeParms)
        {
            if (decodeParms.ContainsKey("Columns"))
            {
                this.Columns = decodeParms.GetValue<int>("Columns");
            }
            else
            {
                this.Columns = 1;
            }
            if (decodeParms.ContainsKey("Colors"))
            {
                this.Colors = decodeParms.GetValue<int>("Colors");
            }
            else
            {
                this.Colors = 1;
            }
            if (decodeParms.ContainsKey("BitsPerComponent"))
            {
                this.BitsPerComponent = decodeParms.GetValue<int>("BitsPerComponent");
            }
            else
            {
                this.BitsPerComponent = 8;
            }
        }
        public int Columns { get; private set; }
        public int Colors { get; private set; }
        public int BitsPerComponent { get; private set; }
        public int PixelWidth { get { return (int)Math.Ceiling((this.Colors * this.BitsPerComponent) / 8d); } }
    }
}
