/*
 * Recursively flattens a stream into the leaf streams found inside it. Every registered parser is
 * tried in turn from the same starting position, and the first one that returns a non-null list is
 * used; its non-leaf results that carry a stream are expanded again, while leaves and results
 * without a stream are kept as they are. When no parser accepts the stream, the input itself is
 * returned as the single result.
 */
using System.Collections.Generic;
using System.IO;
using Melmeto.Data.Converters.Extractors;

namespace Melmeto.Data.Converters
{
    public class StreamExtractor
    {
        public static List<StreamDescriptor> ExtractFrom(Stream stmIn, string location)
        {
            List<StreamDescriptor> nextStreams = null;
            long stmPosition = stmIn.Position;

            foreach (IStreamParser parser in StreamExtractorRegistrar.StreamParsers)
            {
                // Rewinds before each attempt, since a parser that fails may already have moved
                // the position.
                stmIn.Position = stmPosition;
                List<StreamDescriptor> potentialStreams = parser.TryParse(new StreamExtractorState(stmIn, location));
                if (potentialStreams != null)
                {
                    nextStreams = new List<StreamDescriptor>();
                    // A parser that returns an empty list yields an empty result, and the input
                    // stream is not added back.
                    if (potentialStreams.Count > 0)
                    {
                        foreach (StreamDescriptor potentialStream in potentialStreams)
                        {
                            if (potentialStream.Stream != null && !potentialStream.LeafNode)
                            {
                                nextStreams.AddRange(ExtractFrom(potentialStream.Stream, potentialStream.Location));
                            }
                            else
                            {
                                nextStreams.Add(potentialStream);
                            }
                        }
                    }
                    // Later parsers are not tried once one has accepted the stream.
                    break;
                }
            }

            if (nextStreams == null)
            {
                nextStreams = new List<StreamDescriptor>();
                nextStreams.Add(new StreamDescriptor(stmIn, location));
            }
            return nextStreams;
        }
    }
}
