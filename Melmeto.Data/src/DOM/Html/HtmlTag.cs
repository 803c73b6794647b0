/*
 * Reads a single markup tag into its name, kind, attributes and layout details, and writes it back
 * as opening and closing markup. Parsing runs from a TokenReader: comments and processing
 * instructions are kept as raw text, closing tags keep only their name, and other tags are read
 * name first and then attribute by attribute until ">" or "/>". Writing rebuilds the text from
 * those parts, so whitespace and stray characters of the source are not kept except the space
 * before "/>". Setters of Name, TagType and OuterHTML raise Changed; the parent is held weakly.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Melmeto.Data.Converters;

namespace Melmeto.Data.DOM.Html
{
    /// <summary>
    /// One tag of the markup: its name, its kind (opening, closing, single, comment or processing
    /// instruction) and its attributes. It writes itself back as opening and closing markup.
    /// </summary>
    [Serializable]
    public class HtmlTag : IHTMLDOMNode, ICloneable
    {
        /// <summary>
        /// Single covers both elements from the empty list and any tag written with "/&gt;";
        /// Comment and Processing keep their text verbatim in m_markup.
        /// </summary>
        public enum enumTagType
        {
            Opening,
            Closing,
            Single,
            Comment,
            Processing
        }

        /// <summary>
        /// Elements that never have content or a closing tag, written with or without "/>".
        /// </summary>
        private static readonly string[] s_emptyElements =
            { "area", "base", "basefont", "br", "col", "embed", "frame", "hr", "img", "input", "isindex", "link", "meta", "param", "source", "wbr" };

        /// <summary>
        /// The field is not serialized, so subscribers are not carried into a serialized copy and a
        /// deserialized tag starts with none.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Changed;

        /// <summary>
        /// Stays empty for comments and processing instructions, which are only known by their raw
        /// text.
        /// </summary>
        private string m_name = string.Empty;
        private enumTagType m_tagType = enumTagType.Opening;
        /// <summary>
        /// Set only when the source ended in "/&gt;", so "&lt;br&gt;" and "&lt;br/&gt;" write back
        /// as they were read.
        /// </summary>
        private bool m_selfClosing;
        /// <summary>
        /// Records whether whitespace came before "/&gt;", to choose between " /&gt;" and "/&gt;"
        /// when writing.
        /// </summary>
        private bool m_spaceBeforeSlash;
        /// <summary>
        /// Raw text, used only for Comment and Processing tags.
        /// </summary>
        private string m_markup = string.Empty;
        private HtmlAttributeCollection m_attributes;
        /// <summary>
        /// Held weakly so a tag does not keep its parent node alive.
        /// </summary>
        private WeakReference m_parent;

        #region Constructors

        /// <summary>
        /// Parses the markup of one tag, such as "&lt;td align=left&gt;" or "&lt;/head&gt;"; text
        /// that does not start with '&lt;' is taken as the name of an opening tag.
        /// </summary>
        public HtmlTag(string markup)
        {
            // A null markup is rejected before any branch, so TryParse turns it into a null result
            // only through its own earlier check.
            if (markup == null)
            {
                throw new ArgumentNullException("markup");
            }

            if (markup.StartsWith("<"))
            {
                Parse(new TokenReader(markup));
            }
            else
            {
                // No parsing happens on this path: "br" becomes a Single tag named "br", " td " an
                // Opening tag named "td", and the name is not checked for valid characters.
                m_name = markup.Trim();
                m_tagType = IsEmptyElement(m_name) ? enumTagType.Single : enumTagType.Opening;
            }
        }

        /// <summary>
        /// Reads one tag from the reader, which must be on its '&lt;'; the reader is left after the
        /// tag's '&gt;'.
        /// </summary>
        public HtmlTag(TokenReader reader)
        {
            // Parse throws ArgumentException when the reader is not on '<' or the markup ends
            // inside the tag.
            Parse(reader);
        }

        public HtmlTag(HtmlTag other)
        {
            // Every field except the parent and the Changed subscribers is copied, so a clone
            // starts detached and unobserved.
            m_name = other.m_name;
            m_tagType = other.m_tagType;
            m_selfClosing = other.m_selfClosing;
            m_spaceBeforeSlash = other.m_spaceBeforeSlash;
            m_markup = other.m_markup;
            if (other.m_attributes != null)
            {
                // Going through the Attributes setter lets the new tag adopt the cloned collection
                // when that collection has no parent yet.
                Attributes = other.m_attributes.Clone() as HtmlAttributeCollection;
            }
        }

        /// <summary>
        /// The tag the markup holds, or null when it is no tag.
        /// </summary>
        public static HtmlTag TryParse(string markup)
        {
            // Null, empty or text not starting with '<' gives null without parsing, e.g. "td"
            // yields null here although the string constructor would accept it as a name.
            if (string.IsNullOrEmpty(markup) || !markup.StartsWith("<"))
            {
                return null;
            }

            // A truncated tag such as "<td align=left" runs out of data inside Parse, whose
            // ArgumentException is caught and turned into null.
            try
            {
                return new HtmlTag(markup);
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (EndOfStreamException)
            {
                return null;
            }
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return m_name; }
            set
            {
                // Only the name changes; the kind is not recomputed, so renaming "td" to "br"
                // leaves an Opening tag that still writes a closing "</br>".
                m_name = value;
                FireChanged();
            }
        }

        public enumTagType TagType
        {
            get { return m_tagType; }
            set
            {
                m_tagType = value;
                FireChanged();
            }
        }

        /// <summary>
        /// The attributes; null for a tag that was read without any until CreateAttributes is called.
        /// </summary>
        public HtmlAttributeCollection Attributes
        {
            get { return m_attributes; }
            set
            {
                // A collection that already has a parent keeps it, so assigning another tag's
                // collection shares it without moving ownership; Changed is not raised here.
                m_attributes = value;
                if (m_attributes != null && m_attributes.Parent == null)
                {
                    m_attributes.Parent = this;
                }
            }
        }

        public bool HasAttributes
        {
            // False both before CreateAttributes and when the collection exists but is empty.
            get { return m_attributes != null && m_attributes.Count > 0; }
        }

        public void CreateAttributes()
        {
            // Parse calls this before each attribute it adds, so a tag read without attributes
            // keeps a null collection.
            if (m_attributes == null)
            {
                m_attributes = new HtmlAttributeCollection(this);
            }
        }

        /// <summary>
        /// The markup that opens the element, e.g. "&lt;td align=left&gt;".
        /// </summary>
        public string OpeningHTML
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                using (StringWriter writer = new StringWriter(sb))
                {
                    // Comment and processing tags give their raw text, closing tags give
                    // "</name>", and all others give the name, attributes and ending.
                    WriteOuterOpening(writer);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// The markup that closes the element, e.g. "&lt;/td&gt;"; empty for a tag that closes nothing.
        /// </summary>
        public string ClosingHTML
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                using (StringWriter writer = new StringWriter(sb))
                {
                    // Only an Opening tag writes anything, so a Single, Closing, Comment or
                    // Processing tag gives an empty string.
                    WriteOuterClosing(writer);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// A regular expression that finds this tag in markup: same name, ignoring case, and the
        /// same attributes in any order.
        /// </summary>
        public string RegexPattern
        {
            get
            {
                switch (m_tagType)
                {
                    case enumTagType.Comment:
                    case enumTagType.Processing:
                        // Comments and processing instructions are matched only by their exact
                        // text.
                        return Regex.Escape(m_markup);
                    case enumTagType.Closing:
                        // Whitespace after "</" and before ">" is allowed and the name matches in
                        // any case, e.g. "TD" gives a pattern that matches "</ td >".
                        return string.Format(@"</\s*(?i:{0})\s*>", Regex.Escape(m_name));
                    default:
                        // With no attribute collection any text is allowed between name and
                        // ending, and the optional "/" before ">" lets "<br>" and "<br />" both
                        // match.
                        string attributes = (m_attributes == null) ? ".*?" : m_attributes.RegexPattern;
                        return string.Format(@"<(?i:{0}){1}\s*/?>", Regex.Escape(m_name), attributes);
                }
            }
        }

        #endregion

        #region Writing

        public void WriteOuterOpening(TextWriter writer)
        {
            switch (m_tagType)
            {
                case enumTagType.Comment:
                case enumTagType.Processing:
                    // Raw markup already includes its "<" and ending, so nothing is added.
                    writer.Write(m_markup);
                    break;
                case enumTagType.Closing:
                    writer.Write("</");
                    // Whitespace read from the source is not kept, so "</ td >" is written as
                    // "</td>".
                    writer.Write(m_name);
                    writer.Write('>');
                    break;
                default:
                    writer.Write('<');
                    writer.Write(m_name);
                    if (m_attributes != null)
                    {
                        m_attributes.WriteOuter(writer);
                    }
                    // Only a tag read with "/>" writes it; a tag kept Single by the empty element
                    // list ends in ">", e.g. "<img src=a>".
                    writer.Write(m_selfClosing ? (m_spaceBeforeSlash ? " />" : "/>") : ">");
                    break;
            }
        }

        public void WriteOuterClosing(TextWriter writer)
        {
            // Single, Closing, Comment and Processing tags close nothing, so only Opening writes
            // "</name>".
            if (m_tagType == enumTagType.Opening)
            {
                writer.Write("</");
                writer.Write(m_name);
                writer.Write('>');
            }
        }

        #endregion

        #region Parsing

        private static bool IsEmptyElement(string name)
        {
            // Lowercasing makes the lookup case-insensitive, so "BR" is an empty element as well.
            return Array.IndexOf(s_emptyElements, name.ToLowerInvariant()) >= 0;
        }

        private static bool IsNameChar(char c)
        {
            // Names may include ':', '-', '_' and '.', so "svg:rect" or "my-tag" are read whole.
            return char.IsLetterOrDigit(c) || c == ':' || c == '-' || c == '_' || c == '.';
        }

        private static bool SkipWhiteSpace(TokenReader reader)
        {
            // The returned flag tells Parse whether whitespace came right before "/>".
            bool skipped = false;
            while (reader.DataRemains && char.IsWhiteSpace(reader.FirstChar))
            {
                reader.Advance();
                skipped = true;
            }
            return skipped;
        }

        private static string ReadUntil(TokenReader reader, string end)
        {
            // The result includes the end marker, e.g. reading "<!-- a -->" up to "-->" returns
            // the whole comment.
            StringBuilder sb = new StringBuilder();
            while (reader.DataRemains && !reader.CompareTo(end))
            {
                sb.Append(reader.FirstChar);
                reader.Advance();
            }
            // Running out of data before the end marker throws ArgumentException, which TryParse
            // turns into null.
            if (!reader.DataRemains)
            {
                throw new ArgumentException(string.Format("Markup ended before the tag's closing '{0}'", end));
            }
            sb.Append(end);
            reader.Advance(end.Length);
            return sb.ToString();
        }

        private static string ReadName(TokenReader reader)
        {
            // Stops at the first character that is not a name character and may return an empty
            // string, which callers check.
            StringBuilder sb = new StringBuilder();
            while (reader.DataRemains && IsNameChar(reader.FirstChar))
            {
                sb.Append(reader.FirstChar);
                reader.Advance();
            }
            return sb.ToString();
        }

        private void Parse(TokenReader reader)
        {
            if (!reader.DataRemains || reader.FirstChar != '<')
            {
                throw new ArgumentException("A tag must start with '<'");
            }

            // The comment check runs before '<' is consumed and before the '!' case, so "<!-- a >
            // b -->" is read up to "-->" rather than stopping at the first '>'.
            if (reader.CompareTo("<!--"))
            {
                m_tagType = enumTagType.Comment;
                m_markup = ReadUntil(reader, "-->");
                return;
            }

            reader.Advance();
            if (!reader.DataRemains)
            {
                throw new ArgumentException("Markup ended inside a tag");
            }

            // '!' here covers declarations such as a doctype and '?' covers processing
            // instructions; both are kept raw up to the first '>'.
            if (reader.FirstChar == '!' || reader.FirstChar == '?')
            {
                m_tagType = enumTagType.Processing;
                // The '<' was already consumed, so it is put back in front of the raw text.
                m_markup = "<" + ReadUntil(reader, ">");
                return;
            }

            if (reader.FirstChar == '/')
            {
                // Whitespace after the slash is allowed, and anything between the name and '>' is
                // read and discarded.
                reader.Advance();
                SkipWhiteSpace(reader);
                m_tagType = enumTagType.Closing;
                m_name = ReadName(reader);
                if (m_name.Length == 0)
                {
                    throw new ArgumentException("A closing tag must have a name");
                }
                ReadUntil(reader, ">");
                return;
            }

            // The name must follow '<' directly, so "< td>" fails with ArgumentException.
            m_name = ReadName(reader);
            if (m_name.Length == 0)
            {
                throw new ArgumentException("A tag must start with its name");
            }

            while (true)
            {
                // The flag is taken on each pass, so only whitespace directly before "/>" counts.
                bool spaced = SkipWhiteSpace(reader);
                if (!reader.DataRemains)
                {
                    throw new ArgumentException(string.Format("Markup ended inside the tag '{0}'", m_name));
                }
                if (reader.FirstChar == '>')
                {
                    reader.Advance();
                    break;
                }
                // Checked before the stray-character case, so a '/' not followed by '>' is dropped
                // as stray text instead.
                if (reader.CompareTo("/>"))
                {
                    m_selfClosing = true;
                    m_spaceBeforeSlash = spaced;
                    reader.Advance(2);
                    break;
                }
                // An attribute must begin with a letter or digit; reading it is left to
                // HtmlAttribute's reader constructor.
                if (char.IsLetterOrDigit(reader.FirstChar))
                {
                    HtmlAttribute attribute = new HtmlAttribute(reader);
                    CreateAttributes();
                    m_attributes.Add(attribute);
                }
                else
                {
                    // Stray characters between attributes, such as a lone quote or slash, are dropped.
                    reader.Advance();
                }
            }

            // Kind is settled only after the closing bracket: "<div/>" and "<img>" become Single,
            // "<td>" stays Opening.
            m_tagType = (m_selfClosing || IsEmptyElement(m_name)) ? enumTagType.Single : enumTagType.Opening;
        }

        #endregion

        #region IHTMLDOMNode Members

        public IHTMLDOMNode Parent
        {
            // Returns null when no parent was set, when it has been collected, or when the target
            // is not an IHTMLDOMNode.
            get { return (m_parent == null) ? null : m_parent.Target as IHTMLDOMNode; }
            set { m_parent = new WeakReference(value); }
        }

        public string OuterHTML
        {
            // Gives only the opening markup, without any closing tag.
            get { return OpeningHTML; }
            set
            {
                // Attributes and flags are cleared first because Parse only sets what the new
                // markup contains; if parsing throws, these are already cleared and Changed is not
                // raised.
                m_attributes = null;
                m_selfClosing = false;
                m_spaceBeforeSlash = false;
                m_markup = string.Empty;
                Parse(new TokenReader(value));
                FireChanged();
            }
        }

        public string InnerHTML
        {
            // A tag has no inner content, so this is the same as OuterHTML both ways.
            get { return OuterHTML; }
            set { OuterHTML = value; }
        }

        public string Text
        {
            // A tag holds no text content.
            get { return string.Empty; }
        }

        public void FireChanged()
        {
            // Raised only when there are subscribers.
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Copies through the copy constructor, so the clone has no parent and no Changed
            // subscribers.
            return new HtmlTag(this);
        }

        #endregion

        public override string ToString()
        {
            // Gives the opening markup, e.g. "<td align=left>" for a cell tag.
            return OpeningHTML;
        }
    }
}
