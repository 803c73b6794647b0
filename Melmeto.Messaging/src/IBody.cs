#region Using Directives

using System.IO;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Represents the body of a mail message in any form.
  /// </summary>
  public interface IBody
  {
    #region Properties

    /// <summary>
    /// Gets the type of body format.
    /// </summary>
    /// <value>The type of body format.</value>
    BodyFormat BodyFormat { get; }

    /// <summary>
    /// Gets or sets the name of the charset.
    /// </summary>
    /// <value>The name of the charset.</value>
    string CharsetName { get; set; }

    /// <summary>
    /// Gets  the body read stream.
    /// </summary>
    /// <value>The read stream.</value>
    ContentStream ContentReadStream { get; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Gets the body write stream.
    /// </summary>
    /// <returns>The body write stream in the currently specified encoding.</returns>
    Stream GetContentWriteStream();

    /// <summary>
    /// Gets the body write stream.
    /// </summary>
    /// <param name="charsetName">Name of the charset.</param>
    /// <returns>The body write stream in the specified encoding.</returns>
    Stream GetContentWriteStream(string charsetName);

    /// <summary>
    /// Releases the cached read stream, so the next read sees the body as it is now.
    /// </summary>
    void ReleaseContentReadStream();

    #endregion Methods
  }
}
