namespace Melmeto.Messaging
{
  /// <summary>
  /// Body conversion options; by default no font is applied.
  /// </summary>
  public class ConvertibleMessageOptions : IConvertibleMessageOptions
  {
    #region Properties

    public bool ApplyFont { get; set; }

    public string FontFamily { get; set; }

    public int FontSize { get; set; }

    #endregion Properties
  }
}
