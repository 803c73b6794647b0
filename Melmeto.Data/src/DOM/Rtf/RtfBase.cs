using System;
using Melmeto.Data.Converters;

namespace Melmeto.Data.DOM.Rtf
{
    public abstract class RtfBase
    {
        internal RtfBase(RtfGroup parentGroup)
        {
            // The parent is held weakly, so a child never keeps its group alive; ParentGroup can
            // return null once the group has been collected.
            m_parentGroup = new WeakReference(parentGroup);
        }

        internal abstract void Write(UnicodeSkipWriter<Melmeto.Data.Converters.PlainTextWriter> writer);
        internal abstract void Write(WhitespaceSkipWriter<Melmeto.Data.Converters.RtfTextWriter> writer);
        internal abstract void Write(UnicodeSkipWriter<Melmeto.Data.Converters.HtmlTextWriter> writer);

        private int? m_rtfPos = null;
        private int? m_rtfEnd = null;

        internal int? RtfPos
        {
            get { return m_rtfPos; }
            set { m_rtfPos = value; }
        }

        /// <summary>
        /// The rtf character position of the end of this Rtf object.
        /// </summary>
        internal int? RtfEnd
        {
            get { return m_rtfEnd; }
            set { m_rtfEnd = value; }
        }

        internal int RtfLen
        {
            // Throws if either position is unset; call only after both RtfPos and RtfEnd are
            // assigned.
            get { return RtfEnd.Value - RtfPos.Value; }
        }

        internal bool IntersectsRtfPos(int rtfPos)
        {
            if (RtfPos == null)
            {
                throw new ArgumentException("Rtf position data is not currently available for this rtf object");
            }
            // Both bounds are exclusive: for an object spanning 10 to 20, position 10 and position
            // 20 both return false.
            if (rtfPos <= RtfPos.Value)
            {
                return false;   // Position is before this Rtf object
            }
            // RtfEnd is read without a null check, so RtfPos must never be set without RtfEnd as
            // well.
            if (rtfPos >= RtfEnd.Value)
            {
                return false;   // Position is after this Rtf object
            }

            return true;        // The point intersects this Rtf object
        }

        /// <summary>
        /// Reset all of the position data to be unspecified.  This is necessary when a Rtf split occurs in
        /// the middle of a text object.  eg. [this is some text] becomes [this is] [ some text] and the first
        /// half was fully populated from the DOM before the split.
        /// </summary>
        internal void RtfPosReset()
        {
            m_rtfPos = null;
            m_rtfEnd = null;
        }

        internal bool IntersectsRtfPos(int rtfStart, int rtfEnd)
        {
            if (RtfPos == null)
            {
                throw new ArgumentException("Rtf position data is not currently available for this rtf object");
            }
            // Ranges that only touch share no character: a range 5..10 against an object at 10..20
            // returns false.
            if (rtfEnd <= RtfPos.Value)
            {
                return false;   // Position is before this Rtf object
            }
            if (rtfStart >= RtfEnd.Value)
            {
                return false;   // Position is after this Rtf object
            }

            return true;        // The point intersects this Rtf object
        }

        private int? m_textPos = null;
        private int? m_textEnd = null;

        internal int? TextPos
        {
            get { return m_textPos; }
            set { m_textPos = value; }
        }

        internal int? TextEnd
        {
            get { return m_textEnd; }
            set { m_textEnd = value; }
        }

        internal int TextLen
        {
            // An unset TextPos or TextEnd makes the difference null, which is reported as length
            // 0.
            get { return (TextEnd - TextPos) ?? 0; }
        }

        /// <summary>
        /// Reset all of the position data to be unspecified.  This is necessary when a Rtf split occurs in
        /// the middle of a text object.  eg. [this is some text] becomes [this is] [ some text] and the first
        /// half was fully populated from the DOM before the split.
        /// </summary>
        internal void TextPosReset()
        {
            m_textPos = null;
            m_textEnd = null;
        }

        /// <summary>
        /// Returns true if the given position intersects with this object given the object's text positions.
        /// </summary>
        internal bool IntersectsTextPos(int textPos, bool fFailIfEqualEndPos)
        {
            if (TextPos == null)
            {
                return false;   // Text position not set, we can't match
            }
            // Unlike the rtf checks, text bounds here are inclusive at both ends unless
            // fFailIfEqualEndPos is set.
            if (textPos < TextPos.Value)
            {
                return false;   // Text position occurs before this object
            }
            if (textPos > TextEnd.Value)
            {
                return false;   // Text position occurs after this object
            }
            
            if (fFailIfEqualEndPos)
            {
                if (textPos == TextEnd.Value)
                    return false;   // Match failed since this is the end pos and we don't want to match with it
            }

            return true;
        }

        abstract internal RtfDocument.CaretFindState CaretPosToRtfPos(int caretPos, RtfDocument.CaretFindPosition findPos, ref int foundPos);

        private bool m_fIgnoreTextInHTML;
        internal bool IgnoreTextInHTML
        {
            get
            {
                return m_fIgnoreTextInHTML;
            }
            set
            {
                m_fIgnoreTextInHTML = value;
            }
        }

        private WeakReference m_parentGroup;
        internal RtfGroup ParentGroup
        {
            get
            {
                if (m_parentGroup == null)
                {
                    return null;
                }
                else
                {
                    return m_parentGroup.Target as RtfGroup;
                }
            }
        }

        internal virtual void DuplicateState(RtfBase from)
        {
            this.IgnoreTextInHTML = from.IgnoreTextInHTML;
        }

        internal abstract void Fragment(int rtfStart, int rtfEnd, WhitespaceSkipWriter<Melmeto.Data.Converters.RtfTextWriter> writer, Formatting currentFormat);

        internal bool OutputForStandalone(WhitespaceSkipWriter<Melmeto.Data.Converters.RtfTextWriter> writer)
        {
            if (writer.Standalone)
            {
                // Output raw Rtf only for objects without a text position or without text
                if (this.TextPos != null)
                {
                    // An object whose text span is empty counts as having no text, so its
                    // raw Rtf is written in standalone mode.
                    return this.TextPos == this.TextEnd;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
