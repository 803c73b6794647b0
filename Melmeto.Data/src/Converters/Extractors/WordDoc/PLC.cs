/*
 * Reads a PLC laid out as count+1 32-bit positions followed by count data items of cbData bytes
 * each, with the count worked out from the total byte length.
 */
using System;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    internal class PLC<T>
        where T : PlcDataItem, new()
    {
        public PLC(Stream stm, UInt32 lcb, UInt32 cbData)
		{
			// Each item takes 4 bytes of position plus cbData of data, beside one extra position;
			// for example lcb 28 with cbData 8 gives 24 / 12 = 2 items and 3 positions.
			int count = Count = (int)((lcb - 4) / (4 + cbData));

			aCP = new UInt32[count + 1];
			for (int i = 0; i <= count; i++)
			{
				aCP[i] = stm.ReadUInt32();
			}

			aData = new T[count];
			if (! typeof(T).IsValueType)
			{
				for (int i = 0; i < count; i++)
				{
					aData[i] = new T();
					aData[i].Read(stm);
				}
			}
        }

		public UInt32[] aCP { get; private set; }
		public T[] aData { get; private set; }
        public int Count { get; private set; }
    }
}
