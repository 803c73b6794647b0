/*
 * Extracts images from a Word compound file, identified by its WordDocument stream, by passing the
 * compound file and that stream to the Word document reader. Each returned image's location is
 * numbered from 1. A null from the reader leaves an empty list, so the file still counts as
 * recognized; without the stream the result is null.
 */
using System;
using System.Collections.Generic;
using Melmeto.Data.Converters.Extractors.DocFile;
using Melmeto.Data.Converters.Extractors.WordDoc;

namespace Melmeto.Data.Converters.Extractors.Specializations
{
    public class MicrosoftWord2003 : IStreamParser
    {
        public List<StreamDescriptor> TryParse(StreamExtractorState state)
        {
            List<StreamDescriptor> results = null;

            CompoundFile cf = state.CompoundFile;
            if (cf != null)
            {
                var wordDocStream = cf.OpenStream("WordDocument",false);
                if (wordDocStream != null)
                {
                    results = new List<StreamDescriptor>();
                    var mwd = MicrosoftWordDocument.TryParse(cf, wordDocStream);
                    if (mwd != null)
                    {
                        int imageCount = 1;
                        foreach (var sd in mwd.ImageStreams)
                        {
                            sd.Location = String.Format("Image {0} in Word 2003 document in {1}", imageCount++, state.ParentLocation);
                        }
                        results.AddRange(mwd.ImageStreams);
                    }
                }
            }

            return results;
        }
    }
}
