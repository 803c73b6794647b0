/*
 * Accepts an archive only when it has a word folder; the base class then extracts only files in
 * media folders.
 */
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Zip;

namespace Melmeto.Data.Converters.Extractors.Specializations
{
    public class MicrosoftWord2007 : MicrosoftOffice2007Document
    {
        protected override bool CheckArchive(ZipArchive zipArchive)
        {
            var subFolder = zipArchive.GetFolder("word");
            return subFolder.Exists;
        }
    }
}
