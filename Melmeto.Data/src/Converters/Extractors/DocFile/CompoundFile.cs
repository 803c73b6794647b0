using System.IO;
using Melmeto.Common.Extensions;
using Melmeto.IO;


namespace Melmeto.Data.Converters.Extractors.DocFile {
  public class CompoundFile : CompoundFileStorage {
    internal const uint MAXREGSECT  = 0xFFFFFFFA;
    internal const uint DIFSECT   = 0xFFFFFFFC;
    internal const uint FATSECT   = 0xFFFFFFFD;
    internal const uint ENDOFCHAIN  = 0xFFFFFFFE;
    internal const uint FREESECT  = 0xFFFFFFFF;
    
    
    private CompoundFileFAT _FAT; //The FAT is only lazily loaded on access
    private CompoundFileFAT _miniFAT; //The MiniFAT is also only lazily loaded on access.
    
    /// <summary>
    /// Parse the given stream, The test succeeds if stream holds a valid compound or doc file, which includes:
    /// the correct signature 0xE11AB1A1E011CFD0 in offset  0 of the header
    /// </summary>
    /// <param name="backingStream">Stream to the document file</param>
    /// <returns>A CompoundFile instance or null</returns>
    public static CompoundFile TryParse(Stream backingStream) {
      try {
        if (backingStream.Length < 512) {
          return null;
        }
        CompoundFile file = new CompoundFile(backingStream);
        if (file.Header == null) {
          return null;
        }
        return file;
      }
      catch (NotDocFileException) {
      }
      return null;
    }
    
    /// <summary>
    /// This handles the reading of the the folder structures and so
    /// on, of the actual document file
    /// </summary>
    /// <param name="backingStream">A document file</param>
    private CompoundFile(Stream backingStream) {
      BackingStream = backingStream;
      CompoundFile = this;
      if (ReadHeader()) {
        DirectoryStream = new NonClosingStreamWrapper(FAT.GetStream(Header.FirstDirectorySectorLocation));
        Read(DirectoryStream);
        if (Header.MajorVersion == 3) {
          FixSizeForVersion3();
        }
      }
    }

    public Stream BackingStream { get; set; }

    public Stream DirectoryStream { get; set; }

    internal CompoundFileHeader Header { get; set; }

    /// <summary>
    /// This method computes the FAT backing store. The FAT is found at the sectors specified
    /// by the DIFAT contained in the header. The number of FAT sectors are also in the header.
    /// </summary>
    internal CompoundFileFAT FAT {
      get {
        if (_FAT == null) {
          CompoundStream ret = new CompoundStream();
          for (int i = 0; i < Header.NumberOfFATSectors; i++) {
            long start = (Header.DIFAT[i] + 1) * Header.SectorSize;//+1 for header;
            long end = start + Header.SectorSize;
            ret.addStream(new SubStream(BackingStream, start, end));
          }
          //DocFile, the 1st sector of any file contains the header, 512 byte block
          _FAT = new CompoundFileFAT(BackingStream, ret, Header.SectorSize, true);
        }
        return _FAT;
      }
      set {
        _FAT = value;
      }
    }

    internal CompoundFileFAT MiniFAT {
      get {
        if (_miniFAT == null) {
          Stream rootStream = FAT.GetStream(StartingSectorLocation);
          Stream miniFATStream = FAT.GetStream(Header.FirstMiniFATSectorLocation);
          _miniFAT = new CompoundFileFAT(rootStream, miniFATStream, Header.MiniSectorSize, false);
        }
        return _miniFAT;
      }
      set {
        _miniFAT = value;
      }
    }

    internal CompoundFileFAT DIFAT { get; set; }

    private void SeekTo(int sector) {
      BackingStream.Position = sector * (2 << Header.MiniSectorShift);
    }

    private bool ReadHeader() {
      Header= CompoundFileHeader.TryParse(BackingStream);
      return Header != null;
    }

    internal CompoundFileDirectoryEntry ReadDirectoryEntry(uint entryNumber) {
      DirectoryStream.Position = entryNumber * DIRENTRY_SIZE;
      CompoundFileDirectoryEntry entry = new CompoundFileDirectoryEntry(DirectoryStream);
      if (Header.MajorVersion == 3) {
        entry.FixSizeForVersion3();
      }
      return entry;
    }

  }
}
