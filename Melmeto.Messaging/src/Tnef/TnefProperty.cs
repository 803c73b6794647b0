#region Using Directives


#endregion Using Directives

namespace Melmeto.Messaging.Tnef
{
  /// <summary>
  /// Represents a Tnef property.
  /// </summary>
  public class TnefProperty
  {
    /// <summary>
    /// Gets or sets the tag.
    /// </summary>
    public PropertyTag Tag { get; set; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    public object Value { get; set; }

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TnefProperty"/> class.
    /// </summary>
    internal TnefProperty()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TnefProperty"/> class.
    /// </summary>
    /// <param name="tag">The tag.</param>
    /// <param name="value">The value.</param>
    internal TnefProperty( PropertyTag tag, object value )
    : this()
    {
      // The value is stored as given, including null.
      this.Tag = tag;
      this.Value = value;
    }
    #endregion
  }
}
