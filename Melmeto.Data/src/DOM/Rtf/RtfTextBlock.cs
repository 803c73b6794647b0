/*
 * Represents one run of RTF text inside a parent group and writes it to plain-text, HTML and RTF
 * writers. The plain-text and RTF passes record where the run landed in each output
 * (TextPos/TextEnd and RtfPos/RtfEnd). CaretPosToRtfPos and Fragment read those offsets, so they
 * only work after both write passes have run on this block.
 */
using System;
using System.Xml;
using Melmeto.Data.Converters;

namespace Melmeto.Data.DOM.Rtf
{
    internal class RtfTextBlock : RtfBase
    {
        private string m_text;

        internal RtfTextBlock(string textBlock, RtfGroup parentGroup) : base(parentGroup)
        {
            m_text = textBlock;
        }

        public string Text
        {
            get
            {
                return m_text;
            }
        }

        #region Overrides

        internal override void Write(UnicodeSkipWriter<PlainTextWriter> writer)
        {
            if (String.IsNullOrEmpty(Text))
            {
                return;
            }

            if (!writer.OutputInText)
            {
                return;
            }


            // TextPos is taken before any skipping, so when characters are skipped, TextEnd minus
            // TextPos is shorter than Text.
            TextPos = writer.NumWritten;

            // Pending skips eat into this run. For example, with Skip 2, "abcd" writes "cd" and
            // Skip becomes 0, while "a" writes nothing and leaves Skip at 1 for the next block.
            if (writer.Skip > 0)
            {
                if (Text.Length > writer.Skip)
                {
                    writer.Write(Text.Substring(writer.Skip));

                    writer.Skip = 0;
                }
                else
                {
                    writer.Skip -= Text.Length;
                }
            }
            else
            {
                writer.Write(Text);
            }

            TextEnd = writer.NumWritten;
        }

        internal override void Write(UnicodeSkipWriter<HtmlTextWriter> writer)
        {
            // The text of a block goes into the HTML only where an enclosing word has switched
            // HTML output on.
            if (String.IsNullOrEmpty(Text) || !writer.OutputInHTML)
            {
                return;
            }

            writer.Write(Text);
        }

        internal override void Write(WhitespaceSkipWriter<RtfTextWriter> writer)
        {
            if (String.IsNullOrEmpty(Text))
            {
                return;
            }

            // A separator space owed from earlier output is written once, and Reset clears the
            // flag so the next block does not add it again.
            if (writer.NeedsSpace)
            {
                writer.Write(' ');
                writer.Reset();
            }

            RtfPos = writer.NumWritten;

            writer.Write(Text);

            // The line break falls inside RtfPos..RtfEnd, so RtfLen can be longer than Text.
            if (ParentGroup.SeparateTextBlocksWithLineBreak)
            {
                writer.Write("\r\n");
            }

            RtfEnd = writer.NumWritten;
        }


        internal override RtfDocument.CaretFindState CaretPosToRtfPos(int caretPos, RtfDocument.CaretFindPosition findPos,
                                                                      ref int foundPos) 
        {
            if (! IntersectsTextPos(caretPos, true)) 
            {

                return RtfDocument.CaretFindState.notfound;
            }

            // Caret and RTF offsets map one to one inside the run. For example, RtfPos 100,
            // TextPos 40 and caret 43 give 103, or 104 when "after" is asked for.
            foundPos = RtfPos.Value + caretPos - TextPos.Value;

            if ((findPos & RtfDocument.CaretFindPosition.pos_mask) == RtfDocument.CaretFindPosition.after)
            {
                foundPos++;
            }

            return RtfDocument.CaretFindState.found;
        }

       

        internal override void Fragment(int rtfStart, int rtfEnd,  WhitespaceSkipWriter<RtfTextWriter> writer, Formatting currentFormat)
        {
            if (String.IsNullOrEmpty(Text)) {
                return;
            }
            
            bool containsCaret = false;
            // A standalone output widens the range to the whole run, so all of its text is
            // written.
            if(OutputForStandalone(writer))
            {
                rtfStart = RtfPos.Value;
                rtfEnd = RtfEnd.Value;
                containsCaret = true;
            }
            if (IntersectsRtfPos(rtfStart, rtfEnd)) 
            {
                containsCaret = true;
            }

            if (containsCaret) 
            {
                // The absolute RTF range becomes offsets within Text. For example, RtfPos 100,
                // RtfEnd 110 and a range of 104..107 give Substring(4, 3).
                if (rtfStart <= RtfPos)
                {
                    rtfStart = 0;
                }
                else if (rtfStart <= RtfEnd) 
                {
                    rtfStart -= RtfPos.Value;
                }
                else 
                {
                    rtfStart = 0;
                }

                if (rtfEnd >= RtfEnd) 
                {
                    rtfEnd = RtfLen;
                }
                else 
                {
                    rtfEnd -= RtfPos.Value;

                }

                if (writer.NeedsSpace)
                {
                    writer.Write(' ');
                    writer.Reset();
                }
                try
                {
                    // Math.Min keeps the end inside Text when RtfLen includes the trailing line
                    // break.
                    writer.Write(Text.Substring(rtfStart, Math.Min(rtfEnd, Text.Length) - rtfStart));
                }
                catch (ArgumentOutOfRangeException)
                {
                    // fall back to the whole text when the range overshoots it
                    if (rtfStart == 0 && rtfEnd > Text.Length)
                    {
                        writer.Write(Text);
                    }
                }
            }
        }

        #endregion

        public override string ToString()
        {
            return Text;
        }
    }
}
