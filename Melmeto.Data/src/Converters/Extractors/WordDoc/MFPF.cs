/*
 * Reads four unsigned 16-bit fields in order, mm, xExt, yExt and swHMF, from the current position,
 * which moves the stream eight bytes forward.
 */
using System.IO;
using Melmeto.Common.Extensions;
namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    //MFPF: Used by pm, not mm
    class MFPF
    {
        public const ushort MM_SHAPE = 100;
        public const ushort MM_SHAPEFILE = 102;
        public MFPF(Stream stm)
        {
            mm = stm.ReadUInt16();
            xExt = stm.ReadUInt16();
            yExt = stm.ReadUInt16();
            swHMF = stm.ReadUInt16();
        }

        public ushort mm { get; private set; }
        public ushort xExt { get; private set; }
        public ushort yExt { get; private set; }
        public ushort swHMF { get; private set; }

    }
}
