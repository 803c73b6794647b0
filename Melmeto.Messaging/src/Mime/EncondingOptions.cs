#region Using Directives


#endregion

namespace Melmeto.Messaging.Mime
{
  /// <summary>
  /// Contains the content encodings supported by the specified mime document.
  /// </summary>
  public class EncondingOptions
  {
    #region Properties

    /// <summary>
    /// Gets or sets the name of the charset.
    /// </summary>
    /// <value>The name of the charset.</value>
    public string CharsetName { get; set; }

    /// <summary>
    /// Gets or sets the name of the culture.
    /// </summary>
    /// <value>The name of the culture.</value>
    public string CultureName { get; set; }

    /// <summary>
    /// Gets or sets the encoding flags.
    /// </summary>
    /// <value>The encoding flags.</value>
    public EncodingFlags EncodingFlags { get; set; }

    #endregion Properties
  }
}
