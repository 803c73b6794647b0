using System;
using System.Collections.Generic;
using System.IO;

namespace Melmeto.Data.Converters.Extractors.PDF
{
  /// <summary>
  /// Class to encapsulate the dictionaries tha the PDF library commonly uses
  /// 
  /// In order to meaningfully use the operators, you should read the cross-reference
  /// table's trailer.
  /// </summary>
  public class PDFDictionary
  {
    /// <summary>
    /// Constructs an empty dictionary.  Most useful to encapsulate a ditionary object
    /// that doesn't have a pre-defined type associated with it, such as a trailer
    /// </summary>
    public PDFDictionary() { }

    /// <summary>
    /// Constructs a dictionary from a parser - all key/value pairs are read.
    /// </summary>
    /// <param name="lineParser"></param>
    internal PDFDictionary(PDFParser lineParser)
    {
      // This is a special case for obtaining the trailer from the xref table section
      if (lineParser.Objects.Count == 1 && lineParser.Objects[0] is PDFDictionary)
      {
        PDFDictionary other = (PDFDictionary)lineParser.Objects[0];

        foreach (string key in other._dictionary.Keys)
          this._dictionary.Add(key, other._dictionary[key]);

        return;
      }

      // And this is the default pattern for most cases
      if (0 != lineParser.Objects.Count % 2)
        throw new InvalidDataException(string.Format("Expected dictionary to contain balanced key/pair sets, but it didn't. It contained {0} items", lineParser.Objects.Count));

      for (int i = 0; i < lineParser.Objects.Count; )
      {
        string key = (string)lineParser.Objects[i++];
        object value = lineParser.Objects[i++];

        if (ContainsKey(key))
          _dictionary[key] = value;
        else
          _dictionary.Add(key, value);
      }
    }

    /// <summary>
    /// Fold another dictionary into ours, with items in the other one taking
    /// precedence
    /// </summary>
    /// <param name="otherDictionary"></param>
    internal void Merge(PDFDictionary otherDictionary)
    {
      foreach (string key in otherDictionary._dictionary.Keys)
        _dictionary[key] = otherDictionary._dictionary[key];
    }

    /// <summary>
    /// Check if the dictionary contains a key
    /// </summary>
    /// <returns>true if the value is contained within the dictionary</returns>
    public bool ContainsKey(string key)
    {
      return _dictionary.ContainsKey(key);
    }

    /// <summary>
    /// Remove any key/value pair from the dictionary - silently does nothing if
    /// the key isn't present.
    /// </summary>
    public void Remove(string key)
    {
      _dictionary.Remove(key);
    }

    /// <summary>
    /// Indicates the number of entries in a dictionary
    /// </summary>
    public int Count
    {
      get { return _dictionary.Count; }
    }

    /// <summary>
    /// Check if a dictionary contains a key with a particular type
    /// </summary>
    /// <param name="key">The key to check for</param>
    /// <param name="ofType">The type contained within the dictionary</param>
    /// <returns>
    /// true if the key/type combination exists
    /// </returns>
    public bool ContainsKey(string key, Type ofType)
    {
      if (!_dictionary.ContainsKey(key))
        return false;

      return ofType.IsAssignableFrom(_dictionary[key].GetType());
    }

    /// <summary>
    /// Grab the value for a particular key without regard for its type
    /// </summary>
    /// <returns>
    /// The object being stored in the dictionary
    /// </returns>
    public object GetValue(string key)
    {
      return _dictionary[key];
    }

    /// <summary>
    /// Obtain the value for a particular key, but it must be of the specific type
    /// </summary>
    /// <typeparam name="T">The type expected to be stored in the dictionary</typeparam>
    /// <returns>
    /// The value stored in the dictionary
    /// </returns>
    public T GetValue<T>(string key)
    {
      if (!_dictionary.ContainsKey(key))
        throw new KeyNotFoundException(string.Format("{0} wasn't in the dictionary", key));

      if (_dictionary[key] is PDFIndirectReference)
      {
        PDFIndirectReference objRef = (PDFIndirectReference)_dictionary[key];
        return (T)objRef.Object.Children[0];
      }

      return (T)_dictionary[key];
    }

    /// <summary>
    /// Internal storage of the keys and values for the dictionary
    /// </summary>
    private Dictionary<string, object> _dictionary = new Dictionary<string, object>();
  }
}
