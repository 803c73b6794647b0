using System;
using System.Collections.Generic;
using System.Text;
using Melmeto.Data.Converters;

namespace Melmeto.Data.DOM.Html
{
    /// <summary>
    /// Splits HTML into tags, entities, comments and text, raising events for each. It keeps a
    /// stack of open tags so it can close unbalanced tags, and treats script and style content as
    /// comments.
    /// </summary>
    public class HtmlTokenizer : TokenParser
    {
        #region Element Specific Constants

        private const string script = "script";
        private const string style = "style";

        private const string closing_script_tag = "</script>";
        private const string closing_style_tag = "</style>";

        #endregion //Element Specific Constants

        #region HTML Delegates

        public delegate bool HandleHtmlProcessingInstruction(HtmlProcessingInstruction processing, Object callbackObject);
        public event HandleHtmlProcessingInstruction OnHandleProcessingInstruction;

        public delegate bool HandleHtmlEntity(HtmlEntityNode entity, Object callbackObject);
        public event HandleHtmlEntity OnHandleEntity;

        public delegate bool HandleHtmlComment(HtmlComment comment, Object callbackObject);
        public event HandleHtmlComment OnHandleComment;

        public delegate bool HandleHtmlTag(HtmlTag tag, Object callbackObject);
        public event HandleHtmlTag OnHandleTag;

        public delegate bool HandleHtmlText(HtmlTextNode text, Object callbackObject);
        public event HandleHtmlText OnHandleText;

        #endregion //HTML Delegates

        #region Protected Fields and Properties

        readonly StackWithLookup tagStack = new StackWithLookup();

        public bool InScriptElement { get; private set; }
        public bool InStyleElement { get; private set; }

        public HtmlTag CurrentTag
        {
            get
            {
                return (tagStack.Count == 0) ? null : tagStack.Peek();
            }
        }

        public String CurrentTagName
        {
            get
            {
                return (CurrentTag == null) ? String.Empty : CurrentTag.Name;
            }
        }

        #endregion //Protected Fields and Properties

        #region Constructor

        public HtmlTokenizer(System.IO.TextReader reader)
            : this(new TokenReader(reader))
        {}
        
        /// <summary>
        /// The base handler matches the &lt; and &gt; pair. The pairs added below are the longer
        /// openers that need their own closers, such as --&gt; for comments.
        /// </summary>
        public HtmlTokenizer(TokenReader tokenReader)
            : base(tokenReader, new TokenHandler { First = "<", Second = ">", ProhibitRecursion = true })
        {
            //We have to special case the AddToken call because our token starts with the token end and
            //in the interest of recursive definitions after this happens we need to add the various assocaited
            //tokens
            AddTokenPair("<!DOCTYPE", ">");

            AddTokenPair("<!--", "-->");

            //Microsoft like to comment around MSO tags for no discernable reason
            AddTokenPair("<!--[if !mso]>","<!-->");

            // Entities run from & to ;, are at least two characters long and use only
            // alphanumerics and #. Anything that fails ValidateHtmlEntityToken is not treated as
            // an entity.
            TokenHandler entity = new TokenHandler
                                      {
                                          First = "&",
                                          Second = ";",
                                          ProhibitRecursion = true,
                                          MinLength = 2,
                                          LegalChars =
                                              "#0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ",
                                          TokenValidator = ValidateHtmlEntityToken
                                      };

            AddTokenHandler(entity);
        }

        #endregion //Constructor

        #region Protected Methods

        /// <summary>
        /// Inside script or style, every token except the matching closing tag is passed on as a
        /// comment. The closing tag clears the flag and then falls through as a normal tag.
        /// </summary>
        protected override bool ProcessToken(String s, Object callbackObject)
        {
            if (InScriptElement)
            {
                if (s.Equals(closing_script_tag, StringComparison.OrdinalIgnoreCase))
                {
                    InScriptElement = false;
                }
                else
                {
                    return ProcessHtmlComment(new HtmlComment(s), callbackObject);
                }
            }
            else if (InStyleElement)
            {
                if (s.Equals(closing_style_tag, StringComparison.OrdinalIgnoreCase))
                {
                    InStyleElement = false;
                }
                else
                {
                    return ProcessHtmlComment(new HtmlComment(s), callbackObject);
                }
            }

            //Check if we've got an entity token
            if (s.StartsWith("&", StringComparison.Ordinal))
            {
                return ProcessHtmlEntity(new HtmlEntityNode(s), callbackObject);
            }

            HtmlTag tag = HtmlTag.TryParse(s);

            //If we didn't get a tag then this is just a comment
            if (tag == null)
            {
                return ProcessHtmlComment(new HtmlComment(s), callbackObject);
            }

            // Tag names compare ordinally and ignore case. CurrentTagName is empty when the stack
            // is empty, so no named tag matches then.
            bool fMatchesCurrentTag = tag.Name.Equals(CurrentTagName, StringComparison.OrdinalIgnoreCase);
            bool fMatchesAndIsClosingTag = tag.TagType == HtmlTag.enumTagType.Closing && fMatchesCurrentTag;

            switch (tag.TagType)
            {
                case HtmlTag.enumTagType.Opening:

                    // Preprocessing may pop earlier tags, such as a previous li or an open head,
                    // before this tag is pushed.
                    if (!PreProcessHtmlTag(tag, fMatchesCurrentTag, callbackObject))
                    {
                        return false;
                    }

                    // The tag is pushed before ProcessHtmlTag runs, so handlers see it as
                    // CurrentTag.
                    tagStack.Push(tag);
                    return ProcessHtmlTag(tag, callbackObject);

                case HtmlTag.enumTagType.Closing:
                    if (fMatchesAndIsClosingTag)
                    {
                        return PopAndProcessCurrentItem(callbackObject);
                    }
                    
                    return HandleUnbalancedClosingTag(s, tag, callbackObject);
                    
                case HtmlTag.enumTagType.Processing:    
                    return ProcessHtmlProcessingInstruction(new HtmlProcessingInstruction(s), callbackObject);

                case HtmlTag.enumTagType.Comment:    
                    return ProcessHtmlComment(new HtmlComment(s), callbackObject);

                case HtmlTag.enumTagType.Single:
                    return ProcessHtmlTag(tag, callbackObject);

                default:
                    throw new NotImplementedException("Unhandled tag type");
            }
        }

        private bool isTagStacked(HtmlTag tag)
        {
            return isTagStacked(tag.Name);
        }

        private bool isTagStacked(string tagName)
        {
            return tagStack.Contains(tagName);
        }

        /// <summary>
        /// When the tag is open somewhere below the top, each tag above it is closed as unbalanced
        /// and then the match is closed normally. A closing tag with no opener is emitted as text.
        /// </summary>
        private bool HandleUnbalancedClosingTag(string s, HtmlTag htmlTag, object callbackObject)
        {
            if (isTagStacked(htmlTag))
            {
                // Loops until the matching tag is on top. isTagStacked has already shown a match
                // exists, so Peek never meets an empty stack.
                while (!tagStack.Peek().Name.Equals(htmlTag.Name, StringComparison.OrdinalIgnoreCase))
                {
                    if (!(PopAndProcessUnbalancedCurrentItem(callbackObject)))
                        { return false; }
                }

                return PopAndProcessCurrentItem(callbackObject);
            }

            //A closing tag with no matching opening tag is passed on as text
            return ProcessHtmlText(new HtmlTextNode(s), callbackObject);
        }

        /// <summary>
        /// The synthetic closing tag is processed before the pop, because CreateCurrentClosingTag
        /// reads the name from the top of the stack.
        /// </summary>
        private bool PopAndProcessUnbalancedCurrentItem(object callbackObject)
        {
            bool retVal = ProcessUnbalancedTag(CreateCurrentClosingTag(), callbackObject);
            tagStack.Pop();
            return retVal;
        }

        private static bool ValidateHtmlEntityToken(StringBuilder token)
        {
            return HtmlEntityNode.IsValidEntity(token.ToString());
        }

        /// <summary>
        /// A false return from here or any handler stops the current step and is passed back to the
        /// parser.
        /// </summary>
        protected virtual bool ProcessUnbalancedTag(HtmlTag tag, Object callbackObject)
        {
            //By default processing the unbalanced tag is just like processing a normal tag
            //derived classes may choose to override this
            return ProcessHtmlTag(tag, callbackObject);
        }

        private bool PopAndProcessCurrentItem(Object callbackObject)
        {
            bool retVal = ProcessHtmlTag(CreateCurrentClosingTag(), callbackObject);
            tagStack.Pop();
            return retVal;
        }

        private HtmlTag CreateCurrentClosingTag()
        {
            return new HtmlTag("</" + CurrentTagName + ">");
        }

        protected override bool ProcessNonTokenString(String s, Object callbackObject)
        {
            if(InStyleElement || InScriptElement)
            {
                return ProcessHtmlComment(new HtmlComment(s), callbackObject);
            }

            return ProcessHtmlText(new HtmlTextNode(s), callbackObject);
        }

        /// <summary>
        /// At end of input every tag still open gets a synthetic closing tag, innermost first.
        /// Return values are ignored here.
        /// </summary>
        protected override void ProcessComplete(Object callbackObject)
        {
            //Emit all unbalanced tags - basically just transform the members of the tag stack
            //back into tags
            while (tagStack.Count > 0)
            {
                PopAndProcessCurrentItem(callbackObject);
            }
        }

        /// <summary>
        /// This method pushes over to the delegate or returns true if the delegate is null.
        /// 
        /// Sub-classers are free to override this method and not call into the delegate at all if this
        /// is the desired behaviour.
        /// </summary>
        /// <param name="processingInstruction">Processing instruction verciaged from parser</param>
        /// <param name="callbackObject">Callback object passed through from parser</param>
        /// <returns></returns>
        protected virtual bool ProcessHtmlProcessingInstruction(HtmlProcessingInstruction processingInstruction,
                                                                Object callbackObject)
        {
            return (OnHandleProcessingInstruction == null)
                       ? true
                       : OnHandleProcessingInstruction.Invoke(processingInstruction, callbackObject);
        }

        protected virtual bool ProcessHtmlEntity(HtmlEntityNode entity, Object callbackObject)
        {
            return (OnHandleEntity == null)
                       ? true
                       : OnHandleEntity.Invoke(entity, callbackObject);
        }

        protected virtual bool ProcessHtmlComment(HtmlComment comment, Object callbackObject)
        {
            return (OnHandleComment == null)
                       ? true
                       : OnHandleComment.Invoke(comment, callbackObject);
        }

        protected virtual bool PreProcessHtmlTag(HtmlTag tag, bool fMatchesCurrentTag, object callbackObject)
        {
            //An opening <li> closes the <li> currently at the head of the stack
            if (fMatchesCurrentTag && tag.Name.Equals("li", StringComparison.OrdinalIgnoreCase))
            {
                if (!PopAndProcessCurrentItem(callbackObject))
                {
                    return false;
                }
            }
            //An opening <body> while a <head> is still stacked closes the <head> first
            else if ((tag.TagType == HtmlTag.enumTagType.Opening) && tag.Name.Equals("body", StringComparison.OrdinalIgnoreCase) && isTagStacked("head"))
            {
                // The body tag is not on the stack yet, so this closes head and anything opened
                // above it.
                if (!HandleUnbalancedClosingTag("</head>", new HtmlTag("</head>"), callbackObject))
                {
                    return false;
                }                
            }

            return true;
        }

        protected virtual bool ProcessHtmlTag(HtmlTag tag, Object callbackObject)
        {
            //We basically don't want to do any more inteligent processing for style and script elements
            //We want to just treat them as raw text (at the moment) if they are identified at any 
            //time for which an outside delegate is not supplied. This means that we have to
            //set a private bool member to indicate that we are in one of these areas and skip
            //over the relevant bits such that they make it through as raw text
            //
            //N.B We do the tag setting, regardless of whether the delegate is available so we can
            //accurately determine when we are in the script or style tags (at a later date)
            if (tag.Name.Equals(script, StringComparison.OrdinalIgnoreCase))
            {
                // The flags are set for every script or style tag, opening or closing, whether or
                // not a handler is attached, so later tokens know where they are.
                InScriptElement = tag.TagType == HtmlTag.enumTagType.Opening;
            }
            else if (tag.Name.Equals(style, StringComparison.OrdinalIgnoreCase))
            {
                InStyleElement = tag.TagType == HtmlTag.enumTagType.Opening;
            }

            if (OnHandleTag != null)
            {
                return OnHandleTag.Invoke(tag, callbackObject);
            }
            else
            {
                //No delegate, we (assume) we want to just run as raw text
                if (InScriptElement)
                {
                    // With no handler attached, the script or style body is scanned to its closing
                    // tag so it is not tokenized.
                    ScanUntil(closing_script_tag, callbackObject, true);    
                }
                else if (InStyleElement)
                {
                    ScanUntil(closing_style_tag, callbackObject, true);
                }

                return true;
            }
        }

        protected virtual bool ProcessHtmlText(HtmlTextNode text, Object callbackObject)
        {
            return OnHandleText == null
                       ? true
                       : OnHandleText.Invoke(text, callbackObject);
        }

        #endregion //Protected Methods

        /// <summary>
        /// A stack that also searches by tag name, ignoring case, from top to bottom.
        /// </summary>
        private class StackWithLookup : Stack<HtmlTag>
        {
            public bool Contains(string tagName)
            {
                foreach (HtmlTag item in this)
                {
                    if (item.Name.Equals(tagName, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
