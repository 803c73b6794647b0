/*
 * A PLC of piece descriptors, each taking 8 bytes of the data part.
 */
using System.IO;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    internal class PlcPcd : PLC<Pcd>
    {
		public PlcPcd(Stream stm, uint lcb)
			: base(stm, lcb, 8)
        {
		}
    }
}
