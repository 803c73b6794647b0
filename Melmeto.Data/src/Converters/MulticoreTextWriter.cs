/*
 * Sends each piece of formatted content to three writers at once, plain text, RTF and HTML, so the
 * same content comes out in every format. The three writers are created with this object, and
 * their properties can replace or clear any of them. Writing and disposing both go through the
 * writers in turn and skip any that is null.
 */
namespace Melmeto.Data.Converters
{
  using System;
  using Melmeto.Common;
  using System.IO;

  [Serializable]
  public class MulticoreTextWriter : IMelmetoTextWriter, IDisposable
  {
    private PlainTextWriter _plainTextWriter = new PlainTextWriter();
    private RtfTextWriter _rtfTextWriter = new RtfTextWriter();
    private HtmlTextWriter _htmlTextWriter = new HtmlTextWriter();

    public MulticoreTextWriter()
    {
    }

    public PlainTextWriter PlainTextWriter
    {
      get { return _plainTextWriter; }
      set { _plainTextWriter = value; }
    }

    public RtfTextWriter RtfTextWriter
    {
      get { return _rtfTextWriter; }
      set { _rtfTextWriter = value; }
    }

    public HtmlTextWriter HtmlTextWriter
    {
      get { return _htmlTextWriter; }
      set { _htmlTextWriter = value; }
    }

    /// <summary>
    /// A wildcard mime type, since the output is split across several formats rather than being one
    /// type.
    /// </summary>
    public string MimeType
    {
      get { return "*/*"; }
    }

    /// <summary>
    /// These styles are created once and never replaced; their properties hand back the same
    /// instances, which callers change in place.
    /// </summary>
    private readonly CharacterStyle _currentStyle = new CharacterStyle();
    private readonly CharacterStyle _constantStyle = new CharacterStyle();
    private readonly CharacterStyle _fieldStyle = new CharacterStyle();

    public CharacterStyle CurrentStyle
    {
      get { return _currentStyle; }
    }

    public CharacterStyle ConstantStyle
    {
      get { return _constantStyle; }
    }

    public CharacterStyle FieldStyle
    {
      get { return _fieldStyle; }
    }

    public TextWriter BaseWriter
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }

    public TextWriter TextWriter
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }

    public void Write(object o)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// The same imprint writer renders into each writer in the order plain, RTF, HTML. If one of
    /// them throws, the later writers get nothing.
    /// </summary>
    public void Write(IFormatWriter imprintWriter)
    {
      if(this.PlainTextWriter != null)
        this.PlainTextWriter.Write(imprintWriter);

      if (this.RtfTextWriter != null)
        this.RtfTextWriter.Write(imprintWriter);

      if (this.HtmlTextWriter != null)
        this.HtmlTextWriter.Write(imprintWriter);
    }

    public bool DocumentComplete
    {
      get { throw new Exception("The method or operation is not implemented."); }
    }

    /// <summary>
    /// Releases all resources used by this <see cref="Melmeto.Data.Converters.MulticoreTextWriter"/>.
    /// </summary>
    /// <filterpriority>2</filterpriority>
    public void Dispose()
    {
      // Each writer is disposed and then set to null. A second Dispose call finds only nulls and
      // does nothing, and a later Write skips all three writers.
      if(HtmlTextWriter != null)
        HtmlTextWriter.Dispose();
      HtmlTextWriter = null;

      if(RtfTextWriter != null)
        RtfTextWriter.Dispose();
      RtfTextWriter = null;

      if(PlainTextWriter != null)
        PlainTextWriter.Dispose();
      PlainTextWriter = null;
    }
  }
}
