/*
 * Splits one uint into two values: the low 30 bits form fc and bit 30 sets fCompressed, e.g.
 * 0x40000800 gives an fc of 0x800 and true.
 */
using System.IO;
using Melmeto.Common.Extensions;
namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    class FcCompressed
    {
        public FcCompressed(Stream stm)
        {
            data = stm.ReadUInt32();
        }
        private uint data { get; set; }
        public uint fc { get { return (data & 0x3fffffff); } }
        public bool fCompressed { get { return (data & 0x40000000) == 0x40000000; } }
    }
}
