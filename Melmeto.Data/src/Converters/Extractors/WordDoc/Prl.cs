using System;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
    /// <summary>
    /// Prl -- property modifier
    /// </summary>
    internal class Prl
    {
		public Prl(Stream stm)
		{
			sprm = new Sprm(stm);

			switch (sprm.spra)
			{
				case 0:
					//single byte operand
					operand = stm.ReadBytes(1);
					break;
				case 1:
					//single byte operand
					operand = stm.ReadBytes(1);
					break;
				case 2:
					//2 byte operand
					operand = stm.ReadBytes(2);
					break;
				case 3:
					//4 byte operand
					operand = stm.ReadBytes(4);
					break;
				case 4:
				case 5:
					//array with length determined by sprm
					operand = stm.ReadBytes(2);
					break;
				case 6:
					//array with variable length
					throw new System.NotImplementedException();
				case 7:
					//3 byte operand
					operand = stm.ReadBytes(3);
					break;
			}
		}

		public Sprm sprm { get; private set; }

		public byte[] operand { get; private set; }

		public UInt32 operandUInt32
		{
			get
			{
				if (operand.Length != 4)
					throw new InvalidDataException(string.Format("Cannot generate UInt32 from {0} operand bytes", operand.Length));
				return (UInt32)operand[0] + ((UInt32)operand[1] << 8) + ((UInt32)operand[2] << 16) + ((UInt32)operand[3] << 24);
			}
		}
    }
}
