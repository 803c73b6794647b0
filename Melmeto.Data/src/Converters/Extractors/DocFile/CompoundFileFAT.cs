using System.Collections.Generic;
using System.IO;
using Melmeto.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.DocFile {
  /// <summary>
  /// This class represent the logic of access to a FAT or MiniFAT.
  /// </summary>
  class CompoundFileFAT {
    /**************************************************************************
     * In order to create this class, we need the backing stream, a stream containing
     * the FAT or MiniFAT and a sector size.
     **************************************************************************/
    public CompoundFileFAT(Stream backingStream, Stream fatStream, int sectorSize, bool headerInFirstSector) {
      BackingStream = backingStream;
      FATStream = fatStream;
      SectorSize = sectorSize;
      HeaderInFirstSector = headerInFirstSector;
    }
    
    /**************************************************************************
     * BackingStream is the physical file storing the compound file
     **************************************************************************/
    public Stream BackingStream { get; set; }
    /**************************************************************************
     * FATStream is the stream consisting of FAT sectors, either from FAT or
     * from the MiniFAT
     **************************************************************************/
    public Stream FATStream { get; set; }
    /**************************************************************************
     * SectorSize is the size of the sector in bytes (we store shift in header)
     **************************************************************************/
    public int SectorSize { get; set; }
    /**************************************************************************
     * This indicates that the first sector, being 512 bytes in length must be 
     * skipped when calculating the file offset for the sector start or end
     **************************************************************************/
    public bool HeaderInFirstSector { get; set; }

    /**************************************************************************
     * For a given sector number, this method will read the entire chain of 
     * sectors from the backing stream and the FAT, moving to the next sector 
     * until an ENDOFCHAIN is reached, or a reserved sector is encountered.
     **************************************************************************/
    public Stream GetStream(uint sectorStart) {
      //We need to chain a whole lot of sub streams together here.
      CompoundStream stm = new CompoundStream();
      HashSet<uint> visited = new HashSet<uint>();
      
      //Get each sector by its index in the backing stream.
      //When we encounter FREESECT, FATSECT or DIFSECT a corrupt document is encountered.
      do {
        if (!visited.Add(sectorStart))
        {
          throw new NotDocFileException(string.Format("Sector {0} appears more than once in a chain", sectorStart));
        }
        uint sectorFileOffset = sectorStart;
        if (HeaderInFirstSector)
        {
          sectorFileOffset++; //i.e. jump passed the sector 0 that contains the 512 header
        }

        //Each call to GetSubSteam will return a stream starting at (m_header->sectorNumber +1) * m_header->sectorSize
        //and ending at (m_header->sectorNumber +1) * m_header->sectorSize + m_header->sectorSize
        //e.g. if m_header->sectorNumber is 0, then start is 512 and end is 1024
        stm.addStream(new SubStream(BackingStream, sectorFileOffset * SectorSize, (sectorFileOffset + 1) * SectorSize));

        //Find next sector in fat.
        FATStream.Position = sectorStart * 4;
        
        //Each entry is a 32 bit (4 byte) integer
        sectorStart = FATStream.ReadUInt32();

        if (sectorStart == CompoundFile.FREESECT)
        {
          throw new NotDocFileException(string.Format("Attempt to read FAT entry at {0}. Sector is free", FATStream.Position));
        }
        if (sectorStart == CompoundFile.FATSECT)
        {
          throw new NotDocFileException(string.Format("Attempt to read FAT entry at {0}. Sector is part of FAT table", FATStream.Position));
        }
        if (sectorStart == CompoundFile.DIFSECT)
        {
          throw new NotDocFileException(string.Format("Attempt to read FAT entry at {0}. Sector is DIFAT sector", FATStream.Position));
        }
      } while (sectorStart != CompoundFile.ENDOFCHAIN); //end of chain
      return stm;
    }

    public Stream GetStream(uint sectorStart, long streamLength) {
      if (streamLength == 0) {
        return new MemoryStream();
      }
      return new SubStream(GetStream(sectorStart), 0, streamLength);
    }
  }
}
