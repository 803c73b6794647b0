/*
 * Reads a picture header from the current stream position: a 32-bit length, a header size that
 * must be 0x44 (68), and an MFPF, then moves the stream to 68 bytes past the start, where the
 * following data begins.
 */
using System;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
	internal class PICF
	{
		public PICF(Stream stm)
		{
			long start = stm.Position;
			UInt32 lcb = stm.ReadUInt32();

			UInt16 cbHeader = stm.ReadUInt16();
			if (cbHeader != 0x44)
				throw new InvalidDataException(string.Format("Expected cbHeader to be 0x44, but it was {0:X2}", cbHeader));
			mfpf = new MFPF(stm);
			
			//position to the next object (native format data)
			stm.Position = start + 68;
		}

		public MFPF mfpf { get; private set; }
	}
}
