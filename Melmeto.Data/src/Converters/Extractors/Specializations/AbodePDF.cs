/*
 * Turns each image of a parsed PDF into a numbered descriptor, counting from 1 in document order.
 * A readable image becomes a leaf stream of its decoded data. An image that carries an exception,
 * or whose decoding is not implemented, becomes an exception descriptor. The result is null only
 * when the PDF parser returns null.
 */
using System;
using System.Collections.Generic;
using Melmeto.Data.Converters.Extractors.PDF;
namespace Melmeto.Data.Converters.Extractors.Specializations
{
    public class AbodePDF : IStreamParser
    {
        public List<StreamDescriptor> TryParse(StreamExtractorState state)
        {
            List<StreamDescriptor> results = null;
            PDFDocument document = PDFDocument.TryParse(state.Stream);
            if (document != null)
            {
                results = new List<StreamDescriptor>();
                int imageCount = 1;
                foreach (PDFImageListItem image in document.Images)
                {
                    if (image.Exception != null)
                    {
                        results.Add(new StreamDescriptor(image.Exception, String.Format("Image {0} in PDF document in {1}", imageCount++, state.ParentLocation)));
                    }
                    else
                    {
                        try
                        {
                            // DecodedStream is evaluated before the counter argument, so if it
                            // throws, the counter is bumped only once, in the catch.
                            StreamDescriptor sd = new StreamDescriptor(image.Image.DecodedStream, String.Format("Image {0} in PDF document in {1}", imageCount++, state.ParentLocation));
                            sd.LeafNode = true;
                            results.Add(sd);
                        }
                        catch(NotImplementedException ex)
                        {
                            results.Add(new StreamDescriptor(ex, String.Format("Image {0} in PDF document in {1}", imageCount++, state.ParentLocation)));
                        }
                    }
                }
            }
            return results;
        }

    }
}
