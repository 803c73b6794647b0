/*
 * Represents an "objnum gen R" reference and resolves it on first access. It looks up the object
 * number in the document's cross-reference table, seeks the shared backing stream to the recorded
 * offset and parses the object there. The result is cached, but an entry not marked in use yields
 * null and is looked up again on every access.
 */
using System;
using System.IO;

namespace Melmeto.Data.Converters.Extractors.PDF
{
    internal class PDFIndirectReference
    {
        private PDFObject _theObject;

        /// <summary>
        /// The parser has already pushed both numbers, so the last one pushed, the generation, is
        /// popped first.
        /// </summary>
        public PDFIndirectReference(PDFDocument document, PDFParser parser)
        {
            this.Document = document;
            this.BackingStream = parser.Reader.BackingStream;
            this.GenerationNumber = parser.PopObject<int>();
            this.ObjectNumber = parser.PopObject<int>();
        }

        private PDFDocument Document { get; set; }
        private Stream BackingStream { get; set; }
        public int ObjectNumber { get; private set; }
        public int GenerationNumber { get; private set; }

        public PDFObject Object
        {
            get
            {
                if (this._theObject == null)
                {
                    PDFCrossReferenceTable.ObjectReference objRef = this.Document.XRefTable.ObjectReferences[this.ObjectNumber];
                    if (objRef.inUse)
                    {
                        // This moves the position of the backing stream that the parser's reader
                        // also uses.
                        this.BackingStream.Position = objRef.streamOffset;
                        this._theObject = PDFObject.TryParse(this.Document, this.BackingStream, objRef);
                    }
                }
                return this._theObject;
            }
        }
    }
}
