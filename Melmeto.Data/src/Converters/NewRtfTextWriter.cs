using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Melmeto.Data.DOM.Rtf;
using Melmeto.Common.Extensions;
using Melmeto.IO;

namespace Melmeto.Data.Converters
{
    /// <summary>Specialised form of TextWriter to provide newly spawned Rtf merging capabilities.</summary>
    [Serializable()]
    public class NewRtfTextWriter : RtfTextWriter
    {
        /// <summary>
        /// Final destination; receives the merged header and then the buffered body only when
        /// DocumentComplete is set to true.
        /// </summary>
        private Stream _backingStream;
        /// <summary>
        /// Buffer for everything written through BaseWriter; replaced with a fresh one when the
        /// first RTF document is merged.
        /// </summary>
        private Stream _tempStream;
        /// <summary>
        /// Stays null until the first RTF merge, so plain writes pass through to the backing stream
        /// unchanged.
        /// </summary>
        private RtfDocument _document;
        private Encoding _encoding = Encoding.Default;

        /// <summary>Default constructor.</summary>
        public NewRtfTextWriter() { }

        /// <summary>Constructor that specialises the backing stream it is to use, and the encoding value to use when reading data from its backing stream.</summary>
        public NewRtfTextWriter(Stream backingStream, Encoding enc)
        {
            _encoding = enc;

            _backingStream = backingStream;
            // Writes go to this buffer rather than the backing stream so a merged document's
            // header can be placed ahead of them later.
            _tempStream = new FileBackedMemoryStream();

            BaseWriter = new StreamWriter(_tempStream, _encoding);
        }

        /// <summary>Constructor that specialises the backing stream it is to use.</summary>
        public NewRtfTextWriter(Stream backingStream) : this(backingStream, Encoding.Default) { }

        /// <summary>Gets/sets the member indicating if the document has been completed.</summary>
        public override bool DocumentComplete
        {
            get
            {
                return base.DocumentComplete;
            }
            set
            {
                if (value)
                {
                    // Flushing first makes sure buffered characters reach _tempStream before it is
                    // rewound and copied.
                    BaseWriter.Flush();

                    _tempStream.Position = 0;

                    if (_document != null)
                    {
                        // The parsed document holds the text written before the first merge, and
                        // the merged colour and font tables.
                        StringBuilder rtfText = new StringBuilder();

                        rtfText.Append(_document.RtfText);

                        // Continue stream suppresses the closing }
                        rtfText.Remove(rtfText.Length - 1, 1);

                        // This writer is never disposed, since disposing it would close the
                        // backing stream that ToString reads later.
                        StreamWriter writer = new StreamWriter(_backingStream, _encoding);

                        writer.Write(rtfText.ToString());

                        writer.Flush();
                    }

                    // Text written after the first merge follows the header, so it lands inside
                    // the still-open outer group.
                    StreamExtensions.CopyTo(_tempStream, _backingStream);
                }

                // Setting false only passes the value on, with no flush or copy.
                base.DocumentComplete = value;
            }
        }

        /// <summary>Writes the specified imprint writer.</summary>
        /// <param name="imprintWriter">The imprint writer.</param>
        public override void Write(IFormatWriter imprintWriter)
        {
            // Once complete the buffer has already been copied out, so later merges would be lost.
            if (DocumentComplete)
            {
                throw new System.InvalidOperationException("Cannot merge documents after DocumentComplete is set");
            }

            // Only RTF input is merged structurally; other writers render themselves into this
            // writer.
            if (imprintWriter is RtfDocument)
            {
                RtfDocument doc = new RtfDocument(imprintWriter);

                MergeIntoIncompleteRtfDocument(doc);
            }
            else
            {
                imprintWriter.Render(this);
            }
        }

        /// <summary>Merges the into incomplete RTF document.</summary>
        /// <param name="other">The other.</param>
        private void MergeIntoIncompleteRtfDocument(RtfDocument other)
        {
            // On the first merge, everything written so far is parsed as the host document and
            // buffering restarts, so the host's tables can absorb those of later fragments.
            if (_document == null)
            {
                BaseWriter.Flush();

                _tempStream.Position = 0;

                _document = new RtfDocument(_tempStream, _encoding, true);
                _tempStream = new FileBackedMemoryStream();

                StreamWriter sw = new StreamWriter(_tempStream, _encoding);
                BaseWriter = sw;
            }

            if (other.RootGroup != null)
            {
                // The clone is altered by the table merges, so the caller's document keeps its own
                // indices.
                RtfDocument doc = other.Clone() as RtfDocument;

                // Merging both tables into the host renumbers colour and font references in the
                // fragment to match it.
                doc.MergeColorTable(_document);
                doc.MergeFontTable(_document);

                BaseWriter.Write(doc.Fragment(0, -1, false, true));
            }
        }

        public override string ToString()
        {
            // Rewinds to read the whole output; the wrapper keeps the backing stream open when the
            // reader is disposed.
            _backingStream.Position = 0;

            using (StreamReader rdr = new StreamReader(new NonClosingStreamWrapper(_backingStream), _encoding))
            {
                return rdr.ReadToEnd();
            }
        }
    }
}
