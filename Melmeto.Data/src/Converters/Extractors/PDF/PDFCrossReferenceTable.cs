using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.PDF
{
  /// <summary>
  /// Lets us read the cross reference table and provides a means of finding the
  /// actual object location.
  /// 
  /// </summary>
  /// <see>Adobe PDF 1.7 specification, section 3.4</see>
  internal class PDFCrossReferenceTable
  {
    /// <summary>
    /// Encapsulates an individual object reference in the cross-reference table
    /// </summary>
    public class ObjectReference
    {
      /// <summary>
      /// The offset into the stream for this object
      /// </summary>
      public long streamOffset { get; set; }

      /// <summary>
      /// true if this object is in use, false otherwise (equivalent to 'f')
      /// </summary>
      public bool inUse { get; set; }

      /// <summary>
      /// The generation number associated with this object
      /// </summary>
      public uint generationNumber { get; set; }

      /// <summary>
      /// true once a record has been read into this reference
      /// </summary>
      private bool loaded;

      /// <summary>
      /// Read a single object reference record from a compressed stream
      /// </summary>
      public void ReadData(Stream stm, object[] widths)
      {
        // NOTE: So we understand what's going on here:
        //
        // In this code we assume that each region is read from its start index always.
        // This behaviour might change, based on real world examples of streaming
        // xref data.
        //
        if (widths.Length != 3)
          throw new NotImplementedException(string.Format("XRef table stream declaration doesn't have 3 widths set, it has {0}", widths.Length));

        // Read the values, format (without the angle-brackets):
        //  <1> <height> <low>      (if width[0] is 0, then <1> == 1)
        //  <0> <height> <0> <if width[1] != 0, then ff, else generation omitted>
        //  <2> <object stream number> <index within object stream>

        long tag = ReadValue(stm, (int)widths[0]);
        if (0 == (int)widths[0])
          tag = 1;
        long height = ReadValue(stm, (int)widths[1]);
        long low = ReadValue(stm, (int)widths[2]);

        switch (tag)
        {
          case 2: // Indirect object is contained in a stream - treated as free
            UpdateData(0, uint.MaxValue, false);
            break;
          case 0: // Free entry
            UpdateData(0, uint.MaxValue, false);
            break;
          case 1: // In use
            UpdateData(height, (uint)low, true);
            break;
          default:
            // Default is that the object is free
            UpdateData(0, uint.MaxValue, false);
            break;
        }
      }

      /// <summary>
      /// Read a single record from a text stream
      /// </summary>
      public void ReadData(Stream stm)
      {
        string line = PDFDocument.ReadLine(stm);

        long newOffset = Convert.ToInt64(line.Substring(0, 10));
        uint newGeneration = Convert.ToUInt32(line.Substring(11, 5));
        bool newInUse = (line[17] == 'n' ? true : false);

        UpdateData(newOffset, newGeneration, newInUse);
      }

      /// <summary>
      /// Given some new data we got in a record, potentially update out own one
      /// </summary>
      /// <param name="newOffset"></param>
      /// <param name="newGeneration"></param>
      /// <param name="newInUse"></param>
      private void UpdateData(long newOffset, uint newGeneration, bool newInUse)
      {
        if (!loaded || newGeneration > generationNumber)
        {
          loaded = true;
          generationNumber = newGeneration;
          streamOffset = newOffset;
          inUse = newInUse;
        }
      }

      /// <summary>
      /// Helper function to read a number given a specific width
      /// </summary>
      /// <param name="stm"></param>
      /// <param name="width"></param>
      /// <returns></returns>
      private long ReadValue(Stream stm, int width)
      {
        byte[] buf = stm.ReadBytes(width);
        long value = 0;

        for (int i = 0; i < width; ++i)
        {
          value <<= 8;
          value += buf[i];
        }

        return value;
      }
    }

    /// <summary>
    /// Construct a cross-reference table for a PDF document, with no initial size
    /// </summary>
    /// <param name="document"></param>
    public PDFCrossReferenceTable(PDFDocument document)
    {
      Document = document;
      if (null == Document)
        throw new NullReferenceException("Document cannot be NULL");

      ReallocateTable(0);
    }

    /// <summary>
    /// Construct a cross-reference table for a PDF docuemnt, pre-allocated with a
    /// given number of objects
    /// </summary>
    /// <param name="document"></param>
    /// <param name="objectCount"></param>
    public PDFCrossReferenceTable(PDFDocument document, int objectCount)
    {
      Document = document;
      if (null == Document)
        throw new NullReferenceException("Document cannot be NULL");

      ReallocateTable(objectCount);
    }

    /// <summary>
    /// Read the various xref table(s) - read through them chronologically so that 
    /// later tables overwrite earlier tables
    /// </summary>
    /// <param name="stm"></param>
    public void ReadTable(Stream stm)
    {
      long lastPosition = stm.Position;                
      string line = PDFDocument.ReadLine(stm);

      if(line.Trim().Equals("xref"))
      {
        // A table follows straight away. Chomp those rows! (OM NOM NOM NOM!)
        while(ReadSection(stm)) {}

        // This is outside the 'xref' loop, technically, as we might be jumping into
        // a place that isn't 'xref'
        lastPosition = stm.Position;
        string next = PDFDocument.ReadLine(stm);

        while (string.IsNullOrEmpty(next.Trim()))            
        {
          lastPosition = stm.Position;
          next = PDFDocument.ReadLine(stm);
        }

        if (next.StartsWith("trailer"))
        {
          // Jump the stream forward to capture the trailer
          stm.Position = lastPosition + 7;

          PDFParser parser = new PDFParser(Document, stm);

          // The dictionary type we shove in is irrelevant, but PDFDictionary seems to fit best
          SaveDictionary(parser.PopObject<PDFDictionary>());                                    

          // Deal with backward links
          if (Dictionary.ContainsKey("Prev"))
          {
            long newPos = (long)((uint)Dictionary.GetValue<int>("Prev"));
            if (0 != newPos)
            {
              stm.Position = newPos;
              Dictionary.Remove("Prev");
              this.ReadTable(stm);
              return;
            }
          }
        }        
      }
      else
      {
        LoadFromObject(stm, lastPosition);          
      }
    }

    /// <summary>
    /// Overwrite our table with known-valid values from another, leaving unused
    /// entries as they are.
    /// </summary>
    /// <param name="other"></param>
    public void Merge(PDFCrossReferenceTable other)
    {
      if (other.ObjectReferences.Length > ObjectReferences.Length)
        ReallocateTable(other.ObjectReferences.Length);
      
      for (int i = 0; i < other.ObjectReferences.Length; ++i)
      {
        if (other.ObjectReferences[i].inUse)
        {
          this.ObjectReferences[i] = other.ObjectReferences[i];
        }
      }
    }

    /// <summary>
    /// The document that owns this table
    /// </summary>
    public PDFDocument Document
    {
      get;
      private set;
    }

    /// <summary>
    /// The array of references to objects
    /// </summary>
    public ObjectReference[] ObjectReferences
    {
      get;
      set;
    }

    /// <summary>
    /// The dictionary associated with this cross-reference table
    /// </summary>
    public PDFDictionary Dictionary
    {
      get;
      private set;
    }

    /// <summary>
    /// Save a dictionary (overwrite our existing one if it's set)
    /// </summary>
    /// <param name="dict"></param>
    private void SaveDictionary(PDFDictionary dict)
    {
      if (null == Dictionary)
        Dictionary = dict;
      else
        Dictionary.Merge(dict);
    }

    /// <summary>
    /// Reads an object XRef table
    /// </summary>
    /// <param name="stm">The stream to read from</param>
    /// <param name="position">The position into the stm stream to begin reading from</param>
    private void LoadFromObject(Stream stm, long position)
    {
      while(true)
      {
        stm.Position = position;

        PDFParser parser = new PDFParser(Document, stm);
        long save = stm.Position;

        // Take anything we are passed, to prevent failure when object numbers
        // are screwed up
        PDFObject obj = parser.PopObject<PDFObject>();

        if (!obj.Dictionary.ContainsKey("Type"))
          throw new System.IO.InvalidDataException("Expected XRef stream dictionary object to have Type item");

        if (!obj.Dictionary.GetValue<string>("Type").Equals("XRef"))
          throw new System.IO.InvalidDataException(string.Format("Expected XRef stream dictionary object type to be 'XRef', but it was '{0}'", obj.Dictionary.GetValue<string>("Type")));

        int size = obj.Dictionary.GetValue<int>("Size");
        if (size < 0)
          throw new System.IO.InvalidDataException(string.Format("XRef stream Size must not be negative, but it was {0}", size));

        // Grab the index and process entries.  If none is set use the default one
        object[] regions = new object[] { 0, obj.Dictionary.GetValue<object>("Size") };
        if (obj.Dictionary.ContainsKey("Index"))
          regions = obj.Dictionary.GetValue<object[]>("Index");

        if (regions.Length % 2 != 0)
          throw new System.IO.InvalidDataException(string.Format("XRef stream Index must contain pairs of values, but it has {0} items", regions.Length));

        object[] widths = obj.Dictionary.GetValue<object[]>("W");
        Stream decoded = obj.DecodedStream;

        long entryWidth = 0;
        foreach (object width in widths)
        {
          if ((int)width < 0)
            throw new System.IO.InvalidDataException("XRef stream W entries must not be negative");
          entryWidth += (int)width;
        }

        // Every entry named by the regions has to be present in the decoded stream
        long available = decoded.Length - decoded.Position;
        long required = 0;
        long highest = 0;
        for (int i = 0; i < regions.Length; i += 2)
        {
          long start = (int)regions[i];
          long length = (int)regions[i + 1];
          if (start < 0 || length < 0)
            throw new System.IO.InvalidDataException(string.Format("XRef stream region {0} {1} is out of range", start, length));
          if (length > 0 && entryWidth == 0)
            throw new System.IO.InvalidDataException("XRef stream W entries describe no data");

          required += length * entryWidth;
          if (required > available)
            throw new System.IO.InvalidDataException("XRef stream regions describe more entries than the stream contains");

          highest = Math.Max(highest, start + length);
        }

        if (highest > int.MaxValue)
          throw new System.IO.InvalidDataException("XRef stream regions exceed the supported number of objects");

        if (size > ObjectReferences.Length)
          ReallocateTable(size);
        if (highest > ObjectReferences.Length)
          ReallocateTable((int)highest);

        SaveDictionary(obj.Dictionary);

        for (int i = 0; i < regions.Length; i += 2)
        {
          for (int off = (int)regions[i], count = (int)regions[i + 1]; count > 0; --count)
          {
            ObjectReferences[off++].ReadData(decoded, widths);
          }
        }

        // Loop onto an earlier xref stream if provided
        if (obj.Dictionary.ContainsKey("Prev"))
        {
          position = obj.Dictionary.GetValue<int>("Prev");
        }
        else
        {
          stm.Position = save;
          return;
        }
      }
    }

    /// <summary>
    /// Changes the size of the table, preserving existing entries.  Safe to call
    /// either to increase or decrease the size of the table, but entries are lost
    /// on a decrease of the size of the table
    /// </summary>
    /// <param name="newSize"></param>
    private void ReallocateTable(int newSize)
    {
      ObjectReference[] oldReferences = this.ObjectReferences;
      this.ObjectReferences = new ObjectReference[newSize];

      // Preserve old object references
      for (int i = 0; i < newSize; ++i)
      {
        if (oldReferences != null && i < oldReferences.Length)
          ObjectReferences[i] = oldReferences[i];
        else
          ObjectReferences[i] = new ObjectReference();
      }
    }


    /// <summary>
    /// Reads a single section (object range) from an XRef table
    /// </summary>
    /// <param name="stm"></param>
    /// <returns></returns>
    private bool ReadSection(Stream stm)
    {
      long lastPosition = stm.Position; // we read this to potentially handle trailers

      // Grab the object id range
      string next = PDFDocument.ReadLine(stm);
      while (string.IsNullOrEmpty(next))
        next = PDFDocument.ReadLine(stm);

      string[] lineTokens = next.Trim().Split(' ');

      if (lineTokens.Length != 2)
      {
        // Push the stream back (seek can be slow) and indicate there is no 
        // section to be read              
        stm.Position = lastPosition;
        return false;
      }

      try
      {
        int startObject = Convert.ToInt32(lineTokens[0]);
        int lineCount = Convert.ToInt32(lineTokens[1]);

        if (startObject < 0 || lineCount < 0)
          throw new InvalidDataException(string.Format("XRef section {0} {1} is out of range", startObject, lineCount));

        // Each entry line holds at least 18 characters, so the stream has to hold them all
        if ((long)lineCount * 18 > stm.Length - stm.Position)
          throw new InvalidDataException(string.Format("XRef section declares {0} entries, more than the stream contains", lineCount));

        if ((long)startObject + lineCount > int.MaxValue)
          throw new InvalidDataException(string.Format("XRef section {0} {1} exceeds the supported number of objects", startObject, lineCount));

        // If these exceed the size we allocated, then reallocate the table        
        if (startObject + lineCount > ObjectReferences.Length)
          ReallocateTable(startObject + lineCount);

        // Now read the object references table
        while (lineCount-- > 0)
          ObjectReferences[startObject++].ReadData(stm);

      }
      catch (FormatException)
      {
        // This typically indicates with have found something other than an xref
        // section when we were expecting one - originally this wasn't a problem,
        // but it turns out that certain PDFs have an errany tab or space floating
        // around that makes the bit of code reading sections too-trusting
        stm.Position = lastPosition;
        return false;
      }

      return true;
    }
  }
}
