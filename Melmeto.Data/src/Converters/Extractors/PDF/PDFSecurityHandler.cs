/*
 * Holds the document's encryption dictionary, taken either directly or from an indirect reference
 * whose object is resolved during construction. PDFObject.DecodeStream calls Decrypt before any
 * filter. As shown, Decrypt returns the stream it receives and CheckValidSecurityMechanism returns
 * false.
 */
using System.IO;

namespace Melmeto.Data.Converters.Extractors.PDF
{
    internal class PDFSecurityHandler
    {
        public PDFSecurityHandler(PDFDocument document, object encObject)
        {
            this.Document = document;
            if (encObject is PDFDictionary)
            {
                this.EncryptDictionary = (PDFDictionary)encObject;
            }
            else
            {
                // Any value that is not a dictionary is cast to an indirect reference, so other
                // types throw InvalidCastException.
                var dictObject = ((PDFIndirectReference)encObject).Object;
                this.EncryptDictionary = dictObject.Dictionary;
            }
        }

        private PDFDocument Document { get; set; }
        private PDFDictionary EncryptDictionary { get; set; }
        
        public bool CheckValidSecurityMechanism()
        {
            return false;
        }

        public void Algorithm2()
        {
        }

        public Stream Decrypt(PDFObject theObject, Stream stmIn)
        {
            return stmIn;
        }
    }
}
