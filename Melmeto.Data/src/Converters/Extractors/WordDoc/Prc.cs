/*
 * Peeks one byte and, when it is not PcdtValues.Prc, restores the stream position and returns null
 * so other block types can be tried there.
 */
using System;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    internal class Prc
    {
		public static Prc TryParse(System.IO.Stream stm)
		{
			long reset = stm.Position;
			Byte Prc = stm.ReadOneByte();
			if (Prc != (byte)PcdtValues.Prc)
			{
				stm.Position = reset;
				return null;
			}
			return new Prc(stm);
		}

        private Prc(Stream stm)
		{
			throw new NotImplementedException();
		}
    }
}
