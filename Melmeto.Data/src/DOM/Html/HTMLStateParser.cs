/*
 * Tracks which tags remain open after a fragment of HTML. Parse scans for '<', builds an HtmlTag
 * from each one, pushes tags of types other than single, comment, processing and closing onto a
 * stack, and pops them when a matching closing tag appears. Afterwards OpeningTags regenerates the
 * still-open tags outermost first, and ClosingTags produces the closing markup innermost first.
 * Calling Parse again continues from the current stack.
 */
namespace Melmeto.Data.DOM.Html
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    public class HtmlStateParser
    {
        /// <summary>
        /// The top is the most recently opened unmatched tag and the bottom is the outermost.
        /// </summary>
        private Stack<HtmlTag> _tagStack = new Stack<HtmlTag>();

        /// <summary>
        /// Constructor, performs a complete parse on the supplied HTML fragment and determines the state
        /// </summary>
        /// <param name="fragment">the HTML to parse</param>
        public HtmlStateParser(string fragment)
        {
            Parse(fragment);
        }

        /// <summary>
        /// Building a Stack from another Stack enumerates it top-first and pushes each item, which
        /// reverses the order; doing it twice restores the order. For example, top b over div
        /// becomes top div over b, then top b again. The HtmlTag objects themselves are shared, not
        /// copied.
        /// </summary>
        public HtmlStateParser(HtmlStateParser other)
        {
            Stack<HtmlTag> OtherStack = new Stack<HtmlTag>(other._tagStack);
            this._tagStack = new Stack<HtmlTag>(OtherStack);
        }

        /// <summary>
        /// parses the input text for tag state
        /// </summary>
        /// <param name="fragment">the markup to be parsed.</param>
        public void Parse(string fragment)
        {
            using (StringReader sr = new StringReader(fragment))
            {
                Melmeto.Data.Converters.TokenReader reader = new Melmeto.Data.Converters.TokenReader(sr);

                while (reader.DataRemains)
                {
                    if (reader.FirstChar == '<')
                    {
                        HtmlTag tag;
                        // If a tag cannot be read, the whole parse stops quietly, keeping the
                        // stack built so far and ignoring the rest of the fragment.
                        try
                        {
                            tag = new HtmlTag(reader);
                        }
                        catch
                        {
                            return;
                        }
                        HandleTag(tag);
                    }
                    else
                    {
                        // Non-tag content is skipped, so only tags affect the state.
                        reader.Advance();
                    }
                }
            }
        }

        /// <summary>
        /// Opening markup for currently unmatched tags
        /// </summary>
        public string OpeningTags
        {
            get
            {
                if (_tagStack.Count == 0)
                {   //no unmatched tags
                    return String.Empty;
                }

                StringBuilder generatedTags = new StringBuilder();
                using (StringWriter writer = new StringWriter(generatedTags))
                {
                    // Enumerating a Stack yields the top first, so copying it into a second stack
                    // puts the outermost tag on top. For "<div><b>" this writes the div opening
                    // before the b opening.
                    Stack<HtmlTag> tempStack = new Stack<HtmlTag>();
                    foreach (HtmlTag tag in _tagStack)
                    {
                        tempStack.Push(tag);
                    }
                    foreach (HtmlTag tag in tempStack)
                    {
                        tag.WriteOuterOpening(writer);
                    }
                }

                return generatedTags.ToString();
            }
        }

        /// <summary>
        /// Markup required to close un-closed tags
        /// </summary>
        public string ClosingTags
        {
            get
            {
                if (_tagStack.Count == 0)
                {   //no unmatched tags
                    return String.Empty;
                }

                StringBuilder generatedTags = new StringBuilder();
                using (StringWriter writer = new StringWriter(generatedTags))
                {
                    // Top-first enumeration closes the innermost tag first, so "<div><b>" yields
                    // b's closing markup and then div's.
                    foreach (HtmlTag tag in _tagStack)
                    {
                        tag.WriteOuterClosing(writer);
                    }
                }

                return generatedTags.ToString();
            }

        }

        public bool IsTagStacked(HtmlTag tag)
        {
            return IsTagStacked(tag.Name);
        }

        /// <summary>
        /// The name match ignores case, so "DIV" finds a stacked "div".
        /// </summary>
        public bool IsTagStacked(string tagName)
        {
            foreach (HtmlTag tag in _tagStack)
            {
                if (String.Compare(tag.Name, tagName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private void HandleTag(HtmlTag tag)
        {
            switch (tag.TagType)
            {
                case HtmlTag.enumTagType.Single:
                case HtmlTag.enumTagType.Comment:
                case HtmlTag.enumTagType.Processing:
                    //no action required
                    break;

                case HtmlTag.enumTagType.Closing:
                    //must find corresponding opening tag on the stack or we're messed up!
                    HandleClosingTag(tag);
                    break;

                default:
                    //push all other types onto the stack
                    _tagStack.Push(tag);
                    break;
            }
        }


        /// <summary>
        /// A closing tag with no stacked opener is ignored. Otherwise every tag above the nearest
        /// match is discarded as implicitly closed, then the match itself is popped. For example,
        /// with stack div, p, b (b on top), "&lt;/p&gt;" leaves just div.
        /// </summary>
        private void HandleClosingTag(HtmlTag tag)
        {
            if (IsTagStacked(tag))
            {
                while (_tagStack.Count != 0 && String.Compare(_tagStack.Peek().Name, tag.Name, true) != 0)
                    _tagStack.Pop();
                if (_tagStack.Count != 0)
                    _tagStack.Pop(); //matching opening tag
            }
        }
    }
}
