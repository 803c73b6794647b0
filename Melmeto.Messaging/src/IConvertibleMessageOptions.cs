namespace Melmeto.Messaging
{
  /// <summary>
  /// Options for converting a message body from one format into another.
  /// </summary>
  public interface IConvertibleMessageOptions
  {
    #region Properties

    /// <summary>
    /// Gets whether the converted body is wrapped in the font below.
    /// </summary>
    bool ApplyFont { get; }

    /// <summary>
    /// Gets the font family of the converted body; empty for none.
    /// </summary>
    string FontFamily { get; }

    /// <summary>
    /// Gets the font size in points of the converted body; zero or less for none.
    /// </summary>
    int FontSize { get; }

    #endregion Properties
  }
}
