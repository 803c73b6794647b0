using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.DOM;
using Melmeto.Common;


namespace Melmeto.Data.DOM.Html
{
	/// <summary>
	/// Child classes are used to provide easy OM access to specific areas of the document.
	/// They all have same base type to make up for those that support inline sub-tags
	/// </summary>
	[Serializable]
	public class HtmlDocument : HtmlElement, IMelmetoDOM, IFormatWriter
	{
		/// <summary>
		/// Cached the first time HTML, HEAD or BODY is read; Clear and every parse reset them.
		/// </summary>
		HtmlElement m_HTMLelement = null;
		HtmlElement m_HEADelement = null;
		HtmlElement m_BODYelement = null;

		#region Constructors
		public HtmlDocument()
		{
		}
        
		public HtmlDocument(string htmlText)
		{
			this.Load(htmlText);
		}

		public HtmlDocument(Stream stm) : this(stm, System.Text.Encoding.UTF8)
		{
		}
        
		public HtmlDocument(Stream stm, System.Text.Encoding encoding)
		{
			this.Load(stm, encoding);
		}

		public HtmlDocument(TextReader reader)
		{
			this.Load(reader);
		}

        /// <summary>
        /// Parses whatever the writer's base writer has buffered and returns the tags the parser
        /// closed itself.
        /// </summary>
        public HtmlDocument(HtmlTextWriter writer,out string sCompletionMarkup)
		{
			StringReader sr = new StringReader(writer.BaseWriter.ToString());
			this.ParseInner(new TokenReader(sr), out sCompletionMarkup);
		}

		/// <summary>Parses whatever the writer's base writer has buffered.</summary>
		public HtmlDocument(HtmlTextWriter writer) : this(writer.BaseWriter.ToString())
		{
		}

		public HtmlDocument(NewHtmlTextWriter writer, out string sCompletionMarkup)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Copies the tag and children only when writer is an HtmlElement; any other writer gives
		/// an empty document.
		/// </summary>
		public HtmlDocument(IFormatWriter writer) : base(writer as HtmlElement)
		{
		}
		#endregion

		#region Public Methods
		public static HtmlDocument FromFile(string filename)
		{
			HtmlDocument result = new HtmlDocument();
			using(System.IO.FileStream stm = System.IO.File.OpenRead(filename))
			{
				result.Load(stm, System.Text.Encoding.UTF8);
			}
			return result;
		}

		public static HtmlDocument FromUri(string uri)
		{
			return FromUri(new Uri(uri));
		}

		public static HtmlDocument FromUri(Uri uri)
		{
			HtmlDocument result = new HtmlDocument();
			using(Stream stm = StreamLoader.FromUri(uri))
			{
				result.Load(stm, System.Text.Encoding.UTF8);
			}
			return result;
		}

		public void Load(string htmlText)
		{
			// Null or empty text leaves the document unchanged and does not clear it.
			if(!String.IsNullOrEmpty(htmlText))
				using(System.IO.StringReader reader = new System.IO.StringReader(htmlText))
					this.Load(reader);
		}

		public void Load(Stream stm, System.Text.Encoding encoding)
		{
			// The StreamReader is not disposed, so the caller's stream stays open.
			this.Load(new StreamReader(stm, encoding));
		}

		public void Load(TextReader reader)
		{
			this.ParseInner(new TokenReader(reader));
		}

		public void Write(Stream stm)
		{
			// Flushed but not disposed so the caller's stream stays open.
			StreamWriter writer = new StreamWriter(stm);
			this.Save(writer);
			writer.Flush();
		}

		public void Save(TextWriter writer)
		{
			writer.Write(this.OuterHTML);
		}

		public new void Clear()
		{
			this.m_HTMLelement = null;
			this.m_HEADelement = null;
			this.m_BODYelement = null;

			base.Clear();
		}

		/// <summary>
		/// Every parse of new markup (Load, InnerHTML, OuterHTML) forgets the cached HTML, HEAD and
		/// BODY, which belong to the old markup.
		/// </summary>
		internal override void ParseInner(TokenReader reader)
		{
			base.ParseInner(reader);
			this.m_HTMLelement = null;
			this.m_HEADelement = null;
			this.m_BODYelement = null;
		}
        #endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the OuterHtml of this element
		/// </summary>
		public override string OuterHTML
		{
			get
			{
				// A document has no tag of its own, so its outer markup is its children's markup.
				return this.InnerHTML;
			}
			set
			{
				this.InnerHTML = value;
			}
		}
        
		/// <summary>
		/// Gets the html before the html element.
		/// Used to include doctype in design screen.
		/// </summary>
		public string BeforeHTML
		{
			get
			{
				HtmlElement html = this.HTML;
				if(html == null)
					return String.Empty;
				StringBuilder sb = new StringBuilder();
				// Collects the top-level nodes in front of the html element, such as the doctype.
				foreach(IHTMLDOMNode child in this.Children)
				{
					if(ReferenceEquals(child,html))
						break;
					sb.Append(child.OuterHTML);
				}
				return sb.ToString();
			}
		}

		public string AfterHTML
		{
			get
			{
				HtmlElement html = this.HTML;
				if(html == null)
					return String.Empty;
				StringBuilder sb = new StringBuilder();
				foreach(IHTMLDOMNode child in this.Children)
				{
					// Clearing html marks that the element has been passed, so only the nodes
					// after it are collected.
					if(ReferenceEquals(child,html))
						html = null;
					else if(html == null)
						sb.Append(child.OuterHTML);
				}
				return sb.ToString();
			}
		}

		public string BeforeHEAD
		{
			get
			{
				HtmlElement head = this.HEAD;
				if(head == null)
					return String.Empty;
				StringBuilder sb = new StringBuilder();
				// Walks HEAD's actual parent, because the head need not sit directly under the
				// document.
				foreach(IHTMLDOMNode child in (head.Parent as HtmlElement).Children)
				{
					if(ReferenceEquals(child,head))
						break;
					sb.Append(child.OuterHTML);
				}
				return sb.ToString();
			}
		}

		public string BeforeBODY
		{
			get
			{
				HtmlElement body = this.BODY;
				HtmlElement head = this.HEAD;
				StringBuilder sb = new StringBuilder();

				// Without a body, the text is everything after the head, among the head's
				// siblings.
				if(body == null)
				{
					if(head != null)
					{
						foreach(IHTMLDOMNode child in (head.Parent as HtmlElement).Children)
						{
							if(ReferenceEquals(child,head))
								head = null;
							else if(head == null)
								sb.Append(child.OuterHTML);
						}
					}
				}
				else
				{
					// With a body, collects the siblings between head and body; when head is
					// absent or not a sibling, everything before the body is collected.
					foreach(IHTMLDOMNode child in (body.Parent as HtmlElement).Children)
					{
						if(ReferenceEquals(child,body))
							break;
						else if(ReferenceEquals(child,head))
							head = null;
						else if(head == null)
							sb.Append(child.OuterHTML);
					}
				}
				return sb.ToString();
			}
		}

		public string AfterBODY
		{
			get
			{
				HtmlElement body = this.BODY;
				HtmlElement head = this.HEAD;
				if(body == null)
					return String.Empty;
				StringBuilder sb = new StringBuilder();
				foreach(IHTMLDOMNode child in (body.Parent as HtmlElement).Children)
				{
					if(ReferenceEquals(child,body))
						body = null;
					else if(body == null)
						sb.Append(child.OuterHTML);
				}
				return sb.ToString();
			}
		}

		//The following properties are typically expected on the HTML Dom Document.
		public HtmlElement HTML
		{
			get
			{
				if(this.m_HTMLelement == null)
					this.m_HTMLelement = this.FindTagName("HTML");
				return this.m_HTMLelement;
			}
		}

		public HtmlElement BODY
		{
			get
			{
				if(this.m_BODYelement == null)
					this.m_BODYelement = this.FindTagName("BODY");
				return this.m_BODYelement;
			}
		}

		public HtmlElement HEAD
		{
			get
			{
				if(this.m_HEADelement == null)
					this.m_HEADelement = this.FindTagName("HEAD");
				return this.m_HEADelement;
			}
			set
			{
				if(this.HTML == null)
					return;
				// Removes an old HEAD, adds the new head in front of the existing children of html
				// and caches it.
				if(this.HEAD != null)
					this.HEAD.OuterHTML = string.Empty;
				this.HTML.Children.Insert(0,value);
				this.m_HEADelement = value;
			}
		}
        
		public new string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				StringBuilder sb = new StringBuilder();
				using(HtmlTextWriter writer = new HtmlTextWriter(new StringWriter(sb)))
				{			
					// The BaseWriter calls go out unencoded, while value passes through
					// HtmlTextWriter.Write. The text is wrapped in a minimal document before it is
					// parsed.
					writer.BaseWriter.Write("<html><head/><body>");
					writer.Write(value);
					writer.BaseWriter.Write("</body></html>");
				}
				this.OuterHTML = sb.ToString();
			}
		}

		/// <summary>
		/// Gets or sets the markup of the whole document.
		/// </summary>
		public string Markup
		{
			get
			{
				return this.OuterHTML;
			}
			set
			{
				this.OuterHTML = value;
			}
		}

		public bool IsValidHtmlDocument
		{
			get
			{
				// The document is invalid when html, head or body appears nested inside one of
				// these sections.
				if(this.HTML != null)
				{
					if(this.HTML.FindTagName("html") != null)
						return false;
				}

				if(this.HEAD != null)
				{
					if(this.HEAD.FindTagName("html") != null)
						return false;
					if(this.HEAD.FindTagName("head") != null)
						return false;
					if(this.HEAD.FindTagName("body") != null)
						return false;
				}
				

				if(this.BODY != null)
				{
					if(this.BODY.FindTagName("html") != null)
						return false;
					if(this.BODY.FindTagName("head") != null)
						return false;
					if(this.BODY.FindTagName("body") != null)
						return false;
				}
				return true;
			}
		}
		#endregion

		#region Merging
		/// <summary>
		/// textPos is not read. Attributes and inner markup are added only when both documents have
		/// the section.
		/// </summary>
		public void Merge(HtmlDocument other, int textPos)
		{
			//we don't want anything after the body end tag
			if(other.HEAD != null && this.HEAD != null)
			{
				this.HEAD.Attributes += other.HEAD.Attributes;
				this.HEAD.InnerHTML += other.HEAD.InnerHTML;
			}
			if(other.BODY != null && this.BODY != null)
			{
				this.BODY.Attributes += other.BODY.Attributes;
				this.BODY.InnerHTML += other.BODY.InnerHTML;
			}
		}

		public HtmlElement Merge(HtmlDocument other, string tagID)
		{
			//we don't want anything after the body end tag
			if(other.HEAD != null && this.HEAD != null)
				this.HEAD.InnerHTML += other.HEAD.InnerHTML;
			// Other's body content goes inside the element with this id; null is returned and
			// nothing is merged when the id is not found.
			HtmlElement selectionPlaceholder = this.FindID(tagID);
			if(other.BODY != null && selectionPlaceholder != null)
			{
				selectionPlaceholder.Attributes += other.BODY.Attributes;
				selectionPlaceholder.InnerHTML += other.BODY.InnerHTML;
			}
			return selectionPlaceholder;
		}
		
		/// <summary>
		/// Changes a and returns it; no new document is created.
		/// </summary>
		public static HtmlDocument operator +(HtmlDocument a, HtmlDocument b)
		{
			a.Merge(b,-1);
			return a;
		}
		#endregion

		#region IMelmetoDOM Members


		public bool DocumentComplete
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		#region IFormatWriter Members

		public void Render(PlainTextWriter textWriter)
		{
			textWriter.Write(this.Text);	
		}

		public void Render(RtfTextWriter textWriter)
		{
			throw new NotImplementedException("No conversion from HTML to RTF available");
		}

		public void Render(HtmlTextWriter htmlWriter)
		{
			throw new NotImplementedException("Call the Write method on the htmlWriter instead");
		}

		#endregion

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// Copies by writing and reparsing the markup, so the clone has no parent or Changed
			// handlers.
			return new HtmlDocument(this.OuterHTML);
		}

		#endregion
		#region INodeSplittingSupported Members
		public Melmeto.Data.Converters.DOMType domType
		{
			get
			{
				return DOMType.Html;
			}
		}

		public bool Split(DOMSplitter domSplitter, out IMelmetoDOM domBefore, out IMelmetoDOM domAfter, bool includeSplitInAfterDom)
		{
			// The document itself is returned as the first part when no split point is found.
			HtmlDocument beforeDoc = this;
			HtmlDocument afterDoc = new HtmlDocument();
			bool foundSplitPoint = false;
			if(domSplitter.useRegEx && IsValidHtmlDocument)
			{
				string sMatch;
				string sLeftOver;
				string sAfterMatch;
				bool bAfterMatchIsNode;
				if(foundSplitPoint = domSplitter.MatchHtml(this.OuterHTML, out sMatch, out sLeftOver, out sAfterMatch, out bAfterMatchIsNode))
				{
					HtmlStateParser beforeWriter = new HtmlStateParser(sMatch);
					HtmlStateParser leftOverTagInfo = new HtmlStateParser(beforeWriter);
					leftOverTagInfo.Parse(sLeftOver);
					
					//close off all open html tags at the end of the beforeDocument
					beforeDoc = new HtmlDocument(String.Format("{0}{1}",sMatch,beforeWriter.ClosingTags));
					
					//re-open all open html tags at the beginning of the afterDocument
					if(includeSplitInAfterDom) //include the old sMatch version - the new one could be illegal HTML
					{
						if(bAfterMatchIsNode) //no left over markup. if there is meant to be a split all open tags should be included after the split.
							afterDoc = new HtmlDocument(String.Format("{0}{1}",leftOverTagInfo.OpeningTags, sAfterMatch));
						else
							afterDoc = new HtmlDocument(String.Format("{0}{1}{2}",beforeWriter.OpeningTags,sLeftOver,sAfterMatch));
					}
					else //use the new version of after content
						afterDoc = new HtmlDocument(String.Format("{0}{1}",leftOverTagInfo.OpeningTags, sAfterMatch));

					//if we are not fragment only - copy the nodes before the first element (such as the doctype)
					//into the afterDom
					if(!domSplitter.Fragment && this.HTML != null)
					{
						// Top-level non-element nodes in front of the first element, such as a
						// doctype, are copied to the second part in their original order.
						int insertPos = 0;
						foreach(IHTMLDOMNode node in this.Children)
						{
							HtmlElement element = node as HtmlElement;
							if(element != null)
								break;
							afterDoc.Children.Insert(insertPos++,node.Clone() as IHTMLDOMNode);
						}
					}
					//otherwise remove the head from the afterDom
					else if(afterDoc.HEAD != null) 
					{
						// Fragments get no head in the second part.
						afterDoc.HEAD.OuterHTML = string.Empty;
					}

				}
			}

			domBefore = beforeDoc;
			domAfter = afterDoc;

			return foundSplitPoint;		
		}
		#endregion

		#region Html Cleanup of Word Content
		public static bool DoesClipboardHaveWordHTML()
		{
			if(Clipboard.ContainsText(TextDataFormat.Html))
			{
				string html = GetHtmlMarkupFromClipboard();
				// A match at index 0 does not count, because the test is > 0.
				if(html.IndexOf("<o:") > 0)
					return true;
				if(html.IndexOf("MsoNormal") > 0)
					return true;
			}
			return false;
		}

		public static string RemoveWordFormatting(string wordHtmlMarkup)
		{
			return FixEntities(CleanWordHtml(wordHtmlMarkup));
		}

		public static string GetHtmlMarkupFromClipboard()
		{
			string clipboard = Clipboard.GetText(TextDataFormat.Html);

			//Depending on the source of the html on the clipboard string can start with "Version:" or "StartHTML:"
			bool isVersionDescriptionPresent = clipboard.StartsWith("Version:");
			// Clipboard text without the CF_HTML header is returned unchanged.
			if(!isVersionDescriptionPresent)
				return clipboard;

			//Get the number of bytes to omit at the beginning and end of the result string.
			int indexOfFirstByte = 0;
			int indexOfLastByte = clipboard.Length;

			using(StringReader reader = new StringReader(clipboard))
			{
				reader.ReadLine();  //skip first line (e.g "Version:0.9")
				reader.ReadLine();  //skip second line (e.g "StartHTML:######")
				reader.ReadLine();  //skip third line (e.g "EndHTML:#######")

				//get fourth line (e.g "StartFragment:########") and parse the value of the element
				string StartFragmentLine = reader.ReadLine();
				// "StartFragment:" is 14 characters and "EndFragment:" 12, so the substring is the
				// number after the colon.
				if(StartFragmentLine.StartsWith("StartFragment:"))
					indexOfFirstByte = System.Convert.ToInt32(StartFragmentLine.Substring(14));

				//get fifth line (e.g "EndFragment:#########") and parse the value of the element
				string EndFragmentLine = reader.ReadLine();
				if(EndFragmentLine.StartsWith("EndFragment:"))
					indexOfLastByte = System.Convert.ToInt32(EndFragmentLine.Substring(12));
			}

			//Decode the fragment as UTF8 as the clipboard html is UTF8 encoded
			byte[] buffer = System.Text.Encoding.GetEncoding(0).GetBytes(clipboard.Substring(indexOfFirstByte, (indexOfLastByte - indexOfFirstByte)));
			return System.Text.Encoding.UTF8.GetString(buffer);
		}

		private static string CleanWordHtml(string html)
		{
			StringCollection regexes = new StringCollection();

			// Remove HTML comments.
			regexes.Add("<!--(\\w|\\W)+?-->");

			// Remove the title
			regexes.Add("<title>(\\w|\\W)+?</title>");

			// Remove specific style and element names
			regexes.Add("\\s?class=\\w+");
			// Removes only single-quoted style attributes.
			regexes.Add("\\s+style='[^']+'");
			// Opening body tags are dropped together with head, html, span, div and the Office o:
			// and st tags, keeping only their content.
			regexes.Add("<(meta|link|/?o:|/?style|/?div|/?st\\d|/?head|/?html|body|/?body|/?span|!\\[)[^>]*?>");
			// Removes tags that wrap only a non-breaking space, for example an empty paragraph.
			regexes.Add("(<[^>]+>)+&nbsp;(</\\w+>)+");

			// Remove VML and Office namespace elements.
			regexes.Add("\\s+v:\\w+=\"[^\"]+\"");

			// Remove lots of whitespace introduced by previous removals.
			regexes.Add("(\\n\\r){2,}");

			foreach(string r in regexes)
				html = Regex.Replace(html, r, "", RegexOptions.IgnoreCase | RegexOptions.Compiled);

			return html;
		}

		private static string FixEntities(string html)
		{
			System.Collections.Specialized.NameValueCollection entities = new System.Collections.Specialized.NameValueCollection();
			entities.Add("“", "&ldquo;");
			entities.Add("”", "&rdquo;");
			entities.Add("‘", "&lsquo;");
			entities.Add("’", "&rsquo;");
			entities.Add("—", "&mdash;");

			// Typographic quotes and dashes become named entities, so they no longer depend on the
			// output encoding.
			foreach(string s in entities.Keys)
			{
				html = html.Replace(s, entities[s]);
			}
			return html;
		}
        #endregion
	}
}
