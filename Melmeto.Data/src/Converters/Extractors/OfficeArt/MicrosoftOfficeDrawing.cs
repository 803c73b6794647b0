/*
 * Collects embedded picture streams from a drawing stream by reading record headers one after
 * another from offset zero and keeping each blip that yields a bit stream. TryParse turns any read
 * failure into null. Read keeps the images found before a failure and rethrows only when it has
 * found none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.Extractors.OfficeArt
{
    class MicrosoftOfficeDrawing
    {
        private MicrosoftOfficeDrawing(Stream stm)
        {
            ImageStreams = new List<StreamDescriptor>();
            stm.Position = 0;
            Read(stm);
        }


        public static MicrosoftOfficeDrawing TryParse(Stream stm)
        {
            try
            {
                return new MicrosoftOfficeDrawing(stm);
            }
            catch (Exception)
            {
                //No worries, there just wasn't one
            }
            return null;
        }

        public List<StreamDescriptor> ImageStreams { get; set; }

        private void Read(Stream stm)
        {

            try
            {
                // Each pass must move the position forward through the header and blip readers, or
                // this loop never ends.
                while (stm.Position < stm.Length)
                {
                    OfficeArtRecordHeader recHeader = new OfficeArtRecordHeader(stm);
                    var blip = OfficeArtBlip.TryParse(recHeader,  stm);
                    if (blip!=null && blip.bitStream != null)
                    {
                        // Location is left empty here; the calling parsers overwrite it with a
                        // numbered description.
                        ImageStreams.Add(new StreamDescriptor(blip.bitStream, string.Empty));
                    }
                }
            }
            catch (Exception)
            {
                if (ImageStreams.Count == 0)
                    throw;
                //Keep the images that were read before the unreadable data
            }
        }

    }
}
