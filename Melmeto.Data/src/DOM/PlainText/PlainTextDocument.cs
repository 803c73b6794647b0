/*
 * Holds a whole document as one string, set directly or read to the end from a stream, file or
 * URI, and writes that string unchanged to plain-text, RTF and HTML writers. It can also split the
 * string in two through a DOMSplitter. Markup and Text are the same value.
 */
using System;
using System.Text;
using System.IO;
using Melmeto.Common;

namespace Melmeto.Data.DOM.PlainText
{
    /// <summary>
    /// Represents a plaintext document
    /// </summary>
    public class PlainTextDocument : Melmeto.Data.Converters.IMelmetoDOM, Melmeto.Data.Converters.IFormatWriter
    {
        /// <summary>
        /// Text stays null until a Load call or the Text setter assigns it.
        /// </summary>
        public PlainTextDocument()
        {
        }

        public PlainTextDocument(string s)
        {
            this.Text = s;
        }

        /// <summary>
        /// Streams are read as UTF-8 unless an encoding is given.
        /// </summary>
        public PlainTextDocument(Stream stm)
            : this(stm, Encoding.UTF8)
        {
        }

        public PlainTextDocument(Stream stm, Encoding encoding)
        {
            Load(stm, encoding);
        }

        public void Load(string s)
        {
            this.Text = s;
        }

        public void Load(Stream stm, Encoding encoding)
        {
            // Reads from the stream's current position to its end; FromFile and FromUri close the
            // stream after this returns.
            Load(new StreamReader(stm, encoding));
        }

        public void Load(TextReader reader)
        {
            this.Text = reader.ReadToEnd();
        }

        /// <summary>
        /// Return a DOM instance loaded from a file.
        /// </summary>
        public static PlainTextDocument FromFile(string filename)
        {
            PlainTextDocument plainTextDocument = new PlainTextDocument();
            // The file is opened read-only and closed even if reading throws.
            using (FileStream fileStream = File.OpenRead(filename))
            {
                plainTextDocument.Load(fileStream, Encoding.UTF8);
            }
            return plainTextDocument;
        }

        public static PlainTextDocument FromUri(string uri)
        {
            return FromUri(new Uri(uri));
        }

        public static PlainTextDocument FromUri(Uri uri)
        {
            PlainTextDocument plainTextDocument = new PlainTextDocument();
            using (Stream stm = StreamLoader.FromUri(uri))
            {
                plainTextDocument.Load(stm, Encoding.UTF8);
            }
            return plainTextDocument;
        }

        #region Serialization properties

        string _content;

        public string Text
        {
            get { return _content; }
            set { _content = value; }
        }

        public string Markup
        {
            get { return Text; }
            set { Text = value; }
        }
        #endregion

        #region Rendering

        /// <summary>
        /// The text is written as it is, with no RTF or HTML escaping in any of the three Render
        /// methods.
        /// </summary>
        public void Render(Melmeto.Data.Converters.PlainTextWriter textWriter)
        {

            ((TextWriter)textWriter).Write(Text);
        }

        public void Render (Melmeto.Data.Converters.RtfTextWriter rtfWriter)
        {

            ((TextWriter)rtfWriter).Write(Text);
        }

        public void Render(Melmeto.Data.Converters.HtmlTextWriter htmlWriter)
        {

            ((TextWriter)htmlWriter).Write(Text);
        }

        #endregion

        public Melmeto.Data.Converters.DOMType domType
        {
            get { return Melmeto.Data.Converters.DOMType.Plaintext; }
        }

        /// <summary>
        /// Splits a DOM into two parts, based on a split predicate
        /// </summary>
        /// <param name="domSplitter">Object specifying the split</param>
        /// <param name="domBefore">The DOM before the point of the split</param>
        /// <param name="domAfter">The DOM after the point of the split</param>
        /// <param name="includeSplitInAfterDom">Whether the DOM after the split should contain the text of the split itself</param>
        /// <returns>Whether or not a match was found</returns>
        public bool Split(Converters.DOM.DOMSplitter domSplitter, out Converters.IMelmetoDOM domBefore, out Converters.IMelmetoDOM domAfter, bool includeSplitInAfterDom) {
            // before starts as this same instance and after as an empty document whose Text is
            // null, which is what the caller gets when there is no match or regular expressions
            // are off.
            PlainTextDocument before = this;
            PlainTextDocument after = new PlainTextDocument();
            bool result = false;

            // Without useRegEx, Match is never called and the method returns false.
            if (domSplitter.useRegEx)
            {
                string content;
                string split;
                string postSplit;
                // The assignment keeps the match result as the return value. Example: if Match
                // gives content "abc", split "--" and postSplit "def", before holds "abc", and
                // after holds "--def" when includeSplitInAfterDom is true, otherwise "def".
                if (result = domSplitter.Match(this.Text, out content, out split, out postSplit))
                {
                    before = new PlainTextDocument(content);
                    if (includeSplitInAfterDom)
                    {
                        StringBuilder afterContent = new StringBuilder(split);
                        afterContent.Append(postSplit);
                        after = new PlainTextDocument(afterContent.ToString());
                    }
                    else
                    {
                        after = new PlainTextDocument(postSplit);
                    }
                }
            }
            // Both out parameters are assigned on every path.
            domBefore = before;
            domAfter = after;
            return result;
        }

    }
}
