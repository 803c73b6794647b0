#region Using Directives

using Melmeto.Common;
using Melmeto.Messaging.Resources;

#endregion Using Directives

namespace Melmeto.Messaging
{
  /// <summary>
  /// Messaging resource description attribute.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = false, Inherited = true)]
  internal class MessagingResourceDescriptionAttribute : ResourceDescriptionAttribute
  {
    ///<summary>
    /// Initializes a new instance of the <see cref="Common.ResourceDescriptionAttribute"/> class.
    ///</summary>
    ///<param name="resourceKey">The resource key.</param>
    public MessagingResourceDescriptionAttribute(string resourceKey)
      : base(resourceKey)
    {
    }

    /// <summary>
    /// Gets the resource description.
    /// </summary>
    /// <param name="resourceKey">The resource key.</param>
    /// <returns>Returns the message with the given resource key.</returns>
    protected override string GetResourceDescription(string resourceKey)
    {
      // Lookup uses the class-wide Culture; when it is null the current UI culture applies. A
      // missing key yields null.
      return Strings.ResourceManager.GetString(resourceKey, Strings.Culture);
    }
  }
}
