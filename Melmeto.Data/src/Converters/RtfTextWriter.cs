namespace Melmeto.Data.Converters
{
  using System;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.IO;
  using System.Runtime.InteropServices;
  using Melmeto.Common.Win32;
  using Melmeto.Data.DOM.Rtf;

  /// <summary>
  /// Rtf-specific TextWriter class
  /// </summary>
  [Serializable]
  public class RtfTextWriter : BaseTextWriter, IMelmetoTextWriter
  {
    /// <summary>
    /// Shared header: ANSI code page 1252, default font 0, and a colour table with one entry.
    /// </summary>
    public static string RtfHeader = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\colortbl ;\red200\green200\blue255;}";

    public static string RtfFooter = @"}";

    #region Constructor
    
    /// <summary>
    /// Constructor
    /// </summary>
    public RtfTextWriter()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="baseWriter">The TextWriter to base all writing to</param>
    public RtfTextWriter(TextWriter baseWriter)
      : base(baseWriter)
    {
    } 

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ex">Exception to render on-screen</param>
    public RtfTextWriter(Exception ex)
    {
      //Write a new rtf header
      BaseWriter.Write(@"{\rtf1\ansi\ansicpg1252\deff0\deflang2057{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}{\f1\fmodern\fprq1\fcharset0 Courier New;}}\viewkind4\uc1\pard\f0\fs32 ");
      //Write error message
      Write(ex.Message);
      // Goes through Write(char), so the newline becomes \par and the \r is dropped.
      Write("\r\n");
      //Write stack trace
      BaseWriter.Write(@"\page\pard\li568\f1\fs22 ");
      Write(ex.ToString());
      BaseWriter.Write(@"}");
    }    

    #endregion

    #region Public properties

    #region IMelmetoTextWriter Members

    /// <summary>
    /// MimeType to serve
    /// </summary>
    public string MimeType
    {
      get { return "text/rtf"; }
    }

    #endregion

    #endregion

    #region Public methods - Overrides

    public override void Write(string s)
    {
      if (String.IsNullOrEmpty(s))
      {
        return;
      }
      foreach (char c in s)
      {
        Write(c);
      }
    }

    /// <summary>
    /// Escapes RTF control characters; \r is dropped because \n alone produces the paragraph break.
    /// </summary>
    public override void Write(char c)
    {
      switch (c)
      {
        case '\n':
          BaseWriter.Write(@"\par" + "\r\n");
          break;
        case '\t':
          BaseWriter.Write(@"\tab ");
          break;
        case '{':
          BaseWriter.Write(@"\{");
          break;
        case '}':
          BaseWriter.Write(@"\}");
          break;
        case '\\':
          BaseWriter.Write(@"\\");
          break;
        case '\r':
          //Ignore
          break;
        default:
          CheckWideConversion(c);
          break;
      }
    }

    private void CheckWideConversion(char c)
    {
      if ((int)c >= 128)
      {
        BaseWriter.Write(String.Format("\\u{0} ?", unchecked((short)c)));
      }
      else
      {
        BaseWriter.Write(c);
      }
    }

    public override void Write(IFormatWriter imprintWriter)
    {
      if (DocumentComplete)
      {
        //Document has been completed. We will need to move down begin/end pair
        string endRtfTail;
        RtfDocument originalDoc = new RtfDocument(this, out endRtfTail);
        BaseWriter = new StringWriter();
        DocumentComplete = false;
        imprintWriter.Render(this);//Overwrite
        RtfDocument newDoc = new RtfDocument(this, out endRtfTail);
        originalDoc += newDoc;
        //Replace original content with new
        BaseWriter = new StringWriter(new System.Text.StringBuilder(originalDoc.RtfText));
        DocumentComplete = true;
      }
      else if (imprintWriter is RtfDocument)
      {
        //Make sure everything can be merged - insert our Rtf content in the end 
        RtfDocument newDoc = new RtfDocument(imprintWriter);
        string endRtfTail;
        RtfDocument originalDoc = new RtfDocument(this, out endRtfTail);
        originalDoc += newDoc;
        string content = originalDoc.RtfText;
        // The merged text must end with the same tail as ours; the tail is then cut off so further
        // content can be appended before it.
        if (!content.Substring(content.Length - endRtfTail.Length).Equals(endRtfTail))
        {
          throw new InvalidOperationException("Tail of new markup doesn't match");
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder(content.Substring(0, content.Length - endRtfTail.Length));
        BaseWriter = new StringWriter(sb);
      }
      else
      {
        //Can't merge by cutting tail off, render normally
        imprintWriter.Render(this);
      }
    }

    public void Write(Image image)
    {
      BaseWriter.Write(@"{\pict\wmetafile8");
      // picw/pich are in hundredths of a millimetre and goals in twips at an assumed 96 DPI; e.g.
      // 96 px gives picw 2540 and picwgoal 1440.
      BaseWriter.Write(@"\picw" + ((int)(((decimal)image.Width) * 2540m / 96m)));
      BaseWriter.Write(@"\pich" + ((int)(((decimal)image.Height) * 2540m / 96m)));
      BaseWriter.Write(@"\picwgoal" + ((int)(((decimal)image.Width) * 1440m / 96m)));
      BaseWriter.Write(@"\pichgoal" + ((int)(((decimal)image.Height) * 1440m / 96m)));
      BaseWriter.Write(" ");
      Metafile wmf = null;
      try
      {
        MemoryStream ms = new MemoryStream();
        // A 1x1 bitmap's device context serves only as the reference device for creating the
        // metafile.
        using (Bitmap bmp = new Bitmap(1, 1))
        {
          using (Graphics g = Graphics.FromImage(bmp))
          {
            IntPtr hdc = g.GetHdc();
            wmf = new Metafile(ms, hdc);
            g.ReleaseHdc(hdc);
          }
        }

        //Draw the image into the metafile
        using (Graphics gw = Graphics.FromImage(wmf))
        {
          gw.DrawImage(image, new Point(0, 0));
        }

        IntPtr emf_data = wmf.GetHenhmetafile();
        try
        {
          //Convert EMF to WMF
          int bufsize = (int)NativeMethods.GdipEmfToWmfBits(emf_data, 0, null, 8, NativeMethods.EmfToWmfBitsFlags.EmfToWmfBitsFlagsDefault);
          byte[] wmf_data = new byte[bufsize];
          NativeMethods.GdipEmfToWmfBits(emf_data, (uint)bufsize, wmf_data, 8, NativeMethods.EmfToWmfBitsFlags.EmfToWmfBitsFlagsDefault);

          //Write hex representation of WMF
          foreach (byte b in wmf_data)
          {
            BaseWriter.Write(String.Format("{0:X2}", b));
          }
          BaseWriter.Write("}");
        }
        finally
        {
          // The handle from GetHenhmetafile is freed here in all cases.
          DeleteEnhMetaFile(emf_data);
          emf_data = IntPtr.Zero;
        }
      }
      finally
      {
        if (wmf != null) wmf.Dispose();
        wmf = null;
      }

    }


    [DllImport("gdi32.dll", EntryPoint = "DeleteEnhMetaFile")]
    static extern void DeleteEnhMetaFileNative(IntPtr _hEmf);

    /// <summary>
    /// Off Windows the metafile handle belongs to the GDI+ emulation, which has no GDI call to free it.
    /// </summary>
    static void DeleteEnhMetaFile(IntPtr _hEmf)
    {
      if (NativeMethods.IsWin32)
        DeleteEnhMetaFileNative(_hEmf);
    }
    
    /// <summary>
    /// Returns the accumulated text
    /// </summary>
    public override string ToString()
    {
      return BaseWriter.ToString();
    }
    #endregion
  }
}
