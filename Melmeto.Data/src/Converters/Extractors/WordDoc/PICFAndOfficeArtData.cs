/*
 * Reads a PICF header and then the inline shape container that holds the picture's data; for the
 * MM_SHAPEFILE mapping mode a one-byte length is read first and that many bytes are skipped.
 */
using System.IO;
using Melmeto.Common.Extensions;
using Melmeto.Data.Converters.Extractors.OfficeArt;

namespace Melmeto.Data.Converters.Extractors.WordDoc
{
	internal class PICFAndOfficeArtData
	{
		public PICFAndOfficeArtData(Stream stm)
		{
			picf = new PICF(stm);
			if (picf.mfpf.mm == MFPF.MM_SHAPEFILE)
			{
				// For example a length byte of 5 skips the next 5 bytes before the container is
				// read.
				byte cbDxaGoal = stm.ReadOneByte();
				stm.Position += cbDxaGoal;
			}
			picture = new OfficeArtInlineSpContainer(stm);
		}

		public PICF picf { get; private set; }

		public OfficeArtInlineSpContainer picture { get; private set; }
	}
}
