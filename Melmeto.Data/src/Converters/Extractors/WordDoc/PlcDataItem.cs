using System.IO;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
	/// <summary>
	/// abstract base class for objects that can be read from the data component
    /// of a plc
	/// </summary>
	internal abstract class PlcDataItem
	{
		public abstract void Read(Stream stm);

		public PlcDataItem()
		{
		}

		public PlcDataItem(Stream stm)
		{
			Read(stm);
		}
	}
}
