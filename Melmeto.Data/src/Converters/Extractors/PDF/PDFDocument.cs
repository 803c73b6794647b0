using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Melmeto.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.PDF
{
  /// <summary>
  /// Exposes a stream as a PDF document
  /// </summary>
  /// <remarks>
  /// The stream should be a FileBackedMemoryStream, otherwise the garbage collector and
  /// memory footprint of the app may be adversely affected.
  /// </remarks>
  /// <see>Adobe PDF 1.7 specification, section 2</see>
  /// <see>http://partners.adobe.com/public/developer/en/pdf/PDFReference16.pdf</see>
  internal class PDFDocument
  {
    /// <summary>
    /// Attempt to construct a proper PDF document from the supplied stream, which has
    /// already been positioned to the start.
    /// </summary>
    /// <param name="stm"></param>
    /// <returns>PDFDocument if a valid PDF document was found, null elsewise</returns>
    public static PDFDocument TryParse(Stream stm)
    {
      PDFDocument doc = new PDFDocument(stm);
      if (null == doc.Header)
        return null;

      return doc;
    }

    /// <summary>
    /// Essentially empty constructor - sets up the backing store and parses the header
    /// then advances to the end and reads the footer.
    /// </summary>
    /// <param name="stm"></param>
    private PDFDocument(Stream stm)
    {
      string line = ReadLine(stm);

      Header = PDFHeader.TryParse(line);
      if (null != Header)
      {
        DocumentStream = stm;

        stm.Seek(0, SeekOrigin.End); // 'Load' the trailer
        ReadTrailer(stm);

        if(this.XRefTable.Dictionary.ContainsKey("Encrypt"))
        {
          SecurityHandler = new PDFSecurityHandler(this, XRefTable.Dictionary.GetValue("Encrypt"));
        }
      }
    }

    /// <summary>
    /// The underlying data stream that backs the data in this document
    /// </summary>
    public Stream DocumentStream
    {
      get;
      private set;
    }

    /// <summary>
    /// The header details for the PDF document
    /// </summary>
    public PDFHeader Header
    {
      get;
      private set;
    }

    /// <summary>
    /// The cross reference table
    /// </summary>
    public PDFCrossReferenceTable XRefTable
    {
      get;
      private set;
    }

    /// <summary>
    /// Decrypt any encrypted streams in this PDF document (and if applicable, the 
    /// strings).
    /// </summary>
    public PDFSecurityHandler SecurityHandler
    {
      get;
      private set;
    }

    /// <summary>
    /// The listing of images contained within this PDF document
    /// </summary>
    public List<PDFImageListItem> Images
    {
      get
      {        
        List<PDFImageListItem> images = new List<PDFImageListItem>();
        try
        {
          if (null != SecurityHandler && (SecurityHandler.CheckValidSecurityMechanism() == false))
            return images;
        
          foreach (PDFCrossReferenceTable.ObjectReference obj in this.XRefTable.ObjectReferences)
          {
            try
            {
              if (!obj.inUse)
                continue;

              PDFImage image = PDFImage.TryParse(this, DocumentStream, obj);
              if (null != image)
                images.Add(new PDFImageListItem(image));            
            }
            catch (NotImplementedException nie)
            {
              images.Add(new PDFImageListItem(nie));             
            }
          }
        }
        catch (NotImplementedException nie)
        {
          images.Add(new PDFImageListItem(nie));
        }

        return images;
      }
    }

    /// <summary>
    /// Read the trailer block, attach the XRef table, and attempt to load the root object
    /// </summary>
    /// <param name="stm"></param>
    private void ReadTrailer(Stream stm)
    {
      string line = ReadLineBackwards(stm);

      // Just in case our estimation of the trailer was off, scan for 20 lines to find it..
      int scanCount = 20;
      while (scanCount-- > 0)
      {
        if (line.Trim().Equals("%%EOF"))
          break;

        line = ReadLineBackwards(stm);
      }

      if (scanCount < 0)
        throw new InvalidDataException(string.Format("Expected to find %%EOF at the end of the document, but couldn't find this after 20 lines"));

      string physicalArchitecture = ReadLineBackwards(stm);

      line = (ReadLineBackwards(stm));
      
      if(!line.Trim().Equals("startxref"))
      {        
        // The document references where the 'startxref' bit in the physicalArchitecture string.
        if (physicalArchitecture.StartsWith("startxref"))
        {
          string[] parts = physicalArchitecture.Trim().Split(' ');
          if (2 != parts.Length)
            throw new InvalidDataException(string.Format("Expected to find 'startxref', but found '{0}'", line));

          physicalArchitecture = parts[1];
        }
        else
        {
          throw new InvalidDataException(string.Format("Expected to find 'startxref', but found '{0}'", line));
        }
      }

      stm.Position = Convert.ToInt64(physicalArchitecture);

      XRefTable = new PDFCrossReferenceTable(this);
      XRefTable.ReadTable(stm);
    }

    /// <summary>
    /// Internal function to read a normalized line using the default encoding
    /// </summary>
    /// <param name="stm"></param>
    /// <returns></returns>
    /// <remarks>
    /// Function only supports lines under 255 characters long. If a line is
    /// over that length, it will be ruthlessly truncated.
    /// </remarks>
    internal static string ReadLine(System.IO.Stream stm)
    {
      return ReadLine(stm, 255);
    }

    /// <summary>
    /// Reads the next line, but don't actually normalize the line - thus, the stream
    /// position will be immediately after the first hunk of EOL markers
    /// </summary>
    /// <param name="stm"></param>
    /// <param name="maxLen"></param>
    /// <returns></returns>
    internal static string ReadLine(System.IO.Stream stm, int maxLen)
    {
      if (stm.Length < 32)
        return string.Empty;

      if(stm.Position == stm.Length)
        throw new EndOfStreamException("Attempt to read line at the end of the stream");

      StringBuilder sb = new StringBuilder();
      int c;
      while (true)
      {
        c = stm.ReadByte();

        if (c == '\n' || c == '\r' || c == -1)
          break;

        sb.Append((char)c);
        if (sb.Length >= maxLen)
          break;
      }

      // If that character was a CR, and the next character is not LF, fall back
      // by one
      if (c == '\r')
      {
        c = stm.ReadByte();
        if (c != '\n')
          stm.Position -= 1;
      }

      return sb.ToString();
    }

    /// <summary>
    /// Read in a line, but work backwards in the stream.
    /// </summary>
    /// <param name="stm"></param>
    /// <returns></returns>
    internal static string ReadLineBackwards(Stream stm)
    {
      return ReadLineBackwards(stm, 255);
    }

    /// <summary>
    /// Read in a line, but work backwards in the stream but stopping after you have
    /// read a certain number of characters
    /// </summary>
    /// <param name="stm"></param>
    /// <param name="maxLen"></param>
    /// <returns></returns>
    internal static string ReadLineBackwards(Stream stm, int maxLen)
    {
      StringBuilder sb = new StringBuilder();      

      stm.Position -= 1;
      char next = stm.ReadAnsiChar();
      stm.Position -= 1;      

      while(next == '\0')
      {
        stm.Position -= 1;
        next = stm.ReadAnsiChar();
        stm.Position -= 1;
      }

      while (next != '\n' && next != '\r')
      {
        sb.Insert(0, next);

        if (sb.Length >= maxLen)
          break;
        
        stm.Position -= 1;
        next = stm.ReadAnsiChar();
        stm.Position -= 1;
      }

      // So we don't leave a partial EOL sequence to discover
      if (next == '\n')
      {
        stm.Position -= 1;
        next = stm.ReadAnsiChar();
        if (next == '\r')
          stm.Position -= 1;
      }

      return sb.ToString();
    }
  }
}
