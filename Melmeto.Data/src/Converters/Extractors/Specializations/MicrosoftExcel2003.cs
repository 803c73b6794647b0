/*
 * Reads the state's compound file, which parses it and caches the result in the state, then
 * returns null, so this parser yields no streams.
 */
using System.Collections.Generic;
using Melmeto.Data.Converters.Extractors.DocFile;

namespace Melmeto.Data.Converters.Extractors.Specializations
{
    public class MicrosoftExcel2003 : IStreamParser
    {
        public List<StreamDescriptor> TryParse(StreamExtractorState state)
        {
            List<StreamDescriptor> results = null;

            CompoundFile cf = state.CompoundFile;

            return results;
        }
    }
}
