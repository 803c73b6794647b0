/*
 * Reads a count byte, then Prl records until that many bytes after the count byte are consumed; a
 * count of zero gives an empty array.
 */
using System.Collections.Generic;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    class Chpx
    {
        public Chpx(Stream stm)
        {
            byte cb = stm.ReadOneByte();
            long streamposAfterCbRead = stm.Position;
            List<Prl> prls = new List<Prl>();
            while (cb > (stm.Position - streamposAfterCbRead))
            {
                prls.Add(new Prl(stm));
            }
            grpprl = prls.ToArray();
        }

        public Prl[] grpprl { get; private set; }
    }
}
