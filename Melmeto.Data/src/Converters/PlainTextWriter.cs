using System;
using System.IO;

using Melmeto.Data.Converters.Extractors;

namespace Melmeto.Data.Converters
{
  /// <summary>Text writer to write to plain text user from format converter methods.</summary>
  [Serializable()]
  public class PlainTextWriter : BaseTextWriter, IMelmetoTextWriter
  {
    /// <summary>Constructor.</summary>
    public PlainTextWriter() : base() { }

    /// <summary>Constructor with TextWriter returned from format converter methods.</summary>
    /// <param name="baseWriter"></param>
    public PlainTextWriter(TextWriter baseWriter)
      : base(baseWriter)
    {
    }

    /// <summary>
    /// Constructor using exeception message.
    /// </summary>
    /// <param name="ex">Exception must have a Message populated for something meaningful to be output to the screen.</param>
    public PlainTextWriter(Exception ex)
    {
      // ToString adds the exception type and stack trace to the message.
      Write(ex.ToString());
    }

    /// <summary>The Mime type of the data returned from this writer.</summary>
    public String MimeType
    {
      get
      {
        return "text/plain";
      }
    }

    /// <summary>Merge the rendering plain text into the current PlainTextWriter.</summary>
    /// <param name="imprintWriter"></param>
    public override void Write(IFormatWriter imprintWriter)
    {
      // The imprint chooses its own plain-text rendering through overload resolution on this
      // writer's type.
      imprintWriter.Render(this);
    }

    public override String ToString()
    {
      // Returns the base writer's text only if it overrides ToString, as a StringWriter does.
      return BaseWriter.ToString();
    }

    /// <summary>Set to true once all data has been written. No further writes are allowed after this.</summary>
    public new bool DocumentComplete
    {
      get
      {
        return false;
      }
      set
      {
        base.DocumentComplete = value;
      }
    }
  }
}
