using System.Text;
using System.IO;

namespace Melmeto.Data.Converters.Extractors.PDF
{
  /// <summary>
  /// Seeks through a text reader, counting the character position.
  /// 
  /// Thus far, no rewinding is done
  /// </summary>
  internal class PDFCountingReader
  {
    /// <summary>
    /// Makes a default PDFCountingReader (which has no text reader)
    /// </summary>
    public PDFCountingReader()
    {
      Advance();
    }

    public PDFCountingReader(TextReader reader)
    {
      Reader = reader;
    }

    public PDFCountingReader(Stream stm)
      : this(new StreamReader(stm, Encoding.ASCII))
    {
      BackingStream = stm;
      Position = stm.Position;
    }

    /// <summary>
    /// The underlying text reader
    /// </summary>
    private TextReader Reader
    {
      get;
      set;
    }

    /// <summary>
    /// Grabs the next character - it might be EOF (in which case CurrentChar is -1)
    /// </summary>
    public void Advance()
    {
      if (null != Reader)
      {
        CurrentChar = Reader.Read();
        if (CurrentChar != -1)
          Position += 1;
      }
    }

    /// <summary>
    /// The underlying stream
    /// </summary>
    public Stream BackingStream
    {
      get;
      set;
    }

    /// <summary>
    /// The position of the current character
    /// </summary>
    public long Position
    {
      get; internal set;
    }

    /// <summary>
    /// The current character or -1 if EOF
    /// </summary>
    public int CurrentChar
    {
      get;
      private set;
    }

    /// <summary>
    /// true if the current character isn't EOF (ie, if there's something to read)
    /// </summary>
    public bool DataRemains
    {
      get { return CurrentChar != -1; }
    }
  }
}
