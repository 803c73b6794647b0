/*
 * One piece descriptor from the data part of a PlcPcd: Read skips 2 bytes, then reads an
 * FcCompressed and a 16-bit prm.
 */
using System;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    internal class Pcd : PlcDataItem
    {
		public Pcd() : base()
		{
		}

		public Pcd(Stream stm) : base(stm)
        {
		}

		/// <summary>
		/// The bytes read here must add up to PlcPcd's declared cbData of 8, or the PLC's item
		/// count and every later item would be misaligned.
		/// </summary>
		public override void Read(Stream stm)
		{
			stm.Position += 2;
			fc = new FcCompressed(stm);
			prm = stm.ReadUInt16();
		}

		public FcCompressed fc { get; private set; }

		public UInt16 prm { get; private set; }
    }
}
