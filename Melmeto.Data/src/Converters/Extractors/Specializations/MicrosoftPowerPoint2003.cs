/*
 * Pulls pictures out of a PowerPoint compound file by handing its Pictures stream to the drawing
 * reader and numbering each image from 1. For example, the second image becomes "Image 2 in
 * PowerPoint 2003 document in" followed by the parent location. Null means the file is not a
 * PowerPoint document; an empty list means it is one but no pictures were read.
 */
using System;
using System.Collections.Generic;
using Melmeto.Data.Converters.Extractors.DocFile;
using Melmeto.Data.Converters.Extractors.OfficeArt;

namespace Melmeto.Data.Converters.Extractors.Specializations
{
    public class MicrosoftPowerPoint2003 : IStreamParser
    {
        public List<StreamDescriptor> TryParse(StreamExtractorState state)
        {
            List<StreamDescriptor> results = null;

            CompoundFile cf = state.CompoundFile;
            if (cf != null)
            {
                var stmPPD = cf.OpenStream("PowerPoint Document",false);
                if(stmPPD!=null)
                {
                    results = new List<StreamDescriptor>();

                    var stmPictures = cf.OpenStream("Pictures", false);
                    if (stmPictures != null)
                    {
                        var mod = MicrosoftOfficeDrawing.TryParse(stmPictures);
                        if (mod != null)
                        {
                            int imageCount = 1;
                            foreach (var sd in mod.ImageStreams)
                            {
                                sd.Location = String.Format("Image {0} in PowerPoint 2003 document in {1}", imageCount++, state.ParentLocation);
                            }
                            results.AddRange(mod.ImageStreams);
                        }
                    }
                }
            }

            return results;
        }
    }
}
