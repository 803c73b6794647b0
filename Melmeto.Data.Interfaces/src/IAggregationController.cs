using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Interfaces
{
  /// <summary>
  /// Drives an aggregation run from a configuration string.
  /// </summary>
  public interface IAggregationController
  {
    [PublicAPI]
    string Config { get; set; }

    [PublicAPI]
    void Start();

    [PublicAPI]
    void Cancel();

    [PublicAPI]
    void CreateAndWaitForEvents();
  }
}
