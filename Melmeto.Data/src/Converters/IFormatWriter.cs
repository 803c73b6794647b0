using System;

namespace Melmeto.Data.Converters
{
  /// <summary>Represents an object that can Render itself to RTF, PlainText or HTML.</summary>
  public interface IFormatWriter
  {
    /// <summary>Render the Object.</summary>
    void Render(PlainTextWriter textWriter);

    /// <summary>Render the Object.</summary>
    void Render(RtfTextWriter rtfWriter);

    /// <summary>Render the Object.</summary>
    void Render(HtmlTextWriter htmlWriter);
  }
}
