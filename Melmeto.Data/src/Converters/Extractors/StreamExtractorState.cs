/*
 * Holds one input stream and its location for the parsers. It rewinds the stream on each read of
 * Stream and parses it lazily as a compound file or a zip archive. Each format is probed at most
 * once: the nullable flags record that a probe ran, so a failed probe stays cached as null and is
 * not repeated.
 */
using System.IO;
using Melmeto.Data.Converters.Extractors.DocFile;
using Melmeto.Compression.Zip;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Utils.Streams;

namespace Melmeto.Data.Converters.Extractors
{
    public class StreamExtractorState
    {
        Stream _backingStream;

        bool? _isCompoundFile;
        CompoundFile _compoundFile;
        bool? _isZipArchive;

        ZipArchive _zipArchive;
        public StreamExtractorState(Stream stm, string parentLocation)
        {
            Stream = stm;
            ParentLocation = parentLocation;
        }


        public Stream Stream
        {
            get
            {
                //Set the Stream position to the position it's supposed to be when we ask for it.
                //Pass ignorant of the position they left the stream in
                _backingStream.Position = 0;
                return _backingStream;
            }
            private set
            {
                _backingStream = value;
            }
        }
        public string ParentLocation { get; private set; }

        public CompoundFile CompoundFile
        {
            get
            {
                if (!_isCompoundFile.HasValue)
                {
                    _compoundFile = CompoundFile.TryParse(Stream);
                    _isCompoundFile = (_compoundFile!=null);
                }
                return _compoundFile;
            }
        }

        public ZipArchive ZipArchive
        {
            get
            {
                if (!_isZipArchive.HasValue)
                {
                    Stream stm = this.Stream;
                    StreamFile sf = new StreamFile(stm);
                    // The archive is built only if the marker 0x06054b50 is found by searching
                    // backward from the end, where this seek leaves the position; StreamFile wraps
                    // the stream before the seek.
                    stm.Seek(0, SeekOrigin.End);
                    StreamSearcher ss = new StreamSearcher(stm);
                    if (ss.ReverseFind(0x06054b50))
                    {
                        _zipArchive = new ZipArchive(sf);
                    }
                    _isZipArchive = (_zipArchive!=null);
                }
                return _zipArchive;
            }
        }
    }
}
