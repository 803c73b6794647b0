#region Using Directives

using System;
using System.Collections.Generic;
using Melmeto.Common.Collections;

#endregion

namespace Melmeto.Messaging.Mime
{
  /// <summary>
  /// Represents a list of mime headers.
  /// </summary>
  public class HeaderList : BaseCollection<Header>
  {
    /// <summary>
    /// Adds the header with the specified name.
    /// </summary>
    /// <param name="name">The name.</param>
    public Header Add(string name)
    {
      return base.Add(Header.Create(name));
    }

    /// <summary>
    /// Finds the header with the specified name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns>A collection of headers.</returns>
    public IEnumerable<Header> FindAll(string name)
    {
      return base.FindAll(delegate(Header header)
      {
        // Names match case-insensitively and culture-invariantly, so "subject" finds "Subject". A
        // header with a null Name throws.
        return header.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase);
      });
    }

    /// <summary>
    /// Finds the first header with the specified name.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns>A header or null.</returns>
    public Header FindFirst(string name)
    {
      return base.FindFirst(delegate(Header header)
      {
        return header.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase);
      });
    }

    /// <summary>
    /// Finds all.
    /// </summary>
    /// <param name="headerId">The header id.</param>
    /// <returns>Collection of headers</returns>
    public IEnumerable<Header> FindAll(HeaderId headerId)
    {
      // Matches only headers whose HeaderId was set explicitly.
      return base.FindAll(delegate(Header header) { return header.HeaderId == headerId; });
    }
  }
}
