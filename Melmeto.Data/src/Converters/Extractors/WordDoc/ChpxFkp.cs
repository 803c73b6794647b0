/*
 * Parses one 512-byte page that starts at the current position. The run count sits in the page's
 * last byte. The page begins with count plus one uint values, followed by one offset byte per run.
 */
using System.IO;
using Melmeto.Common.Extensions;
namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    class ChpxFkp
    {
        public ChpxFkp(Stream stm)
        {
            long endPos = stm.Position;
            stm.Position += 511;
            crun = stm.ReadOneByte();
            // Seeking back puts the stream at the page start for the arrays that follow.
            stm.Position = endPos;
            rgfc = new uint[crun + 1];
            for (int i = 0; i <= crun; i++)
            {
                rgfc[i] = stm.ReadUInt32();
            }
            rgb = new byte[crun];
            for (int i = 0; i < crun; i++)
            {
                rgb[i] = stm.ReadOneByte();
            }
            rgchpx = new Chpx[crun];
            for (int i = 0; i < crun; i++)
            {
                if (rgb[i] != 0)
                {
                    // Offsets count 2-byte words from the page start, e.g. 0x40 points 128 bytes
                    // in; an offset of zero leaves that entry null.
                    stm.Position = endPos + 2 * rgb[i];
                    rgchpx[i] = new Chpx(stm);
                }
            }
            //Move the stream position to the end, which is the start of the next page
            stm.Position = endPos + 512;
        }


        public uint[] rgfc { get; private set; }
        public byte[] rgb { get; private set; }
        public Chpx[] rgchpx { get; private set; }
        public byte crun { get; private set; }


    }
}
