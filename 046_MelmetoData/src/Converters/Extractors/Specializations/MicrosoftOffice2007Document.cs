using System;
using System.Collections.Generic;
using Melmeto.Common.Extensions;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Zip;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.Specializations
{
    public abstract class MicrosoftOffice2007Document : Zip
    {
        protected abstract override bool CheckArchive(ZipArchive zipArchive);

        protected virtual bool ShouldFileBeIncluded(ZippedFile file)
        {
            return file.ParentFolder.Name.Equals("media", StringComparison.InvariantCultureIgnoreCase);
        }

        protected override StreamDescriptor IncludeFile(ZippedFile file, string parentLocation)
        {
            if (!ShouldFileBeIncluded(file))
            {
                return null;
            }

            FileBackedMemoryStream imageStream = new FileBackedMemoryStream();

            try
            {
                using (var s = file.OpenRead())
                {
                    s.CopyTo(imageStream);
                }
            }
            catch
            {
                imageStream.Dispose();
                throw;
            }
            return new StreamDescriptor(imageStream,
                                        String.Format("{0} in {1}", file.Name, parentLocation));
        }
    }
}
