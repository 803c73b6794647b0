#region Using Directives

using Melmeto.Common.Collections;
using System.Collections.Generic;

#endregion Using Directives

namespace Melmeto.Messaging.Tnef
{
  /// <summary>
  /// Represents a list of Tnef properties.
  /// </summary>
  public class TnefPropertyList : BaseCollection<TnefProperty>
  {
    /// <summary>
    /// Gets the Tnef document the properties are contained within.
    /// </summary>
    public TnefDocument TnefDocument { get; private set; }

    /// <summary>
    /// Gets or sets the <see cref="Object"/> with the specified tag.
    /// </summary>
    public object this [ PropertyTag tag ]
    {
      get
      {
        // All properties with the tag are collected, because duplicate tags are allowed.
        List<TnefProperty> properties = new List<TnefProperty>(
          this.FindAll(
          delegate( TnefProperty p ) { return p.Tag.Equals(tag); })
          );
        // One match returns the bare value; several return a List<object>. Callers must check the
        // result type.
        if ( properties.Count == 0 ) return null;
        else if ( properties.Count == 1 ) return ( properties[0] ).Value;
        else
        {
          List<object> values = new List<object>();
          properties.ForEach(
            delegate( TnefProperty p )
            {
              values.Add(p.Value);
            }
            );
          return values;
        }
      }
      set
      {
        // The setter overwrites every duplicate with the same value and adds a new property only
        // when none exists.
        bool set = false;
        foreach ( TnefProperty p in this.FindAll(delegate( TnefProperty candidate ) { return candidate.Tag.Equals(tag); }) )
        {
          p.Value = value;
          set = true;
        }
        if ( !set )
        {
          // A new property goes to the end of the list.
          this.Add(new TnefProperty(tag, value));
        }
      }
    }

    internal TnefPropertyList ( TnefDocument tnefDocument )
    {
      this.TnefDocument = tnefDocument;
    }

    /// <summary>
    /// Creates the specified Tnef document.
    /// </summary>
    /// <param name="tnefDocument">The Tnef document.</param>
    /// <returns>A list of Tnef properties.</returns>
    public static TnefPropertyList Create( TnefDocument tnefDocument )
    {
      return new TnefPropertyList(tnefDocument);
    }

    /// <summary>
    /// Finds the header with the specified tag.
    /// </summary>
    /// <param name="tag">The tag.</param>
    /// <returns>Collection of properties.</returns>
    public IEnumerable<TnefProperty> FindAll ( PropertyTag tag )
    {
      return this.FindAll(
        delegate( TnefProperty p ) { return p.Tag.Equals(tag); }
        );
    }

    /// <summary>
    /// Finds the first header with the specified tag.
    /// </summary>
    /// <param name="tag">The tag.</param>
    /// <returns>A property.</returns>
    public TnefProperty FindFirst ( PropertyTag tag )
    {
      return this.FindFirst(
        delegate( TnefProperty p ) { return p.Tag.Equals(tag); }
        );
    }

    /// <summary>
    /// Removes the specified tag.
    /// </summary>
    /// <param name="tag">The tag.</param>
    public void Remove ( PropertyTag tag )
    {
      // Removes every property with the tag, not only the first.
      this.RemoveAll(
        delegate( TnefProperty p ) { return p.Tag.Equals(tag); }
        );
    }

    /// <summary>
    /// Adds the specified key.
    /// </summary>
    /// <param name="tag">The tag.</param>
    /// <returns>The added property.</returns>
    public TnefProperty Add ( PropertyTag tag )
    {
      // Adds even if the tag already exists, so duplicates can result.
      return this.Add(new TnefProperty(tag, null));
    }
  }
}
