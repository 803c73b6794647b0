using System;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.DocFile {
  /**************************************************************************
   * 1. Representation of a CompoundFileHeader - internal class only. 
   * 2. Data is read and compared with expected values when read
   **************************************************************************/
  class CompoundFileHeader {
    
    /// <summary>
    /// A constant representing the header signature of a DocFile,
    /// this will be found at sector0 offset 0 
    /// </summary>
    internal const UInt64 DOCFILESIG = 0xE11AB1A1E011CFD0;
    internal const UInt16 LITTLE_ENDIAN = 0xFFFE;
    
    /// <summary>
    /// This static method can be used to check whether the given stream refers
    /// to a DocFile. It does so by checking for the signature.
    /// </summary>
    /// <param name="stm">A potentially existing DocFile</param>
    /// <returns>a DocFileHeader instance or null</returns>
    public static CompoundFileHeader TryParse(Stream stm) {
      CompoundFileHeader head = new CompoundFileHeader(stm);
      if (head.HeaderSignature != DOCFILESIG) {
        return null;
      }
      return head;
    }

    private CompoundFileHeader(Stream stm) {
      DIFAT = new UInt32[109];      
      Read(stm);
    }
    
    
    /**************************************************************************
     * The Read method is only used by this class's constructor.  Failures are 
     * based on the expected values in Open_Specifications\MS-CFB.pdf. 
     **************************************************************************/
    private void Read(Stream stm) {
      HeaderSignature = stm.ReadUInt64();
      if (HeaderSignature != DOCFILESIG) {
        return;
      }

      HeaderCLSID = new Guid(stm.ReadBytes(16));
      if (HeaderCLSID != Guid.Empty) {
        throw new NotDocFileException("Root storage GUID must be Guid.Emtpy");
      }
      MinorVersion = stm.ReadUInt16();
      MajorVersion = stm.ReadUInt16();
      if (MajorVersion != 3 && MajorVersion != 4) {
        throw new NotDocFileException("DocFile version MUST be 3 or 4");
      }
      if (MinorVersion != 0x3E) {
        throw new NotDocFileException("MinorVersion SHOULD BE 0x3e");
      }
      if (MajorVersion == 4) {
        throw new NotImplementedException("Version 4 doc file support not implemented yet");
      }
      ByteOrder = stm.ReadUInt16();
      if (ByteOrder != LITTLE_ENDIAN) {
        throw new NotDocFileException("ByteOrder MUST be 0xFFFE");
      }
      SectorShift = stm.ReadUInt16();
      if (MajorVersion == 3 && SectorShift != 9) {
        throw new NotDocFileException("Version 3 DocFile must have sector size of 512 bytes");
      }
      else if (MajorVersion == 4 && SectorShift != 12) {
        throw new NotDocFileException("Version 4 DocFile must have sector size of 4096 bytes");
      }
      MiniSectorShift = stm.ReadUInt16();
      if (MiniSectorShift != 6) {
        throw new NotDocFileException("Mini sector size must be 64 bytes");
      }

      stm.ReadBytes(6);

      NumberOfDirectorySectors = stm.ReadUInt32();
      if (MajorVersion == 3 && NumberOfDirectorySectors != 0) {
        throw new NotDocFileException("Version 3 DocFile doesn't support directory sectors");
      }
      NumberOfFATSectors = stm.ReadUInt32();
      FirstDirectorySectorLocation = stm.ReadUInt32();
      TransactionSignatureNumber = stm.ReadUInt32();
      MiniStreamCutoffSize = stm.ReadUInt32();
      FirstMiniFATSectorLocation = stm.ReadUInt32();
      NumberOfMiniFATSectors = stm.ReadUInt32();
      FirstMiniDIFATSectorLocation = stm.ReadUInt32();
      NumberOfDIFATSectors = stm.ReadUInt32();
      if (MajorVersion == 3 && (long)NumberOfFATSectors > 109L + (long)NumberOfDIFATSectors * (SectorSize / 4 - 1)) {
        throw new NotDocFileException("Version 3 DocFile has more FAT sectors than the header and DIFAT sectors can hold");
      }
      for (int i = 0; i < 109; i++) {
        DIFAT[i] = stm.ReadUInt32();
      }
      if (NumberOfFATSectors > 109) {
        //The locations of the FAT sectors past the 109th are in the DIFAT sectors; the last entry of each locates the next
        if ((NumberOfFATSectors + 1L) * SectorSize > stm.Length) {
          throw new NotDocFileException("DocFile is shorter than its FAT sectors");
        }
        UInt32[] difat = new UInt32[NumberOfFATSectors];
        Array.Copy(DIFAT, difat, 109);
        uint sector = FirstMiniDIFATSectorLocation;
        for (int i = 109; i < difat.Length; ) {
          if ((sector + 2L) * SectorSize > stm.Length) {
            throw new NotDocFileException("DIFAT sector is missing");
          }
          stm.Position = (sector + 1L) * SectorSize;
          for (int j = 0; j < SectorSize / 4 - 1 && i < difat.Length; j++) {
            difat[i++] = stm.ReadUInt32();
          }
          stm.Position = (sector + 2L) * SectorSize - 4;
          sector = stm.ReadUInt32();
        }
        DIFAT = difat;
      }
      if (MajorVersion == 4) {
        //in version 4, each sector is 4096 bytes. The first 512 bytes contain the header and 3584 are unused.
        stm.Position += 3584;
      }
    }

    public UInt64 HeaderSignature { get; set; }
    public Guid HeaderCLSID { get; set; }
    public UInt16 MinorVersion { get; set; }
    public UInt16 MajorVersion { get; set; }
    public UInt16 ByteOrder { get; set; }
    public UInt16 SectorShift { get; set; }
    public int SectorSize { get { return 1 << SectorShift; } }
    public UInt16 MiniSectorShift { get; set; }
    public int MiniSectorSize { get { return 1 << MiniSectorShift; } }
    public UInt32 NumberOfDirectorySectors { get; set; }
    public UInt32 NumberOfFATSectors { get; set; }
    public UInt32 FirstDirectorySectorLocation { get; set; }
    public UInt32 TransactionSignatureNumber { get; set; }
    public UInt32 MiniStreamCutoffSize { get; set; }
    public UInt32 FirstMiniFATSectorLocation { get; set; }
    public UInt32 NumberOfMiniFATSectors { get; set; }
    public UInt32 FirstMiniDIFATSectorLocation { get; set; }
    public UInt32 NumberOfDIFATSectors { get; set; }
    public UInt32[] DIFAT { get; set; }
  }

  public class NotDocFileException : FormatException {
    public NotDocFileException(string message) : base(message) { }
  }
}
