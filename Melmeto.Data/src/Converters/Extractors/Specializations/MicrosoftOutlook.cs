/*
 * Treats a compound file as an Outlook item when it has the mail stream, then returns its CONTENTS
 * stream as an image descriptor. An empty list means the mail stream was found without CONTENTS.
 * Null means there was no compound file or no mail stream.
 */
using System;
using System.Collections.Generic;
using Melmeto.Data.Converters.Extractors.DocFile;
using Melmeto.IO;

namespace Melmeto.Data.Converters.Extractors.Specializations
{
    public class MicrosoftOutlook : IStreamParser
    {
        public List<StreamDescriptor> TryParse(StreamExtractorState state)
        {
            List<StreamDescriptor> results = null;

            CompoundFile cf = state.CompoundFile;

            if (cf != null)
            {
                var stmMailStream = cf.OpenStream("\u0003MailStream", false);
                if (stmMailStream != null)
                {
                    results = new List<StreamDescriptor>();

                    var stmContents = cf.OpenStream("CONTENTS", true);
                    if (stmContents != null)
                    {
                        results.Add(new StreamDescriptor(stmContents, String.Format("Image in Outlook RTF attachment in {0}", state.ParentLocation)));
                    }
                }
            }

            return results;
        }
    }
}
