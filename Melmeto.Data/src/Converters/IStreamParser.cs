using System.Collections.Generic;

using Melmeto.Data.Converters.Extractors;

namespace Melmeto.Data.Converters
{
  /// <summary>Stream extraction/parsing interface.</summary>
  public interface IStreamParser
  {
    /// <summary>Attempts to parse the data requested via the StreamExtractorState object.</summary>
    /// <param name="state"></param>
    /// <returns></returns>
    List<StreamDescriptor> TryParse(StreamExtractorState state);
  }
}
