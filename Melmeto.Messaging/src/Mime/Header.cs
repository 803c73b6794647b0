#region Using Directives

using System;

#endregion

namespace Melmeto.Messaging.Mime
{
  /// <summary>
  /// Represents any header within a mime part.
  /// </summary>
  public class Header : MimeNode
  {
    /// <summary>
    /// Gets or sets the header id.
    /// </summary>
    public HeaderId HeaderId { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public String Name { get; set; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>The value.</value>
    public String Value { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Header" /> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="value">The value.</param>
    internal Header(string name, string value)
    {
      // HeaderId is left at its default, so FindAll(HeaderId) will not match this header until it
      // is set.
      this.Name = name;
      this.Value = value;
    }

    /// <summary>
    /// Creates the mime header with the specified name and value.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="value">The value.</param>
    /// <returns>A mime header.</returns>
    public static Header Create(string name, string value)
    {
      return new Header(name, value);
    }

    /// <summary>
    /// Creates the specified name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns>A header.</returns>
    public static Header Create(string name)
    {
      // Value starts empty rather than null so string operations on it do not throw.
      return new Header(name, string.Empty);
    }
  }
}
