/*
 * Extends the counting writer with RTF state for Unicode skipping and output targets, and with
 * byte-wise writing that decodes multi-byte characters. Single bytes queue until they form at
 * least one whole character in the writer's Encoding; then the decoded characters go to the base
 * writer and the queue empties. Reset restores a width of 1, no skip, text output only and an
 * empty queue.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Melmeto.Data.Converters;

namespace Melmeto.Data.DOM.Rtf
{
    internal class UnicodeSkipWriter<TWriter>: CountingWriter<TWriter>
        where TWriter : BaseTextWriter, new()
    {
        private bool m_fOutputInHTML;
        private bool m_fOutputInText = true;
        private int m_skip;
        private int m_unicodeWidth;
        private List<byte> m_colBytes = new List<byte>();

        public UnicodeSkipWriter(System.IO.TextWriter writer) : base(writer)
        {
            Reset();
        }

        public int UnicodeWidth
        {
            get
            {
                return this.m_unicodeWidth;
            }
            set
            {
                this.m_unicodeWidth = value;
            }
        }

        public int Skip
        {
            get
            {
                return this.m_skip;
            }
            set
            {
                this.m_skip = value;
            }
        }

        public bool OutputInHTML
        {
            get
            {
                return this.m_fOutputInHTML;
            }
            set
            {
                this.m_fOutputInHTML = value;
            }
        }

        public bool OutputInText
        {
            get { return this.m_fOutputInText; }
            set { this.m_fOutputInText = value; }
        }

        public virtual void Reset()
        {
            this.UnicodeWidth = 1;
            this.Skip = 0;
            this.OutputInHTML = false;
            this.OutputInText = true;
            this.m_colBytes = new List<byte>();
        }

        /// <summary>
        /// Exposes the live queue, not a copy, so callers see and can change bytes still waiting.
        /// </summary>
        public List<Byte> MultiByteQueue
        {
            get
            {
                return this.m_colBytes;
            }
        }


        public override void Write(char c)
        {
            base.Write(c);
        }

        public void Write(Byte b)
        {
            MultiByteQueue.Add(b);
            byte[] bytes = MultiByteQueue.ToArray();
            // A fresh decoder is asked each time with flush off, so an incomplete sequence counts
            // as zero characters: the lead byte of a double-byte character waits in the queue
            // until its trail byte arrives, then both decode together.
            if (Encoding.GetDecoder().GetCharCount(bytes, 0, bytes.Length, false) == 0)
                return;
            base.Write(Encoding.GetChars(bytes));
            MultiByteQueue.Clear();
        }
    }
}
