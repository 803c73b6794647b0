namespace Melmeto.Data.Converters
{
  using System;
  using System.IO;
  using System.Text;
  using System.Drawing;
  using System.Collections.Generic;
  using Melmeto.Common.Win32.CIDProtocol;

  /// <summary>
  /// Writes text as HTML to an underlying text writer.
  /// </summary>
  [Serializable]
  public class HtmlTextWriter : BaseTextWriter, IMelmetoTextWriter, IDisposable
  {
    /// <summary>
    /// Images registered from cid: links are resolved against this collection. While it is null,
    /// whatever EmbeddedImage does with a null collection applies.
    /// </summary>
    private CIDImageCollection _templateImageCollection = null;
    private List<EmbeddedImage> _embeddedImages = new List<EmbeddedImage>();

    /// <summary>
    /// Initializes a new instance of Melmeto.Data.Converters.HtmlTextWriter.
    /// </summary>
    public HtmlTextWriter() : base() { }

    /// <summary>
    /// Initializes a new instance of Melmeto.Data.Converters.HtmlTextWriter. 
    /// </summary>
    /// <param name="baseWriter">Existing text writer to turn into a HTML text writer.</param>
    public HtmlTextWriter(TextWriter baseWriter) : base(baseWriter) { }

    /// <summary>
    /// Builds a complete HTML page showing the exception. The message and stack trace go through
    /// Write(string), so any markup in them is escaped instead of being rendered.
    /// </summary>
    public HtmlTextWriter(Exception ex)
    {
      // output the HTML body stuff.
      BaseWriter.Write("<HTML><BODY>");

      // output the exception details
      BaseWriter.Write("<H3>");
      Write(ex.Message);
      BaseWriter.Write("</H3>");

      // output the exceptions stack trace
      BaseWriter.Write("<BLOCKQUOTE>");
      // Inside PRE, newlines still become <br> and runs of spaces become &nbsp; because of the
      // escaping in Write(char).
      BaseWriter.Write("<PRE>");
      Write(ex.ToString());
      BaseWriter.Write("</PRE>");
      BaseWriter.Write("</BLOCKQUOTE>");

      // finish off byt the HTML body and HTML stuff
      BaseWriter.Write("</BODY></HTML>");
    }
		
    /// <summary>
    /// Returns the mime type for this formatted text.
    /// </summary>
    public string MimeType
    {
      get { return "text/html"; }
    }

    /// <summary>
    /// Writes a string to the text writer.
    /// </summary>
    /// <param name="s">A string value to write to the text writer.</param>
    public override void Write(string s)
    {
      if(string.IsNullOrEmpty(s))
        return;

      for(int i = 0; i < s.Length; i++)
      {
        if(char.IsSurrogatePair(s, i) && BaseWriter.Encoding.CodePage != System.Text.Encoding.Unicode.CodePage)
        {
          base.Write(string.Format("&#{0};", char.ConvertToUtf32(s, i)));
          i++;
        }
        else
          Write(s[i]);
      }
    }

    /// <summary>
    /// Writes a character to the text writer.
    /// </summary>
    /// <param name="c">A character to write to the text writer.</param>
    public override void Write(char c)
    {
      // Each character is escaped here, but tags written through BaseWriter or base.Write are
      // passed through unchanged.
      switch(c)
      {
        case '<':
          base.Write("&lt;");
          break;
        case '>':
          base.Write("&gt;");
          break;
        case '&':
          base.Write("&amp;");
          break;
        case '\'':
          base.Write("&#39;");
          break;
        case '\r':
          // dont output \r
          break;
        case '\n':
          base.Write("<br>");
          break;
        case '\t':
        case ' ':
          // The first space or tab in a run is written as a plain space and every later one as
          // &nbsp;, so HTML does not collapse the run. For example, three spaces become "
          // &nbsp;&nbsp;". A tab is written just like a space.
          if(char.IsWhiteSpace(LastChar))
          {
            base.Write("&nbsp;");
            // The last character is set to a space so the next blank in the run counts as
            // whitespace and is also written as &nbsp;.
            this.LastChar = ' ';
          }
          else
            base.Write(' ');
          break;
        case '\xA0':
          base.Write("&nbsp;");
          this.LastChar = ' ';
          break;
        default:
          CheckWideConversion(c);
          break;
      }
    }

    private void CheckWideConversion(char c)
    {
      // A UTF-16 target can hold any char as is. Other encodings get numeric references for
      // anything at or above 128, so 'é' (233) becomes "&#233;".
      if(BaseWriter.Encoding.CodePage == System.Text.Encoding.Unicode.CodePage)
        base.Write(c);
      else if(c >= 128)
        base.Write(string.Format("&#{0};", (int)c));
      else
        base.Write(c);
    }

    /// <summary>
    /// The div marks where the merge happens, and the marker text marks where the output is cut.
    /// Everything from the marker on is dropped, so later writes append after the merged content.
    /// </summary>
    private void MergeIntoIncompleteHTMLDocument(Data.DOM.Html.HtmlDocument other)
    {
      // create an invisible div with a Guid, so that replacements are not made over other content
      string id = System.Guid.NewGuid().ToString();
      BaseWriter.Write( string.Format("<div id='{0}'></div>", id) );    

      // output a marker to find the div
      string marker = System.Guid.NewGuid().ToString();
      Write(marker);

      // load the string builder content into the document
      string currentData = string.Empty;
      // The HtmlDocument is built from this writer's current output, so the div and the marker
      // written just above must already be in it.
      Data.DOM.Html.HtmlDocument base_doc = new Melmeto.Data.DOM.Html.HtmlDocument(this, out currentData);

      // merge the new data into this doc
      Data.DOM.Html.HtmlElement div = base_doc.Merge(other, id);

      if(div != null)
      {
        // The id is only needed to find the div, so it is removed from the output.
        div.Attributes.Remove("id");
      }

      string html = base_doc.OuterHTML;

      int pos = html.IndexOf(marker);

      // If the marker is missing, the cut position is unknown, so the method throws rather than
      // writing a truncated document.
      if(pos == -1)
        throw new ArgumentOutOfRangeException("Failed to locate marker position during incomplete HTML document merge");

      // substring the markup to just what we want
      StringBuilder sb = new StringBuilder(html.Substring(0, pos));

      // initialize the new writer
      BaseWriter = new StringWriter(sb);
    }

    public override void Write(IFormatWriter imprintWriter)
    {
      // A finished document cannot take appended text after its closing tags. Instead, both
      // documents are parsed, combined and written out again as one.
      if(DocumentComplete)
      {
        // load this doc into the XML document first
        string currentData = string.Empty;
        Data.DOM.Html.HtmlDocument base_doc = new Melmeto.Data.DOM.Html.HtmlDocument(this, out currentData);

        // blank out this writer, as we want to use the full scope of the imprint writer
        this.BaseWriter = new StringWriter();
        // This is cleared so the render below writes into the empty writer rather than taking the
        // merge path again.
        DocumentComplete = false;

        // write the stream out onto the string builder
        imprintWriter.Render(this);

        // load the document into the new HTML Document
        Data.DOM.Html.HtmlDocument new_doc = new Melmeto.Data.DOM.Html.HtmlDocument(this, out currentData);

        // merge the new HTML doc into the current doc
        base_doc += new_doc;

        // convert the document into a HTML string
        this.BaseWriter = new StringWriter(new StringBuilder(base_doc.OuterHTML));

        DocumentComplete = true;
      }
      else
      {
        if(imprintWriter is Data.DOM.Html.HtmlDocument)
        {
          Data.DOM.Html.HtmlDocument new_doc = new Melmeto.Data.DOM.Html.HtmlDocument(imprintWriter);

          if(new_doc.BODY == null)
            BaseWriter.Write(new_doc.OuterHTML);
          else
          {
            // A fragment with a non-empty HEAD needs a structural merge. Otherwise only the BODY
            // content is appended, and BODY attributes cannot be kept.
            if(new_doc.HEAD != null && string.IsNullOrEmpty(new_doc.HEAD.InnerHTML) == false)
              MergeIntoIncompleteHTMLDocument(new_doc);
            else if(new_doc.BODY.Attributes.Count > 0)
              throw new NotImplementedException("Unable to merge HTML document. It contains attributes in the <BODY> tag");
            else
              BaseWriter.Write(new_doc.BODY.InnerHTML);
          }
        }
        else
        {
          imprintWriter.Render(this);
        }
      }
    }

    /// <summary>
    /// Writes an image to the text writer.
    /// </summary>
    /// <param name="image">An image value to write to the text writer.</param>
    public void Write(Image image)
    {
      CIDImage cidImage = new CIDImage(image);
      EmbeddedImage.RegisterCIDImage(cidImage);

      // This is checked before anything is written, because the img tag's own '<' would make the
      // check return true.
      bool IsInTag = IsInHTMLTag;
      // Inside an open tag, only the URL is written, for example as the value of an attribute that
      // is already being written.
      if(!IsInTag)
        base.Write(string.Format("<img border=0 width={0} height={1} src='", image.Size.Width, image.Size.Height));
      Write(new Uri(cidImage.URL));

      if(!IsInTag)
        base.Write("'>");
    }

    private bool IsInHTMLTag
    {
      get
      {
        bool InTag = false;

        // Writers other than StringWriter cannot be read back, so they always count as being
        // outside a tag.
        if(this.BaseWriter is StringWriter)
        {
          StringBuilder currentString = (this.BaseWriter as StringWriter).GetStringBuilder();

          if(currentString != null)
          {
            // Scans all of the output on every call, so the cost grows with the length of the
            // document. A '<' or '>' inside text is escaped, so only markup counts.
            for (int i = 0; i < currentString.Length; i++)
            {
              if(currentString[i] == '<')
                InTag = true;
              else if(currentString[i] == '>')
                InTag = false;
            }
          }
        }

        return InTag;
      }

    }
    /// <summary>
    /// Writes a uri to the text writer.
    /// </summary>
    /// <param name="uri">A uri value to write to the text writer.</param>
    public void Write(Uri uri)
    {
      base.Write(ConvertUriToString(uri));
    }

    /// <summary>
    /// Converts the uri given into a string.
    /// </summary>
    /// <param name="url">The url to convert.</param>
    /// <returns>The converted string.</returns>
    protected virtual string ConvertUriToString(Uri url)
    {
      if(url.Scheme == "cid")
      {
        try
        {
          // Writing a cid: link also registers its image for embedding. An id that matches no
          // image throws ImageNotFoundException, and the link is then written without an
          // attachment.
          Images.Add(new EmbeddedImage( url.ToString(), url, TemplateImageCollection));
        }
        catch (EmbeddedImage.ImageNotFoundException)
        { } // try to add the image (will add it if the id is from an image). Not fussed if it fails
      }

      return url.ToString();
    }

    public List<EmbeddedImage> Images
    {
      get { return this._embeddedImages; }
    }

    public CIDImageCollection TemplateImageCollection
    {
      get { return this._templateImageCollection; }
      set { this._templateImageCollection = value; }
    }

    public override string ToString()
    {
      return BaseWriter.ToString();
    }

    /// <summary>
    /// Embedded images are disposed before the base writer.
    /// </summary>
    public override void Dispose()
    {
      // ensure all embedded images are disposed too.
      foreach(EmbeddedImage image in Images)
        image.Dispose();

      base.Dispose();
    }
  }
}
