/*
 * Holds a name and a data stream as two settable properties.
 */
using Melmeto.IO;

namespace Melmeto.Data.Converters
{
	public class WriterAttachment
	{
		public WriterAttachment()
		{ }
		public string Name { get; set; }
		public System.IO.Stream Data { get; set; }
	}
}
