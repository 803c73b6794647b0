/*
 * Represents a parsed PDF indirect object: its numbers, its dictionary, an optional encoded stream
 * and any other values in its body. TryParse seeks to an offset from the cross-reference table and
 * lets PDFParser build the object. The stream is decoded on the first read of DecodedStream:
 * decryption first, then each filter in order, then one PostDecode pass per filter. PDFImage
 * overrides PostDecode to turn Flate-decoded pixel data into color output through the image's
 * color space. PDFImageListItem holds either an image or the exception that stopped it from
 * loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Melmeto.Common.Extensions;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.PDF
{
    public class PDFObject
    {
        private Stream _decodedStream = null;

        /// <summary>
        /// Parsing stops after the first indirect object, so a result is returned only when exactly
        /// one value was produced and that value is a PDFObject. Anything else gives null.
        /// </summary>
        internal static PDFObject TryParse(PDFDocument document, Stream stm, PDFCrossReferenceTable.ObjectReference objRef)
        {
            stm.Position = objRef.streamOffset;
            PDFParser parser = new PDFParser(document, stm);

            if (parser.Objects.Count == 1)
            {
                if (parser.Objects[0] is PDFObject)
                {
                    return (PDFObject)parser.Objects[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Copies references, so the new object shares the dictionary, the encoded stream and any
        /// already decoded stream with other.
        /// </summary>
        protected PDFObject(PDFObject other)
        {
            this.Document = other.Document;
            this.ObjectNumber = other.ObjectNumber;
            this.GenerationNumber = other.GenerationNumber;
            this.Dictionary = other.Dictionary;
            this.EncodedStream = other.EncodedStream;
            this._decodedStream = other._decodedStream;
        }

        /// <summary>
        /// The parser calls this on the obj keyword after pushing the object and generation
        /// numbers, so the generation is popped first. The inner parser shares the reader and
        /// consumes the body up to endobj, or through the stream. A leading dictionary, and then a
        /// stream, are taken off the front only if present, and whatever remains becomes Children.
        /// </summary>
        internal PDFObject(PDFDocument document, PDFParser parser)
        {
            this.Document = document;
            this.GenerationNumber = parser.PopObject<int>();
            this.ObjectNumber = parser.PopObject<int>();
            PDFParser innerParser = new PDFParser(parser);
            this.Dictionary = innerParser.DequeueObject<PDFDictionary>();
            this.EncodedStream = innerParser.DequeueObject<Stream>();
            this.Children = innerParser.Objects.ToArray();
        }

        internal PDFDocument Document { get; private set; }
        public int ObjectNumber { get; private set; }
        public int GenerationNumber { get; private set; }
        public PDFDictionary Dictionary { get; private set; }
        public Stream EncodedStream { get; private set; }

        /// <summary>
        /// Decoding runs once and the result is cached. A decoded stream copied from another object
        /// is reused rather than decoded again.
        /// </summary>
        public Stream DecodedStream
        {
            get
            {
                if (this._decodedStream == null)
                {
                    this.DecodeStream();
                }
                return this._decodedStream;
            }
            private set { this._decodedStream = value; }
        }
        public object[] Children { get; private set; }

        /// <summary>
        /// Without a Filter entry, the single pseudo-filter "Raw" is returned. A single name gives
        /// one entry, and an array gives its names in order, which is the order in which decoding
        /// applies them. Array members that are not strings fail the cast.
        /// </summary>
        public string[] Filters
        {
            get
            {
                if (!this.Dictionary.ContainsKey("Filter"))
                {
                    return new string[] {
                        "Raw"
                    };
                }
                if (this.Dictionary.ContainsKey("Filter", typeof(string)))
                {
                    return new string[] {
                        this.Dictionary.GetValue<string>("Filter")
                    };
                }
                List<string> theList = new List<string>();
                foreach (object filter in this.Dictionary.GetValue<object[]>("Filter"))
                {
                    theList.Add((string)filter);
                }
                return theList.ToArray();
            }
        }

        private void DecodeStream()
        {
            Stream stmTemp = this.EncodedStream;

            // Decryption runs before any filter, so the filters receive the decrypted encoded
            // bytes.
            if (this.Document.SecurityHandler != null)
            {
                stmTemp = this.Document.SecurityHandler.Decrypt(this, stmTemp);
            }

            foreach (String filter in this.Filters)
            {
                switch (filter)
                {
                case "Raw":
                    break;
                case "DCTDecode":
                    stmTemp = PDFDCTDecode.Decode(stmTemp);
                    break;
                case "FlateDecode":
                    stmTemp = PDFFlateDecode.Decode(stmTemp, this.Dictionary);
                    break;
                case "JPXDecode":
                    stmTemp = PDFJPXDecode.Decode(stmTemp);
                    break;
                case "CCITTFaxDecode":
                    stmTemp = PDFCCITTFaxDecode.Decode(stmTemp);
                    break;
                case "RunLengthDecode":
                    stmTemp = PDFRunLengthDecode.Decode(stmTemp);
                    break;
                // Any filter outside this list throws, so an object that uses one cannot be
                // decoded at all.
                default:
                    throw new NotImplementedException($"PDF decode filter '{filter}' not implemented");
                }
            }
            
            // This second pass runs only after every filter has been applied, so a subclass acts
            // per filter on the fully decoded data.
            foreach (string filter in this.Filters)
            {
                stmTemp = this.PostDecode(filter, stmTemp);
            }

            this.DecodedStream = stmTemp;
        }

        protected virtual Stream PostDecode(string filter, Stream stmIn)
        {
            return stmIn;
        }

    }

    /// <summary>
    /// An image XObject whose pixel layout (Width, Height and BitsPerComponent) is read from its
    /// dictionary when the image is created.
    /// </summary>
    public class PDFImage : PDFObject
    {
        /// <summary>
        /// The dictionary and any decoded stream are shared with imageObject through the base
        /// constructor before the three entries are read.
        /// </summary>
        private PDFImage(PDFObject imageObject)
            : base(imageObject)
        {
            this.Width = this.Dictionary.GetValue<int>("Width");
            this.Height = this.Dictionary.GetValue<int>("Height");
            this.BitsPerComponent = this.Dictionary.GetValue<int>("BitsPerComponent");
        }

        /// <summary>
        /// Returns null unless the parsed object has a dictionary whose Subtype is Image, so
        /// callers can probe any cross-reference entry.
        /// </summary>
        internal static PDFImage TryParse(PDFDocument document, Stream stm, PDFCrossReferenceTable.ObjectReference objRef)
        {
            PDFObject baseObject = PDFObject.TryParse(document, stm, objRef);

            if (baseObject == null)
            {
                return null;
            }

            if (baseObject.Dictionary == null)
            {
                return null;
            }
            if (!baseObject.Dictionary.ContainsKey("Subtype"))
            {
                return null;
            }
            if (!baseObject.Dictionary.GetValue<string>("Subtype").Equals("Image"))
            {
                return null;
            }

            return new PDFImage(baseObject);
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int BitsPerComponent { get; private set; }

        /// <summary>
        /// Only the output of FlateDecode is remapped; the results of other filters, such as DCT
        /// data, pass through untouched. The color space is parsed before the Decode and ImageMask
        /// entries are checked, and either entry makes the image unsupported.
        /// </summary>
        protected override Stream PostDecode(string filter, Stream stmIn)
        {
            if (!filter.Equals("FlateDecode"))
            {
                return stmIn;
            }

            PDFColorSpace cs = PDFColorSpace.TryParse(this.Dictionary);

            if (this.Dictionary.ContainsKey("Decode"))
            {
                throw new NotImplementedException("Image decode entry maps not supported");
            }
            if (this.Dictionary.ContainsKey("ImageMask"))
            {
                throw new NotImplementedException("Image masks not supported");
            }
            
            // Map the individual pixel values contained in the image data stream into colors using each 
            // component as an index into the color palette 
            FileBackedMemoryStream stream = new FileBackedMemoryStream();
            // Disposing the BufferedStream at the end of these blocks flushes its pending bytes
            // before stream is rewound and returned.
            using (var streamWrapper = new NonClosingStreamWrapper(stream))
            using (BufferedStream stmOut = new BufferedStream(streamWrapper))
            {
                cs.WriteBits(stmIn, stmOut, this);
            }

            stream.Position = 0;
            return stream;
        }
    }

    /// <summary>
    /// Pairs a loaded image with the exception raised in its place, so a list can report failures
    /// per image. Each constructor sets only one of the two.
    /// </summary>
    public class PDFImageListItem
    {
        internal PDFImageListItem(PDFImage image)
        {
            this.Image = image;
        }

        internal PDFImageListItem(Exception ex)
        {
            this.Exception = ex;
        }

        public PDFImage Image { get; internal set; }
        public Exception Exception { get; internal set; }
    }
}
