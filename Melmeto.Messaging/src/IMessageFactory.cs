#region Using Directives

using System.IO;
using System.Text;

#endregion

namespace Melmeto.Messaging
{
  /// <summary>
  /// Creates messages of one mail system.
  /// </summary>
  public interface IMessageFactory
  {
    #region Methods

    IMessage CreateMessage(BodyFormat format);

    IMessage CreateMessage(BodyFormat format, Encoding encoding);

    IMessage CreateMessage(Stream stream);

    #endregion Methods
  }
}
