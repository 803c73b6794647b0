using System.IO;

namespace Melmeto.Data.Converters
{
  /// <summary>All format converter methods will return TextWriter of this type.</summary>
  public interface IMelmetoTextWriter
  {
    /// <summary>The Mime type of the data returned from this writer.</summary>
    string MimeType 
    { 
      get; 
    }

    /// <summary>Writes the specified object to the writer.</summary>
    /// <param name="o">The object to write.</param>
    void Write(object o);

    TextWriter BaseWriter
    {
      get;
    }

    /// <summary>
    /// Distinct from BaseWriter, which implementations replace while buffering or merging.
    /// </summary>
    TextWriter TextWriter
    {
      get;
    }

    /// <summary>The character style in force where the writer is writing (the stack components push to).</summary>
    CharacterStyle CurrentStyle
    {
      get;
    }

    /// <summary>The style of constant text, as a layout sets it.</summary>
    CharacterStyle ConstantStyle
    {
      get;
    }

    /// <summary>The style of fields, as a layout sets it.</summary>
    CharacterStyle FieldStyle
    {
      get;
    }

    /// <summary>Set to true once all data has been written. No further writes are allowed after this.</summary>
    bool DocumentComplete 
    {
      get;
    }
  }
}
