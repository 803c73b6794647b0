using System;
using System.Globalization;

namespace Melmeto.Data.Converters.Extractors.PDF
{
  /// <summary>
  /// A PDF file header is the first thing in a PDF document.  It consists of the 
  /// string %PDF, followed immediately by a dash, and a version number.
  /// 
  /// NOTE:  The header should actually be the first 8 characters of the PDF file,
  /// however Adobe has a 1027 byte safe zone in which the header may appear.
  /// 
  /// For the sake of simplicity, we will thusly assume that the header should start
  /// at the first character of the stream
  /// </summary>
  /// <see>http://partners.adobe.com/public/developer/en/pdf/PDFReference16.pdf</see>
  internal class PDFHeader
  {
    /// <summary>
    /// Attempt to parse out the header, if possible
    /// </summary>
    /// <param name="theLine">A PDF header is only expected to occupy one line of text</param>
    /// <returns>The PDFHeader object if the header begins with '%PDF-', otherwise NULL</returns>    
    public static PDFHeader TryParse(string theLine)
    {     
      if (!theLine.StartsWith("%PDF-"))
        return null;
      
      int commentCharIndex = theLine.IndexOf('%', 1);

      if (-1 != commentCharIndex)
        theLine = theLine.Substring(0, commentCharIndex);

      string[] parts = theLine.Split(' ');

      double version = Convert.ToDouble(parts[0].Substring(5), CultureInfo.InvariantCulture);

      if (version < 1.0 || version > 1.7)
        return null;

      return new PDFHeader(version);
    }

    /// <summary>
    /// Construct a header from parts
    /// </summary>
    /// <param name="version">The version attributed to the document</param>
    private PDFHeader(double version)
    {
      Version = version;
    }

    /// <summary>
    /// The version of the PDF document
    /// </summary>
    public double Version
    {
      get;
      private set;
    }
  }
}
