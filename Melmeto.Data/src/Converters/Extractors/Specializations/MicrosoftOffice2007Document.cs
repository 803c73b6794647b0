/*
 * Narrows the general Zip parser to files whose parent folder is named media, compared without
 * regard to case. Each subclass must supply its own archive check.
 */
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
            // Returning null makes the Zip loop skip the file without copying its contents.
            if (!ShouldFileBeIncluded(file))
            {
                return null;
            }

            return base.IncludeFile(file, parentLocation);
        }
    }
}
