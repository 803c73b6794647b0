/*
 * Reads a piece-table block only when its first byte equals PcdtValues.Pcdt, followed by a 32-bit
 * length and the PlcPcd of that length.
 */
using System;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    internal class Pcdt
    {
		public static Pcdt TryParse(Stream stm)
		{
			// On a mismatch the position is restored and null is returned, so the caller can try
			// another block type at the same place.
			long reset = stm.Position;
			Byte Pcdt = stm.ReadOneByte();
			if (Pcdt != (byte)PcdtValues.Pcdt)
			{
				stm.Position = reset;
				return null;
			}
			return new Pcdt(stm);
		}

        private Pcdt(Stream stm)
		{
			UInt32 plcPcdLength = stm.ReadUInt32();
			plcPcd = new PlcPcd(stm, plcPcdLength);
		}

		public PlcPcd plcPcd { get; set; }
    }
}
