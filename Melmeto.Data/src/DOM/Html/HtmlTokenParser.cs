using System.Text;
using System.Collections.Generic;
using Melmeto.Data.Converters;

namespace Melmeto.Data.DOM.Html
{
    /// <summary>
    /// Builds an HtmlElement tree from markup under whatever element is on top of the stack. The
    /// stack must already hold a root element before Process runs, because every handler below adds
    /// to CurrentElement.
    /// </summary>
    public class HtmlTokenParser : TokenParser
    {
        public HtmlTokenParser(TokenReader reader)
            : base(reader, new TokenHandler() { First = "<", Second = ">", ProhibitRecursion = true })
        {
            AddTokenPair("<!DOCTYPE", ">");
            AddTokenPair("<!--", "-->");
            AddTokenPair("&", ";");
        }

        /// <summary>
        /// Setting this property pushes the element; it does not replace the top. Reading it
        /// returns null once the stack is empty.
        /// </summary>
        public HtmlElement CurrentElement
        {
            get
            {
                if (m_elementStack.Count == 0)
                {
                    return null;
                }
                return m_elementStack.Peek();
            }
            set
            {
                m_elementStack.Push(value);
            }
        }

        private Stack<HtmlElement> m_elementStack = new Stack<HtmlElement>();

        /// <summary>
        /// Set while the body of a script or style element is being scanned. Tags seen during that
        /// time are stored as text instead of changing the tree.
        /// </summary>
        private bool _waitForClosingTag;

        protected override bool ProcessToken(string s, object callbackObject)
        {
            if (s.StartsWith("&"))
            {
                CurrentElement.Children.Add(new HtmlEntityNode(s));
                return true;
            }

            HtmlTag tag = HtmlTag.TryParse(s);
            if (tag == null)
            {
                CurrentElement.Children.Add(new HtmlComment(s));
                return true;
            }

            // Compares against the current element's name, so CurrentElement must not be null at
            // this point. This match decides both a normal close and the implied close of one "li"
            // by the next.
            bool isClosingTagMatched = (tag.Name.ToLowerInvariant().CompareTo(CurrentElement.TagName.ToLowerInvariant()) == 0);
            bool isCurrentClosingTag = (tag.TagType == HtmlTag.enumTagType.Closing && isClosingTagMatched);

            switch (tag.TagType)
            {
                case HtmlTag.enumTagType.Opening:
                    {
                        if (_waitForClosingTag)
                        {
                            // we are waiting for a closing tag to pop all of the contents
                            // off as text, do not process this special token and just
                            // add it in as a regualr textNode
                            CurrentElement.Children.Add(new HtmlTextNode(s));
                            break;
                        }

                        var e = new HtmlElement(tag);
                        // Always attach to siblings, this will ensure the right parent.
                        if (isClosingTagMatched && tag.Name.ToLowerInvariant().CompareTo("li") == 0)
                        {
                            // last child of CurrentElement must be the same element as the one we are just encountered (but hasn't been added yet)
                            if (CurrentElement.Children.Count > 0)
                            {
                                var lastChild = CurrentElement.Children[CurrentElement.Children.Count - 1];
                                if (lastChild is HtmlTextNode)
                                {
                                    // this is a hack to get rid of the new line character we may have written in that textnode
                                    var lastTextNode = (HtmlTextNode)lastChild;
                                    lastTextNode.InnerHTML = lastTextNode.Text.TrimEnd();
                                }
                            }
                            m_elementStack.Pop();
                        }
                        CurrentElement.Children.Add(e);
                        m_elementStack.Push(e);

                        // Runs after the push, so the text scanned for script or style is added as
                        // children of that element.
                        HandleElement(e);
                    }
                    break;
                case HtmlTag.enumTagType.Single:
                    {
                        if (_waitForClosingTag)
                        {
                            // we are waiting for a closing tag to pop all of the contents
                            // off as text, do not process this special token and just
                            // add it in as a regualr textNode
                            CurrentElement.Children.Add(new HtmlTextNode(s));
                            break;
                        }

                        CurrentElement.Children.Add(new HtmlElement(tag));
                    }
                    break;
                case HtmlTag.enumTagType.Closing:
                    {
                        if (isCurrentClosingTag)
                        {
                            // the current element matches the token this is
                            // not a nested closing tag 
                            // since we have reached the end of an element, pop back out
                            // of the stack
                            m_elementStack.Pop();
                            // The stop flag is cleared only by a matching closing tag. The closing
                            // tag reported by ScanUntil is what ends waiting mode.
                            _waitForClosingTag = false;
                        }
                        else
                        {
                            HandleUnbalancedClosingTag(s, tag);
                        }
                    }
                    break;
                case HtmlTag.enumTagType.Comment:
                    {
                        CurrentElement.Children.Add(new HtmlComment(s));
                    }
                    break;
                case HtmlTag.enumTagType.Processing:
                    CurrentElement.Children.Add(new HtmlProcessingInstruction(s));
                    break;
            }
            return true;
        }

        /// <summary>
        /// A closing tag that does not match the current element is kept as literal text. The
        /// exception is "body" or "html" when that element is open somewhere in the stack:
        /// everything above it is popped, along with the element itself, so the missing inner
        /// closing tags are implied.
        /// </summary>
        private void HandleUnbalancedClosingTag(string s, HtmlTag htmlTag)
        {
            if (_waitForClosingTag)
            {
                CurrentElement.Children.Add(new HtmlTextNode(s));
                return;
            }
            else if (string.Compare(htmlTag.Name, "body", true) == 0 || string.Compare(htmlTag.Name, "html", true) == 0)
            {
                bool EndingElementFound = false;
                // Enumerating a Stack runs from top to bottom. The search confirms a match exists
                // before the popping loop below, which would otherwise empty the stack and throw.
                foreach (HtmlElement e in m_elementStack)
                {
                    if (string.Compare(e.TagName, htmlTag.Name, true) == 0)
                    {
                        EndingElementFound = true;
                        break;
                    }
                }

                if (EndingElementFound)
                {
                    while (string.Compare(m_elementStack.Peek().TagName, htmlTag.Name, true) != 0)
                    {
                        m_elementStack.Pop();
                    }
                    m_elementStack.Pop();
                    return;
                }
            }

            CurrentElement.Children.Add(new HtmlTextNode(s));
        }

        protected override bool ProcessNonTokenString(string s, object callbackObject)
        {
            CurrentElement.Children.Add(new HtmlTextNode(s));
            return true;
        }

        public void Process()
        {
            //-------------------------------------
            // return the last "non-token" sequence of text up to an EOF
            //-------------------------------------
            Process(true);
        }

        /// <summary>
        /// Once the parse finishes, every element still open is popped and its closing tag is
        /// written innermost first, without being added to the tree. For example, open "div" then
        /// "b" gives "&lt;/b&gt;&lt;/div&gt;". The caller decides where those tags go.
        /// </summary>
        public void Process(out string autoClosedTags)
        {
            //-------------------------------------
            // return the last "non-token" sequence of text up to an EOF
            //-------------------------------------
            Process(true);

            //-------------------------------------
            // Case 71815
            // Close the tags that were left open when the HTML was processed above.
            // Rather than passing the closing tags to the HtmlTokenParser, which 
            // will then append the closing tags to the end of the message body - which may 
            // be incorrect if, for example, the closing tag should go in the footer, this is passed out
            // for processing by the caller, i.e. OutlookHandler, after the message has been repaired.
            //-------------------------------------

            StringBuilder closingTagBuilder = new StringBuilder();
            while (CurrentElement != null)
            {
                // we will come back around eventually to the root node, but it
                // is not necessary to add the closing tag as it has already been 
                // closed and added as a child by this point
                // Fixes Case 74512
                if (string.IsNullOrEmpty(CurrentElement.TagName))
                {
                    // if we are here, then the element has no tag name
                    // Fixes Case 74512
                    m_elementStack.Pop();
                    continue;
                }
                closingTagBuilder.Append("</");
                closingTagBuilder.Append(CurrentElement.TagName);
                closingTagBuilder.Append(">");
                m_elementStack.Pop();
            }
            autoClosedTags = closingTagBuilder.ToString();
        }

        /// <summary>
        /// Tag names are compared ignoring case. Script and style contents are read as raw text up
        /// to the matching closing tag, so markup inside them is not parsed into elements.
        /// </summary>
        private void HandleElement(HtmlElement element)
        {
            if (element.TagName.ToLowerInvariant().CompareTo("script") == 0)
            {
                HandleScriptElement();
            }
            else if (element.TagName.ToLowerInvariant().CompareTo("style") == 0)
            {
                HandleStyleElement();
            }
        }

        private void HandleScriptElement()
        {
            _waitForClosingTag = true;
            ScanUntil("</script>", null, true);
        }

        private void HandleStyleElement()
        {
            _waitForClosingTag = true;
            ScanUntil("</style>", null, true);
        }
    }
}
