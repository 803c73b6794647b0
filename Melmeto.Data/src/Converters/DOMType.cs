using System;

namespace Melmeto.Data.Converters
{
  /// <summary>Types of imprint which the current DOM can parse. Use any to read all supported formats.</summary>
  public enum DOMType
  {
    /// <summary>Indicates that the specified Data Type is Html.</summary>
    Html,
    /// <summary>Indicates that the specified Data Type is Rtf.</summary>
    Rtf,
    /// <summary>Indicates that the specified Data Type is PlainText.</summary>
    Plaintext,
    /// <summary>Indicates that the specified Data Type is Image.</summary>
    Image
  }
}
