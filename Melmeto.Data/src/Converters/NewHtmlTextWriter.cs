/*
 * Collects HTML, whether written as text or merged from parsed documents, into thirteen ordered
 * segment streams and then copies them as one document to a backing stream. Written text goes
 * through the private Redirector, which holds back html, head and body tags as tag objects and
 * switches the target segment as each one is seen; all other text lands in the current segment.
 * Merged HtmlDocuments are split into the same segments: their html, head and body attributes are
 * added to the held tags, Content-Type meta charsets are rewritten to this writer's encoding, and
 * image URLs are converted. The odd-numbered segments are sub-streams whose bytes come from
 * OnDemandContent, which renders the held tags. Setting DocumentComplete to true copies the
 * assembled stream out, and later merges throw.
 */
namespace Melmeto.Data.Converters
{
  using System;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.IO;
  using System.Text;
  using Melmeto.Common;
  using Melmeto.Common.Extensions;
  using Melmeto.Common.Win32;
  using Melmeto.Common.Win32.CIDProtocol;
  using Melmeto.Data.DOM.Html;
  using Melmeto.Data.Converters.DOM.Html;
  using Melmeto.IO;

  [Serializable]
  public class NewHtmlTextWriter : HtmlTextWriter
  {
    #region Members

    /// <summary>
    /// Character-level router that sits in BaseWriter and decides which segment each piece of
    /// written text goes to; it stays null when the parameterless constructor is used.
    /// </summary>
    private Redirector _redirector;
    private HtmlTag _htmlTag = null;
    private HtmlTag _headTag = null;
    private HtmlTag _bodyTag = null;
    /// <summary>
    /// Holds the thirteen segments built by PrepareCompoundStream. Even indexes are content buffers
    /// and odd indexes are tag slots, in document order.
    /// </summary>
    private CompoundStream _compoundStream = new CompoundStream();
    private Stream _backingStream = null;
    private Encoding _encoding = Encoding.Default;
    
    #endregion
    
    #region Constructors

    public NewHtmlTextWriter()
    {
    }

    /// <summary>
    /// _encoding must be set before the Redirector is built, because the Redirector's constructor
    /// opens a StreamWriter using its Encoding property, which reads _encoding.
    /// </summary>
    public NewHtmlTextWriter(Stream backingStream, Encoding enc)
    {
      _encoding = enc;
      _backingStream = backingStream;
      _redirector = new Redirector(this);
      // From here on, text written through the base writer passes character by character through
      // the Redirector's tag detection.
      BaseWriter = _redirector;
    }

    public NewHtmlTextWriter(Stream backingStream)
      : this(backingStream, Encoding.Default)
    {
    }

    #endregion

    #region Basic overrides

    /// <summary>
    /// Setting this to false only passes the value through; setting it to true also emits the
    /// document.
    /// </summary>
    public override bool DocumentComplete
    {
      get
      {
        return base.DocumentComplete;
      }
      set
      {
        // The Redirector is flushed first so text still buffered in its current StreamWriter
        // reaches its segment. The compound stream is then rewound so the copy starts at segment
        // 0.
        if (value)
        {
          //Flush our TextWriter
          _redirector.Flush();

          //Copy to backingStream
          _compoundStream.Position = 0;
          StreamExtensions.CopyTo(_compoundStream, _backingStream);
        }
        base.DocumentComplete = value;
      }
    }

    /// <summary>
    /// HtmlDocument input is split into the segments; any other format writer renders itself into
    /// this writer, so its text passes through the Redirector.
    /// </summary>
    public override void Write(IFormatWriter imprintWriter)
    {
      if (DocumentComplete)
      {
        throw new InvalidOperationException("Cannot merge documents after DocumentComplete is set");
      }
      if (imprintWriter is HtmlDocument)
      {
        HtmlDocument newHtmlDocument = new HtmlDocument(imprintWriter);
        MergeIntoIncompleteHTMLDocument(newHtmlDocument);        
      }
      else
      {
        imprintWriter.Render(this);
      }
    }

    /// <summary>
    /// Registers the image under a CID URL and writes a sized img tag pointing at it. For example,
    /// a 100x50 image produces "&lt;img border=0 width=100 height=50 src='" plus the URL plus
    /// "'&gt;".
    /// </summary>
    public void Write(Image image)
    {
      CIDImage cidImage = new CIDImage(image);
      EmbeddedImage.RegisterCIDImage(cidImage);
      // When a tag is already open, for example inside a src attribute the caller is writing, only
      // the URL is written. The opening text sent to BaseWriter starts the Redirector's tag
      // buffer, and "'>" closes it, so the whole img tag reaches the current segment in one piece.
      bool isWrittenWithinHtmlTag = IsInHTMLTag;
      if (!isWrittenWithinHtmlTag)
      {
        BaseWriter.Write(String.Format("<img border=0 width={0} height={1} src='", image.Size.Width, image.Size.Height));
      }
      Write(new Uri(cidImage.URL));
      if (!isWrittenWithinHtmlTag)
      {
        BaseWriter.Write("'>");
      }
    }

    public void Write(Uri uri)
    {
      base.Write(ConvertUriToString(uri));
    }

    #endregion
    
    #region Properties

    /// <summary>
    /// Each segment accessor builds the segments on first use. The setters swap in a different
    /// stream object, which the Redirector uses to move text that was collected before the document
    /// structure was known.
    /// </summary>
    public FileBackedMemoryStream contentBeforeHtmlTag
    {
      get
      {
        PrepareCompoundStream();
        return _compoundStream.Streams[0] as FileBackedMemoryStream;
      }
      set
      {
        PrepareCompoundStream();
        _compoundStream.Streams[0] = value;
      }
    }
    public FileBackedMemoryStream contentBeforeHeadTag
    {
      get
      {
        PrepareCompoundStream();
        return _compoundStream.Streams[2] as FileBackedMemoryStream;
      }
      set
      {
        PrepareCompoundStream();
        _compoundStream.Streams[2] = value;
      }
    }
    /// <summary>
    /// Head and body contents have only getters, so those two segments keep the stream objects
    /// created by PrepareCompoundStream.
    /// </summary>
    public FileBackedMemoryStream contentHeadTag
    {
      get
      {
        PrepareCompoundStream();
        return _compoundStream.Streams[4] as FileBackedMemoryStream;
      }
    }
    public FileBackedMemoryStream contentBeforeBodyTag
    {
      get
      {
        PrepareCompoundStream();
        return _compoundStream.Streams[6] as FileBackedMemoryStream;
      }
      set
      {
        PrepareCompoundStream();
        _compoundStream.Streams[6] = value;
      }
    }
    public FileBackedMemoryStream contentBodyTag
    {
      get
      {
        PrepareCompoundStream();
        return _compoundStream.Streams[8] as FileBackedMemoryStream;
      }
    }
    public FileBackedMemoryStream contentAfterBodyTag
    {
      get
      {
        PrepareCompoundStream();
        return _compoundStream.Streams[10] as FileBackedMemoryStream;
      }
      set
      {
        PrepareCompoundStream();
        _compoundStream.Streams[10] = value;
      }
    }
    public FileBackedMemoryStream contentAfterHtmlTag
    {
      get
      {
        PrepareCompoundStream();
        return _compoundStream.Streams[12] as FileBackedMemoryStream;
      }
      set
      {
        PrepareCompoundStream();
        _compoundStream.Streams[12] = value;
      }
    }

    /// <summary>
    /// Creates a bare html tag on first access, so merged attributes have a tag to attach to.
    /// OnDemandContent reads the field rather than this property, so the slot stays empty unless a
    /// tag was parsed or created here.
    /// </summary>
    public HtmlTag HTML
    {
      get 
      {
        if (_htmlTag == null)
        {
          _htmlTag = new HtmlTag("<html>");
        }
        return _htmlTag;
      }
    }
    public HtmlTag HEAD
    {
      get 
      {
        if (_headTag == null)
        {
          _headTag = new HtmlTag("<head>");
        }
        return _headTag;
      }
    }
    public HtmlTag BODY
    {
      get 
      {
        if (_bodyTag == null)
        {
          _bodyTag = new HtmlTag("<body>");
        }
        return _bodyTag;
      }
    } 
    #endregion

    #region Private functions

    /// <summary>
    /// Runs once; a non-empty stream list means the segments already exist. The index comments
    /// below are the positions that every segment accessor and OnDemandContent rely on.
    /// </summary>
    private void PrepareCompoundStream()
    {
      if (_compoundStream.Streams.Count > 0)
      {
        return;
      }
      //Prepare basic streams
      _compoundStream.addStream(new FileBackedMemoryStream());//Content before HTML tag - 0
      _compoundStream.addStream(new SubStream());//HTML tag - 1
      _compoundStream.addStream(new FileBackedMemoryStream());//Content between HTML and HEAD tag - 2
      _compoundStream.addStream(new SubStream());//HEAD tag - 3
      _compoundStream.addStream(new FileBackedMemoryStream());//Content in HEAD tag - 4
      _compoundStream.addStream(new SubStream());//Closing HEAD tag - 5
      _compoundStream.addStream(new FileBackedMemoryStream());//Content between BODY and HEAD tags - 6
      _compoundStream.addStream(new SubStream());//BODY tag - 7
      _compoundStream.addStream(new FileBackedMemoryStream());//Content in BODY tag - 8
      _compoundStream.addStream(new SubStream());//Closing BODY tag - 9
      _compoundStream.addStream(new FileBackedMemoryStream());//Content after BODY - 10
      _compoundStream.addStream(new SubStream());//Closing HTML tag - 11
      _compoundStream.addStream(new FileBackedMemoryStream());//Content after HTML - 12

      //Subscribe to on-demand streaming of content in sub-streams
      ((SubStream)_compoundStream.Streams[1]).OnDemandContent += new SubStream.DemandContent(OnDemandContent);
      ((SubStream)_compoundStream.Streams[3]).OnDemandContent += new SubStream.DemandContent(OnDemandContent);
      ((SubStream)_compoundStream.Streams[5]).OnDemandContent += new SubStream.DemandContent(OnDemandContent);
      ((SubStream)_compoundStream.Streams[7]).OnDemandContent += new SubStream.DemandContent(OnDemandContent);
      ((SubStream)_compoundStream.Streams[9]).OnDemandContent += new SubStream.DemandContent(OnDemandContent);
      ((SubStream)_compoundStream.Streams[11]).OnDemandContent += new SubStream.DemandContent(OnDemandContent);
    }

    /// <summary>
    /// Fills a tag slot when its sub-stream asks for content. It renders the opening or closing
    /// form of the held html, head or body tag into a fresh MemoryStream using the writer's
    /// encoding, and leaves the slot empty when no such tag exists.
    /// </summary>
    private void OnDemandContent(object sender, DemandContentEventArgs args)
    {
      SubStream s = args.Stream as SubStream;
      if (s == null)
      {
        throw new InvalidOperationException("Content demanded for a stream that wasn't a sub-stream");
      }
      MemoryStream ms = new MemoryStream();
      StreamWriter w = new StreamWriter(ms, Encoding);
      // The slot is identified by reference against the fixed positions: 1 and 11 are html open
      // and close, 3 and 5 are head, and 7 and 9 are body.
      if (args.Stream == _compoundStream.Streams[1])
      {
        if (_htmlTag != null)
        {
          _htmlTag.WriteOuterOpening(w);
        }
      }
      else if (args.Stream == _compoundStream.Streams[3])
      {
        if (_headTag != null)
        {
          _headTag.WriteOuterOpening(w);
        }
      }
      else if (args.Stream == _compoundStream.Streams[5])
      {
        if (_headTag != null)
        {
          _headTag.WriteOuterClosing(w);
        }
      }
      else if (args.Stream == _compoundStream.Streams[7])
      {
        if (_bodyTag != null)
        {
          _bodyTag.WriteOuterOpening(w);
        }
      }
      else if (args.Stream == _compoundStream.Streams[9])
      {
        if (_bodyTag != null)
        {
          _bodyTag.WriteOuterClosing(w);
        }
      }
      else if (args.Stream == _compoundStream.Streams[11])
      {
        if (_htmlTag != null)
        {
          _htmlTag.WriteOuterClosing(w);
        }
      }
      else
      {
        throw new InvalidOperationException("Attempt to demand content for unexpected stream");
      }
      w.Flush();
      // The flush above must run before this hand-over, or the StreamWriter's buffered characters
      // would be missing from the slot's bytes.
      s.backingStream = ms;
    }

    /// <summary>
    /// Rewrites a CSS url(...) token through ConvertUriToString and appends the result to the
    /// StringBuilder passed as the callback object.
    /// </summary>
    private bool fixer_UrlTokenFound(object sender, TokenFoundArgs e)
    {
      StringBuilder sb = e.CallbackObject as StringBuilder;
      // Strips the four-character "url(" prefix and the closing parenthesis. For example,
      // "url(a.png)" has length 10, so Substring(4, 5) gives "a.png".
      string value = e.Token.Substring(4, e.Token.Length - 5);
      sb.AppendFormat("url({0})", ConvertUriToString(new Uri(value)));
      return false;
    }

    /// <summary>
    /// Like the img and body handlers below, this replaces the attribute with the converted URI
    /// wrapped in single quotes.
    /// </summary>
    private bool fixer_HandleTableBackground(object sender, HtmlElement table)
    {
      table.Attributes["background"].Value = String.Format("'{0}'", ConvertUriToString(new Uri(table.Attributes["background"].Value)));
      return false;
    }

    private bool fixer_HandleImageSource(object sender, HtmlElement img)
    {
      img.Attributes["src"].Value = String.Format("'{0}'", ConvertUriToString(new Uri(img.Attributes["src"].Value)));
      return false;
    }

    private bool fixer_HandleBodyBackground(object sender, HtmlElement body)
    {
      body.Attributes["background"].Value = String.Format("'{0}'", ConvertUriToString(new Uri(body.Attributes["background"].Value)));
      return false;
    }

    /// <summary>
    /// Lets ImageFixer walk the body and convert image, background and CSS url references in place,
    /// then writes the body's inner HTML. The handlers are detached again before the fixer is
    /// disposed.
    /// </summary>
    private void MergeBodyAndHandleImages(StreamWriter sw, HtmlElement body)
    {
      using (ImageFixer fixer = new ImageFixer())
      {
        fixer.HandleBodyBackground += new ImageFixer.ImageFixerEventHandler(fixer_HandleBodyBackground);
        fixer.HandleImageSource += new ImageFixer.ImageFixerEventHandler(fixer_HandleImageSource);
        fixer.HandleTableBackground += new ImageFixer.ImageFixerEventHandler(fixer_HandleTableBackground);
        fixer.UrlTokenFound += new ImageFixer.ImageFixerUrlTokenHandler(fixer_UrlTokenFound);
        fixer.FixImages(body);
        fixer.HandleBodyBackground -= new ImageFixer.ImageFixerEventHandler(fixer_HandleBodyBackground);
        fixer.HandleImageSource -= new ImageFixer.ImageFixerEventHandler(fixer_HandleImageSource);
        fixer.HandleTableBackground -= new ImageFixer.ImageFixerEventHandler(fixer_HandleTableBackground);
        fixer.UrlTokenFound -= new ImageFixer.ImageFixerUrlTokenHandler(fixer_UrlTokenFound);
        if (body != null)
        {
          sw.Write(body.InnerHTML);
        }
      }
    }

    /// <summary>
    /// Copies head children in order. A meta whose http-equiv is exactly "Content-Type" (a
    /// case-sensitive match) is cloned, and its content is set to text/html with the target
    /// writer's charset name, such as "utf-8" for UTF-8.
    /// </summary>
    private void HandleMetaTags(StreamWriter sw, HtmlElement head)
    {
      foreach (IHTMLDOMNode node in head.Children)
      {
        if (node is HtmlElement)
        {
          HtmlElement e = (HtmlElement)node;
          if (e.TagName.ToLower().Equals("meta", StringComparison.InvariantCultureIgnoreCase))
          {
            if (e.Attributes.ContainsAttribute("http-equiv"))
            {
              if (e.Attributes["http-equiv"].Value.Equals("Content-Type"))
              {
                HtmlElement m = (HtmlElement)e.Clone();
                m.Attributes["content"].Value = string.Format("text/html; charset={0}", sw.Encoding.WebName);
                sw.Write(m.OuterHTML);
              }
              else
              {
                sw.Write(e.OuterHTML);
              }
            }
            else
            {
              sw.Write(e.OuterHTML);
            }
          }
          else
          {
            sw.Write(e.OuterHTML);
          }
        }
        else
        {
          sw.Write(node.OuterHTML);
        }
      }
    }

    /// <summary>
    /// Writes the pre-html text with its first meta tag replaced by a Content-Type meta carrying
    /// the writer's charset. This happens only when "&lt;meta", "http-equiv" and "content-type" all
    /// appear, compared in lower case; otherwise nothing is written to the stream.
    /// </summary>
    private void HandleMetaTagBeforeHTML(StreamWriter sw, string iCantBelieveVisualStudioIsSoHorrible)
    {
      string iCantBelieveVisualStudioIsSoHorribleLowerCase = iCantBelieveVisualStudioIsSoHorrible.ToLowerInvariant();
      if (iCantBelieveVisualStudioIsSoHorribleLowerCase.Contains("<meta") &&
        iCantBelieveVisualStudioIsSoHorribleLowerCase.Contains("http-equiv") &&
        iCantBelieveVisualStudioIsSoHorribleLowerCase.Contains("content-type"))
      {
        // The text before the first meta tag is kept, and the text resumes after the first '>'
        // that follows it. For example, "a<meta x>b" yields "a", the new meta tag, then "b".
        int acceptableIndex = iCantBelieveVisualStudioIsSoHorribleLowerCase.IndexOf("<meta", StringComparison.InvariantCulture);
        sw.Write(iCantBelieveVisualStudioIsSoHorrible.Substring(0, acceptableIndex));
        sw.Write("<meta http-equiv='Content-Type' content='text/html; charset={0}'>", sw.Encoding.WebName);
        sw.Write(iCantBelieveVisualStudioIsSoHorrible.Substring(iCantBelieveVisualStudioIsSoHorrible.IndexOf('>', acceptableIndex) + 1));
      }
    }

    /// <summary>
    /// Spreads a parsed document across the segments, matching each of its regions to the same
    /// region of this document. A document that fails IsValidHtmlDocument is written whole into the
    /// body segment.
    /// </summary>
    private void MergeIntoIncompleteHTMLDocument(HtmlDocument other)
    {
      // Flushes text already written, so it reaches the segment streams before the StreamWriters
      // below add to them.
      Flush();
      StreamWriter sw;
      if (other.IsValidHtmlDocument)
      {
        //Handle before HTML tag
        sw = new StreamWriter(contentBeforeHtmlTag, Encoding);
        HandleMetaTagBeforeHTML(sw, other.BeforeHTML);
        sw.Flush();
        if (other.HTML != null)
        {
          // A fresh empty collection is needed so the += merge has something to add into.
          if (!HTML.HasAttributes)
          {
            HTML.Attributes = new HtmlAttributeCollection(null);
          }
          HTML.Attributes += other.HTML.Attributes;
        }

        //Handle before HEAD tag
        sw = new StreamWriter(contentBeforeHeadTag, Encoding);
        sw.Write(other.BeforeHEAD);
        sw.Flush();

        if (other.HEAD != null)
        {
          if (!HEAD.HasAttributes)
          {
            HEAD.Attributes = new HtmlAttributeCollection(null);
          }
          HEAD.Attributes += other.HEAD.Attributes;
          //Handle Head tag
          sw = new StreamWriter(contentHeadTag, Encoding);
          HandleMetaTags(sw, other.HEAD);
          sw.Flush();
        }

        // Before-body text goes to its own segment when there is a body or no head at all. With a
        // head but no body it goes into the body contents, as the case below shows.
        if (other.HEAD == null || other.BODY != null)
        {
          //Handle BeforeBody content
          sw = new StreamWriter(contentBeforeBodyTag, Encoding);
          sw.Write(other.BeforeBODY);
          sw.Flush();
        }
        if (other.BODY != null)
        {
          if (!BODY.HasAttributes)
          {
            BODY.Attributes = new HtmlAttributeCollection(null);
          }
          BODY.Attributes += other.BODY.Attributes;
          //Handle Body tag
          sw = new StreamWriter(contentBodyTag, Encoding);
          MergeBodyAndHandleImages(sw, other.BODY);
          sw.Flush();
        }
        // With neither head nor body, the html element's inner HTML, or the whole document's inner
        // HTML when there is no html element, is treated as body content.
        if (other.HEAD == null && other.BODY == null)
        {
          //Handle BG use-case
          sw = new StreamWriter(contentBodyTag, Encoding);
          if (other.HTML != null)
          {
            sw.Write(other.HTML.InnerHTML);
          }
          else
          {
            sw.Write(other.InnerHTML);
          }
          sw.Flush();
        }
        if (other.HEAD != null && other.BODY == null)
        {
          sw = new StreamWriter(contentBodyTag, Encoding);
          sw.Write(other.BeforeBODY);
          sw.Flush();
        }

        //Handle after content
        sw = new StreamWriter(contentAfterBodyTag, Encoding);
        sw.Write(other.AfterBODY);
        sw.Flush();

        //Handle after HTML tag
        sw = new StreamWriter(contentAfterHtmlTag, Encoding);
        sw.Write(other.AfterHTML);
        sw.Flush();
      }
      else
      {
        //Write everything into Body tag
        sw = new StreamWriter(contentBodyTag, Encoding);
        // Without a body element, the whole document is passed as the element to fix and write.
        MergeBodyAndHandleImages(sw, other.BODY ?? other);
        sw.Flush();
      }
    }

    /// <summary>
    /// True between a '&lt;' and its '&gt;' as seen by the Redirector.
    /// </summary>
    private bool IsInHTMLTag
    {
      get
      {
        return _redirector.InTag;
      }
    } 
    #endregion

    /// <summary>
    /// Routes characters into the segment streams. Text outside tags goes to the current segment.
    /// From '&lt;' up to '&gt;', characters are buffered and then classified by HandleTag.
    /// </summary>
    private class Redirector : TextWriter
    {
      #region Members

      private NewHtmlTextWriter _newWriter = null;
      private TextWriter _currentWriter = null;
      private bool _inTag = false;
      private string _currentTag;
      #endregion

      #region Constructors

      internal Redirector(NewHtmlTextWriter newWriter)
      {
        _newWriter = newWriter;
        // Going through the accessor also builds the segments, so all thirteen exist once the
        // writer is constructed.
        SetCurrentWriter(HtmlTextWriter.contentBeforeHtmlTag);
      }

      #endregion

      #region Overrides

      /// <summary>
      /// Every written character passes through here, including those from the string overload. For
      /// "&lt;p&gt;x", the three characters "&lt;p&gt;" are buffered and handed to HandleTag, and
      /// then "x" goes straight to the current segment.
      /// </summary>
      public override void Write(char value)
      {
        if (_inTag)
        {
          _currentTag += value;
          if (value == '>')
          {
            _inTag = false;
            HandleTag();
          }
          return;
        }
        // Any '<' outside a tag starts a new tag buffer.
        if (value == '<')
        {
          _inTag = true;
          _currentTag = "<";
          return;
        }
        CurrentWriter.Write(value);
      }

      public override void Write(string value)
      {
        foreach (char c in value)
        {
          Write(c);
        }
      }

      public override void Flush()
      {
        CurrentWriter.Flush();
      }

      /// <summary>
      /// A new NoBOMEncoding wrapper around the owner's encoding is returned on each read, and that
      /// wrapper is what SetCurrentWriter's StreamWriters use.
      /// </summary>
      public override Encoding Encoding
      {
        get
        {
          return new NoBOMEncoding(HtmlTextWriter._encoding);
        }
      }
      #endregion

      #region Properties

      public NewHtmlTextWriter HtmlTextWriter
      {
        get
        {
          return _newWriter;
        }
      }

      public TextWriter CurrentWriter
      {
        get
        {
          return _currentWriter;
        }
      }

      public bool InTag
      {
        get
        {
          return _inTag;
        }
      } 
      #endregion

      /// <summary>
      /// The old writer is flushed before switching so its buffered characters land in the segment
      /// they were written for.
      /// </summary>
      private void SetCurrentWriter(FileBackedMemoryStream fbMemStm)
      {
        if (_currentWriter != null)
        {
          // The flush goes to whichever stream object the old writer holds. When HandleTag has
          // just moved that stream to another slot, the pending text therefore follows it there.
          _currentWriter.Flush();
        }
        _currentWriter = new StreamWriter(fbMemStm, Encoding);
      }

      /// <summary>
      /// Stores html, head and body tags in the owner instead of writing them, and moves the
      /// current segment along the document order. Opening tags enter a segment; closing tags move
      /// to the segment after the matching close slot. Single tags are stored, but only for head
      /// and body do they also switch segments.
      /// </summary>
      private void HandleTag()
      {
        HtmlTag tag = HtmlTag.TryParse(_currentTag);
        if(String.Compare(tag.Name,"html",true) == 0)
        {
          if (tag.TagType == HtmlTag.enumTagType.Opening || tag.TagType == HtmlTag.enumTagType.Single)
          {
            // The owner's field is replaced directly, so the last opening or single html tag
            // written is the one rendered into slot 1.
            HtmlTextWriter._htmlTag = tag;
          }
          if (tag.TagType == HtmlTag.enumTagType.Opening)
          {
            SetCurrentWriter(HtmlTextWriter.contentBeforeHeadTag);
          }
          else if (tag.TagType == HtmlTag.enumTagType.Closing)
          {
            SetCurrentWriter(HtmlTextWriter.contentAfterHtmlTag);
          }
        }
        else if(String.Compare(tag.Name,"head",true) == 0)
        {
          if (tag.TagType == HtmlTag.enumTagType.Opening || tag.TagType == HtmlTag.enumTagType.Single)
          {
            HtmlTextWriter._headTag = tag;
          }
          // A head opening tag with no html tag seen moves everything written so far from segment
          // 0 to segment 2. For example, "hi<head>" places "hi" between the empty html slot and
          // the head slot.
          if (tag.TagType == HtmlTag.enumTagType.Opening)
          {
            //Handle pure comment BG case
            if (HtmlTextWriter._htmlTag == null)
            {
              //Assume pure comment BG
              HtmlTextWriter.contentBeforeHeadTag = HtmlTextWriter.contentBeforeHtmlTag;
              HtmlTextWriter.contentBeforeHtmlTag = new FileBackedMemoryStream();
            }
            SetCurrentWriter(HtmlTextWriter.contentHeadTag);
          }
          else
          {
            SetCurrentWriter(HtmlTextWriter.contentBeforeBodyTag);
          }
        }
        else if(String.Compare(tag.Name,"body",true) == 0)
        {
          if (tag.TagType == HtmlTag.enumTagType.Opening || tag.TagType == HtmlTag.enumTagType.Single)
          {
            HtmlTextWriter._bodyTag = tag;
          }
          // For a body opening tag with no head seen, the text gathered so far moves to segment 6.
          // It comes from segment 0 when no html tag was seen, or from segment 2 when one was.
          if (tag.TagType == HtmlTag.enumTagType.Opening)
          {
            //Handle pure comment BG case
            if (HtmlTextWriter._headTag == null)
            {
              if (HtmlTextWriter._htmlTag == null)
              {
                //Assume pure comment BG
                HtmlTextWriter.contentBeforeBodyTag = HtmlTextWriter.contentBeforeHtmlTag;
                HtmlTextWriter.contentBeforeHtmlTag = new FileBackedMemoryStream();//Ensures wo don't replace the original content below
              }
              else
              {
                //Assume BG
                HtmlTextWriter.contentBeforeBodyTag = HtmlTextWriter.contentBeforeHeadTag;
                HtmlTextWriter.contentBeforeHeadTag = new FileBackedMemoryStream();//Ensures wo don't replace the original content below
              }
            }
            
            SetCurrentWriter(HtmlTextWriter.contentBodyTag);
          }
          else
          {
            SetCurrentWriter(HtmlTextWriter.contentAfterBodyTag);
          }
        }
        else
        {
          // Any other tag is written whole to the current segment, since it does not affect the
          // structure.
          _currentWriter.Write(_currentTag);
        }
      }
    }
  }
}
