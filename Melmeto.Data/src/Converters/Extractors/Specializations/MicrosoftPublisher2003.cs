/*
 * Extracts pictures from a Publisher compound file by reading the EscherDelayStm stream inside the
 * Escher storage with the drawing reader, then numbering each image's location from 1. The Escher
 * storage alone decides the match. Once that storage is found the result is a list, empty when the
 * stream is missing or yields no images; otherwise the result is null.
 */
using System;
using System.Collections.Generic;
using Melmeto.Data.Converters.Extractors.DocFile;
using Melmeto.Data.Converters.Extractors.OfficeArt;

namespace Melmeto.Data.Converters.Extractors.Specializations
{
    public class MicrosoftPublisher2003 : IStreamParser
    {
        public List<StreamDescriptor> TryParse(StreamExtractorState state)
        {
            List<StreamDescriptor> results = null;

            CompoundFile cf = state.CompoundFile;
            if (cf != null)
            {
                var cfsEscher = cf.OpenStorage("Escher", false);
                if (cfsEscher != null)
                {
                    results = new List<StreamDescriptor>();

                    var stmEscher = cfsEscher.OpenStream("EscherDelayStm", false);
                    if (stmEscher != null)
                    {
                        var mod = MicrosoftOfficeDrawing.TryParse(stmEscher);
                        if (mod != null)
                        {
                            int imageCount = 1;
                            foreach (var sd in mod.ImageStreams)
                            {
                                sd.Location = String.Format("Image {0} in Publisher document in {1}", imageCount++, state.ParentLocation);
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
