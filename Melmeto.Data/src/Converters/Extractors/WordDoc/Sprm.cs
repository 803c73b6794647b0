using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
	internal class Sprm
	{
		public Sprm(System.IO.Stream stm)
		{
			data = stm.ReadUInt16();
		}

		/// <summary>
		/// Ispmd (sprm operation code)
		/// 9 bits wide
		/// </summary>
		public uint ispmd { get { return (uint)(data & 0x1ff); } }

		/// <summary>
		/// fSpec -- 1 bit wide
		/// </summary>
		public bool fSpec { get { return ((data & 0x200) == 0x200); } }

		/// <summary>
		/// The sgc specifies the group of property allowed to work on text with the SPRM id.
		/// 3 bits wide
		/// </summary>
		public uint sgc { get { return (uint)((data & 0x1c00) >> 10); } }

		/// <summary>
		/// Provides a mechanism by which future versions of Word (or other applications that generate such files) 
		/// can extend the prl operand space.
		/// 
		/// For the spra values 0-5, the operand length is fixed and determined by spra. For spra 
		/// values 6 and 7, the operand length is variable; the first byte of the operand gives its length. For 
		/// example see PAPX's rgb[].
		/// </summary>
		public uint spra { get { return (uint)((data & 0xe000) >> 13); } }

		private ushort data { get; set; }
	}
}
