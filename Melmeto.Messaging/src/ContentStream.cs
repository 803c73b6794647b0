#region Using Directives

using System;
using Melmeto.Common.Extensions;
using Melmeto.IO;
using System.IO;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Represents the content of a mime part or message.
  /// </summary>
  [Serializable]
  public class ContentStream
  {
    #region Properties

    /// <summary>
    /// Gets or sets the stream.
    /// </summary>
    /// <value>The stream.</value>
    private NonClosingStreamWrapper internalStream;

    /// <summary>
    /// Gets or sets the stream.
    /// </summary>
    /// <value>The stream.</value>
    private NonClosingStreamWrapper Stream
    {
      get
      {
        return this.internalStream;
      }
      set
      {
        this.internalStream = value;
        // Every replacement of the content, including the first in the constructor, raises
        // ContentChanged. Handlers attached later never see the initial set.
        this.OnContentChanged(EventArgs.Empty);
      }
    }

    #endregion Properties

    #region Events

    /// <summary>
    /// Occurs when [content changed].
    /// </summary>
    public event EventHandler ContentChanged;

    /// <summary>
    /// Raises the <see cref="E:ContentChanged" /> event.
    /// </summary>
    /// <param name="args">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    protected virtual void OnContentChanged(EventArgs args)
    {
      if (this.ContentChanged != null)
      {
        this.ContentChanged(this, args);
      }
    }

    #endregion Events

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ContentStream" /> class.
    /// </summary>
    public ContentStream()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ContentStream" /> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public ContentStream(Stream stream)
    {
      this.SetContent(stream);
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Copies the content of this stream to another stream.
    /// </summary>
    /// <param name="writeToStream">The write to stream.</param>
    public void WriteTo(Stream writeToStream)
    {
      // Copies from the wrapper's current position, so call GetReadOnly first if the whole content
      // is needed.
      this.Stream.CopyTo(writeToStream);
    }

    /// <summary>
    /// Gets a read only stream.
    /// </summary>
    /// <returns>A read-only stream.</returns>
    public Stream GetReadOnly()
    {
      // Rewinds only seekable streams. A non-seekable stream is returned as it is, from wherever
      // earlier reads left it.
      if (this.Stream.CanSeek == true)
      {
        this.Stream.Position = 0;
      }

      // The same wrapper instance is returned on every call, so readers share one position.
      return this.Stream;
    }

    /// <summary>
    /// Sets the content of the this stream.
    /// </summary>
    /// <param name="sourceStream">The source stream.</param>
    public void SetContent(Stream sourceStream)
    {
      // Content is copied into a private buffer so later changes to the caller's stream do not
      // affect this content. A seekable source is copied from its start.
      FileBackedMemoryStream memoryStream = new FileBackedMemoryStream();
      StreamExtensions.CopyTo(sourceStream, memoryStream);
      // The non-closing wrapper lets callers dispose the returned stream without closing the
      // underlying buffer.
      this.Stream = new NonClosingStreamWrapper(memoryStream);
    }

    #endregion Methods
  }
}
