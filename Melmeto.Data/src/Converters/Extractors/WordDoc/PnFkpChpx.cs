/*
 * Holds one 32-bit value read from a PLC data item and exposes its low 22 bits as the page number
 * that the document reader multiplies by 512.
 */
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    /// <summary>
    /// PnFkpChpx object
    /// <para/>
    /// 1 long reading 22 bits + 10
    /// </summary>
    internal class PnFkpChpx : PlcDataItem
    {
		/// <summary>
		/// The mask keeps bits 0–21; for example 0x00C00005 yields pn 5.
		/// </summary>
		public uint pn { get { return data & 0x3fffff; } }

		private uint data { get; set; }

		public PnFkpChpx() : base()
		{
		}

		public PnFkpChpx(System.IO.Stream stm)
		{
			Read(stm);
		}

		public override void Read(System.IO.Stream stm)
		{
			data = stm.ReadUInt32();
		}
	}
}
