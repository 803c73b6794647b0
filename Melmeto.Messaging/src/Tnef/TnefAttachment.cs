#region Using Directives


#endregion

namespace Melmeto.Messaging.Tnef
{
  /// <summary>
  /// Represents an attachment in a Tnef document.
  /// </summary>
  public partial class TnefAttachment : IAttachment
  {
  }
}
