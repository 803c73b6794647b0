/*
 * Gives a storage-type directory entry access to its children and opens them by name. The child
 * list is read lazily from the owning compound file's directory, and a named child opens either as
 * a byte stream through the FAT or MiniFAT, or as a nested storage that shares the same compound
 * file. The root storage is the compound file object itself; nested storages are wrapped copies of
 * a child entry. Both open methods search the lazily built list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.DocFile {
  public class CompoundFileStorage : CompoundFileDirectoryEntry {
    private List<CompoundFileDirectoryEntry> _children;

    internal CompoundFileStorage() {
    }
    
    internal CompoundFileStorage(CompoundFile compoundFile, CompoundFileDirectoryEntry entry) : base(entry) {
      CompoundFile = compoundFile;
    }
    
    internal CompoundFile CompoundFile { get; set; }
    
    /// <summary>
    /// Built on first access and cached; setting it replaces the cache. The child ID points at the
    /// root of a tree of siblings, which Traverse flattens.
    /// </summary>
    public List<CompoundFileDirectoryEntry> Children {
      get {
        if (_children == null) {
          _children = new List<CompoundFileDirectoryEntry>();
          if (ChildID != NOSTREAM) {
            CompoundFileDirectoryEntry child = CompoundFile.ReadDirectoryEntry(ChildID);
            Traverse(child);
          }
        }
        return _children;
      }
      set {
        _children = value;
      }
    }
    
    public Stream OpenStream(string name) {
      return OpenStream(name, true);
    }
    
    public Stream OpenStream(string name, bool throwIfNotFound) {
      // The match ignores case and takes the first child found in list order.
      CompoundFileDirectoryEntry result = Children.Find(entry => entry.DirectoryEntryName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
      if (result == null) {
        if (throwIfNotFound) {
          throw new FileNotFoundException(string.Format("Can't find stream {0} in {1}", name, DirectoryEntryName),name);
        }
        else {
          return null;
        }
      }
      if (result.ObjectType != DIRENTRY_TYPE_STREAM) {
        throw new InvalidDataException(string.Format("{0} is not a stream", name));
      }
      // Streams smaller than the header's cutoff live in the mini stream with 64-byte mini
      // sectors; with a cutoff of 4096, a 4095-byte stream goes through the MiniFAT and a
      // 4096-byte one through the FAT. The size then trims the sector chain to the stream's
      // length.
      if (result.StreamSize < CompoundFile.Header.MiniStreamCutoffSize) {
        return CompoundFile.MiniFAT.GetStream(result.StartingSectorLocation, result.StreamSize);
      }
      else {        
        return CompoundFile.FAT.GetStream(result.StartingSectorLocation, result.StreamSize);
      }
    }

    public CompoundFileStorage OpenStorage(string name) {
      return OpenStorage(name, true);
    }
    
    public CompoundFileStorage OpenStorage(string name, bool throwIfNotFound) {
      CompoundFileDirectoryEntry result = Children.Find(entry => entry.DirectoryEntryName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
      if (result == null) {
        if (throwIfNotFound) {
          throw new FileNotFoundException(string.Format("Can't find storage object {0} in {1}", name, DirectoryEntryName),name);
        }
        else {
          return null;
        }
      }
      if (result.ObjectType != DIRENTRY_TYPE_STORAGE) {
        throw new InvalidDataException(string.Format("{0} is not a storage object", name));
      }
      // The new storage shares this compound file, so its own children are read from the same
      // directory stream.
      return new CompoundFileStorage(CompoundFile, result);
    }
          
    /// <summary>
    /// Walks the sibling tree in order without recursion: it pushes the left spine, then pops an
    /// entry, adds it and moves to its right sibling. For a root B with left sibling A and right
    /// sibling C, the list becomes A, B, C.
    /// </summary>
    private void Traverse(CompoundFileDirectoryEntry entry) {
      HashSet<uint> visited = new HashSet<uint>();
      Stack<CompoundFileDirectoryEntry> pending = new Stack<CompoundFileDirectoryEntry>();
      CompoundFileDirectoryEntry current = entry;
      while (current != null || pending.Count > 0) {
        while (current != null) {
          pending.Push(current);
          current = current.LeftSiblingID != NOSTREAM ? ReadSibling(current.LeftSiblingID, visited) : null;
        }
        current = pending.Pop();
        _children.Add(current);
        current = current.RightSiblingID != NOSTREAM ? ReadSibling(current.RightSiblingID, visited) : null;
      }
    }

    /// <summary>
    /// A sibling ID may be read only once per traversal; a repeat means a loop in the tree and
    /// throws NotDocFileException.
    /// </summary>
    private CompoundFileDirectoryEntry ReadSibling(uint id, HashSet<uint> visited) {
      if (!visited.Add(id)) {
        throw new NotDocFileException(string.Format("Directory entry {0} is referenced more than once", id));
      }
      return CompoundFile.ReadDirectoryEntry(id);
    }
    
  }
}
