/*
 * Recognizes PNG, GIF, JPEG, BMP and TIFF by the leading bytes of the stream. On a match it
 * returns the whole stream as a single leaf descriptor labeled with the type. The checks run in a
 * fixed order, the first match wins, and unrecognized data yields null.
 */
using System.Collections.Generic;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.Specializations
{
    public class Images : IStreamParser
    {
        public List<StreamDescriptor> TryParse(StreamExtractorState state)
        {
            byte[] b = state.Stream.ReadBytes(10);
            // Streams shorter than ten bytes are never matched, even though the JPEG and BMP tests
            // look at only two bytes.
            if (b.Length < 10)
            {
                return null;
            }

            // Images/FileTypes/Png
            if (b[0] == 137 && b[1] == 80 && b[2] == 78 && b[3] == 71 && b[4] == 13 && b[5] == 10 && b[6] == 26 && b[7] == 10)
            {
                return ReturnImage(state, "PNG");
            }
            // Images/FileTypes/Gif
            if (b[0] == 71 && b[1] == 73 && b[2] == 70 && b[3] == 56 && (b[4] == 57 || b[4] == 55) && b[5] == 97)
            {
                return ReturnImage(state, "GIF");
            }
            // Images/FileTypes/Jpeg
            if (b[0] == 255 && b[1] == 216)
            {
                return ReturnImage(state, "JPEG");
            }
            // Images/FileTypes/Bmp
            if (b[0] == 66 && b[1] == 77 || b[0] == 66 && b[1] == 65 || b[0] == 67 && b[1] == 73 || b[0] == 67 && b[1] == 80 || b[0] == 73 && b[1] == 67 || b[0] == 80 && b[1] == 84)
            {
                return ReturnImage(state, "BMP");
            }

            // Images/FileTypes/Tiff
            if (b[0] == 73 && b[1] == 73 && b[2] == 42 && b[3] == 0 || b[0] == 77 && b[1] == 77 && b[2] == 42 && b[3] == 0)
            {
                return ReturnImage(state, "TIFF");
            }

            return null;

        }
        private List<StreamDescriptor> ReturnImage(StreamExtractorState state, string imageType)
        {
            List<StreamDescriptor> results = new List<StreamDescriptor>();
            // The state's getter rewinds the stream to zero, so the descriptor starts at the
            // image's first byte despite the ten bytes already read.
            StreamDescriptor sd = new StreamDescriptor(state.Stream, string.Format("{0} ({1})", state.ParentLocation, imageType));
            sd.LeafNode = true;
            results.Add(sd);

            return results;
        }

    }
}
