/*
 * A PLC whose data items are 4-byte PnFkpChpx page references.
 */
using System.IO;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
	internal class PlcBteChpx : PLC<PnFkpChpx>
	{
		public PlcBteChpx(Stream stm, uint lcb)
			: base(stm, lcb, 4)
		{
		}
	}
}
