/*
 * Reads one shape container and then every file block that follows it, collecting the blocks in
 * read order into rgfb.
 */
using System.Collections.Generic;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.OfficeArt
{
  internal class OfficeArtInlineSpContainer
  {
    public OfficeArtInlineSpContainer(System.IO.Stream stm)
    {
      shape = new OfficeArtSpContainer(stm);

      List<OfficeArtBStoreContainerFileBlock> fileBlocks = new List<OfficeArtBStoreContainerFileBlock>();

      for (OfficeArtBStoreContainerFileBlock fb = OfficeArtBStoreContainerFileBlock.TryParse(stm); fb != null; fb = OfficeArtBStoreContainerFileBlock.TryParse(stm))
      {
        fileBlocks.Add(fb);
        // Ends the loop once the stream is exhausted; otherwise reading goes on until TryParse
        // returns null.
        if (stm.Position == stm.Length) break;
      }

      rgfb = fileBlocks.ToArray();
    }

    public OfficeArtSpContainer shape { get; private set; }
    public OfficeArtBStoreContainerFileBlock[] rgfb { get; private set; }
  }
}
