/*
 * Decodes one 128-byte directory record of a compound file into an entry: its name, type,
 * red-black colour, left, right and child sibling IDs, class ID, state bits, times, first sector
 * and stream size. An entry is built either by reading a stream positioned at a record or by
 * copying another entry, which lets a storage wrap an entry already read. EntryType folds every
 * type other than stream, the root included, into Storage.
 */
using System;
using System.Text;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.DocFile {
  public class CompoundFileDirectoryEntry {
    internal const byte DIRENTRY_TYPE_UNKNOWN = 0x00;
    internal const byte DIRENTRY_TYPE_UNALLOCATED = 0x00;
    internal const byte DIRENTRY_TYPE_STORAGE = 0x01;
    internal const byte DIRENTRY_TYPE_STREAM = 0x02;
    internal const byte DIRENTRY_TYPE_ROOT = 0x05;
    internal const byte COLOR_FLAG_RED = 0x00;
    internal const byte COLOR_FLAG_BLACK = 0x01;
    internal const uint NOSTREAM = 0xFFFFFFFF;
    internal const uint MAXREGSID = 0xFFFFFFFA;
    internal const int DIRENTRY_SIZE = 128;
    
    public CompoundFileDirectoryEntry() {
      
    }
    
    public CompoundFileDirectoryEntry(Stream stm) {
      Read(stm);
    }
    
    /// <summary>
    /// Copies every field, so a storage can be built over an entry already read without reading the
    /// directory again.
    /// </summary>
    public CompoundFileDirectoryEntry(CompoundFileDirectoryEntry other) {
      CopyFrom(other);
    }
    
    /// <summary>
    /// Fields are read in record order and add up to 128 bytes: 64 name bytes, a 2-byte name
    /// length, two type bytes, three 4-byte IDs, a 16-byte class ID, 4 state bytes, two 8-byte
    /// times, a 4-byte start sector and an 8-byte size, so the stream ends at the start of the next
    /// record.
    /// </summary>
    internal void Read(Stream stm) {
      byte[] nameBuffer = stm.ReadBytes(64);
      DirectoryEntryNameLength = stm.ReadInt16();
      if(DirectoryEntryNameLength > 2) {
        // The length is in bytes and counts the UTF-16 terminator, so two bytes are dropped: for a
        // 10-character name the length is 22, and 20 bytes decode to 10 characters. A length of 2
        // or less leaves the name null.
        DirectoryEntryName = new string(UnicodeEncoding.Unicode.GetChars(nameBuffer, 0, DirectoryEntryNameLength - 2));
      }
      ObjectType = stm.ReadOneByte();
      ColorFlag = stm.ReadOneByte();
      LeftSiblingID = stm.ReadUInt32();
      RightSiblingID = stm.ReadUInt32();
      ChildID = stm.ReadUInt32();
      CLSID = new Guid(stm.ReadBytes(16));
      StateBits = stm.ReadUInt32();
      // Both times are stored as FILETIME values and are converted to local time.
      CreationTime = DateTime.FromFileTime(stm.ReadInt64());
      ModificationTime = DateTime.FromFileTime(stm.ReadInt64());
      StartingSectorLocation = stm.ReadUInt32();
      StreamSize = stm.ReadInt64();
    }
    
    internal void CopyFrom(CompoundFileDirectoryEntry other) {
      DirectoryEntryName = other.DirectoryEntryName;
      DirectoryEntryNameLength = other.DirectoryEntryNameLength;
      ObjectType = other.ObjectType;
      ColorFlag = other.ColorFlag;
      LeftSiblingID = other.LeftSiblingID;
      RightSiblingID = other.RightSiblingID;
      ChildID = other.ChildID;
      CLSID = other.CLSID;
      StateBits = other.StateBits;
      CreationTime = other.CreationTime;
      ModificationTime = other.ModificationTime;
      StartingSectorLocation = other.StartingSectorLocation;
      StreamSize = other.StreamSize;
    }
    
    /// <summary>
    /// Called for major version 3 only, by the compound file after it reads the root and on each
    /// directory read; e.g. a stored size of 0x0000000100001000 becomes 0x1000.
    /// </summary>
    internal void FixSizeForVersion3() {
      //For version 3, the high 32 bits of the Stream size should be ignored
      StreamSize = StreamSize & 0xFFFFFFFF;
    }

    public string DirectoryEntryName { get; internal set; }

    public enum enumEntryType {
        Storage,
        Stream
    }
    
    /// <summary>
    /// Only type 0x02 counts as a stream; storage, root and any other value all report Storage.
    /// </summary>
    public enumEntryType EntryType {
        get {
            if (ObjectType != DIRENTRY_TYPE_STREAM)
            {
                return enumEntryType.Storage;
            }
            else
            {
                return enumEntryType.Stream;
            }
        }
    }
    public long StreamSize { get; set; }

    internal int DirectoryEntryNameLength { get; set; }
    internal byte ObjectType { get; set; }
    internal byte ColorFlag { get; set; }
    internal uint LeftSiblingID { get; set; }
    internal uint RightSiblingID { get; set; }
    internal uint ChildID { get; set; }
    internal Guid CLSID { get; set; }
    internal uint StateBits { get; set; }
    internal DateTime CreationTime { get; set; }
    internal DateTime ModificationTime { get; set; }
    internal uint StartingSectorLocation { get; set; }
  }
}
