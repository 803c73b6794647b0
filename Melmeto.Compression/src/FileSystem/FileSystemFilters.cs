using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.FileSystem
{
  /// <summary>
  /// A filter is an element of a collection of FileSystemItem used to select some of them
  /// in the collection.
  /// </summary>
  public abstract class Filter
  {
    #region Public static methods

    /// <summary>
    /// This methods transforms an array of objects into an array of filters.
    /// </summary>
    /// <param name="filters">
    /// A (possibly empty) array of Filters. In addition to elements of type Filter, 
    ///  this method also accepts two other types of object AND also arrays:
    ///
    ///  a) A string. This string is converted into a simple NameFilter on the name field.
    ///  b) A FileAttributes value. Will be converted into an AttributeFilter.
    ///  c) Another type of System.Array. If the array is an array of Filters, 
    ///      its filters are added as they are, otherwise, these rules apply again to all the
    ///      elements recursively.
    /// </param>
    public static Filter[] GetFiltersFromParams( params object[] filters )
    {
      if( filters == null || filters.Length == 0 )
        return new Filter[0];
      
      #region Fast path
      // An exact Filter[] is returned as is, without a copy, so the caller's array and the result
      // are the same object.
      if( filters.GetType() == typeof( Filter[] ) )
      {
        return (Filter[])filters;
      }
      #endregion

      List<Filter> list = new List<Filter>();

      foreach( object o in filters )
      {
        Array inputArray = o as Array;

        if( inputArray != null )
        {
          Filter[] outputArray = inputArray as Filter[];
          if( outputArray != null )
          {
            list.AddRange( outputArray );
          }
          else
          {
            // Nested arrays are flattened recursively. A null element reaches the recursive call
            // as a null array and yields nothing.
            foreach( object item in inputArray )
            {
              list.AddRange( GetFiltersFromParams( item ) );
            }
          }
        }
        else if( o is string )
        {
          // An empty character array trims trailing white space, so a blank string adds no filter.
          // Example: "*.txt  " becomes NameFilter("*.txt").
          string name = ((string)o).TrimEnd(new char[0]);
          if( name.Length != 0 )
            list.Add( new NameFilter(name) );
        }
        else if( o is FileAttributes )
        {
          list.Add( new AttributeFilter((FileAttributes)o) );
        }
        else if( o is Filter )
        {
          list.Add( (Filter) o );
        }
        else
        {
          throw new ArgumentException(
            "The filter parameter array contains an unrecognized type.",
            "filters" );
        }
      }

      return list.ToArray();
    }

    /// <summary>
    /// Returns a true boolean value if the item matches at least one element of the array or
    /// if there is no element corresponding to the scope of the item.
    /// </summary>
    public static bool IsItemMatchingOne( FileSystemItem item, Filter[] filters )
    {
      if( item == null )
        throw new ArgumentNullException( "item" );

      if( filters == null )
        throw new ArgumentNullException( "filters" );

      bool bFoundMatchableFilter = false;

      foreach( Filter filter in filters )
      {
        if( filter.IsItemInScope( item ) )
        {
          bFoundMatchableFilter = true;

          if( filter.IsItemMatching( item ) )
            return true;
        }
      }
      
      // When no filter applies to the item's kind (file or folder), the item is accepted instead
      // of rejected.
      return !bFoundMatchableFilter;
    }

    /// <summary>
    /// Returns a FilterResult value if the item matches at least one element of the array of match
    /// one element with its scope. Returns NotApplicable if none of the elements of the array could be
    /// matched.
    /// </summary>
    public static FilterResult IsItemMatchingOne( 
      FileSystemItem item, FilterScope applicableScope, Filter[] filters )
    {
      if( item == null )
        throw new ArgumentNullException( "item" );

      if( filters == null )
        throw new ArgumentNullException( "filters" );

      FilterResult eResult = FilterResult.NotApplicable;

      foreach( Filter filter in filters )
      {
        FilterResult filterOutcome = filter.IsItemMatching( item, applicableScope );

        // First Accept wins. Reject is returned only if some filter applied and none accepted;
        // otherwise the result is NotApplicable.
        if( filterOutcome == FilterResult.Accept )
          return filterOutcome;

        if( filterOutcome == FilterResult.Reject )
          eResult = FilterResult.Reject;
      }

      return eResult;
    }

    /// <summary>
    /// Returns a true boolean value if the item matches all elements of the array or
    /// if there is no element corresponding to the scope of the item.
    /// </summary>
    public static bool IsItemMatchingAll( FileSystemItem item, Filter[] filters )
    {
      if( item == null )
        throw new ArgumentNullException( "item" );

      if( filters == null )
        throw new ArgumentNullException( "filters" );

      foreach( Filter filter in filters )
      {
        if( filter.IsItemInScope( item ) && ! filter.IsItemMatching( item ) )
          return false;
      }

      return true;
    }

    /// <summary>
    /// This method runs the Filter's method corresponding to the applicableScope parameter 
    /// or return NotApplicable if all filters are out of scope.
    /// </summary>
    public static FilterResult IsItemMatchingAll( 
      FileSystemItem item, FilterScope applicableScope, Filter[] filters )
    {
      if( item == null )
        throw new ArgumentNullException( "item" );

      if( filters == null )
        throw new ArgumentNullException( "filters" );

      FilterResult eResult = FilterResult.NotApplicable;

      foreach( Filter filter in filters )
      {
        FilterResult filterOutcome = filter.IsItemMatching( item, applicableScope );

        // First Reject wins. Accept requires at least one applicable filter, and all-out-of-scope
        // gives NotApplicable.
        if( filterOutcome == FilterResult.Reject )
          return filterOutcome;

        if( filterOutcome == FilterResult.Accept )
          eResult = FilterResult.Accept;
      }

      return eResult;
    }
    #endregion public methods

    private FilterScope m_scope = FilterScope.File;

    protected Filter()
    {
    }

    protected Filter( FilterScope scope )
    {
      m_scope = scope;
    }

    #region Public virtual methods

    public virtual FilterScope Scope
    {
      get{ return m_scope; }
      set{ m_scope = value; }
    }

    public abstract bool IsItemMatching( FileSystemItem item );

    public virtual FilterResult IsItemMatching( FileSystemItem item, FilterScope applicableScope )
    {
      // Scope is a flag set; a filter applies if any requested flag is in it. IsItemInScope
      // instead requires the exact File or Folder bit for the item's type.
      if( 0 == ( Scope & applicableScope ) )
        return FilterResult.NotApplicable;

      return IsItemMatching( item ) ? FilterResult.Accept : FilterResult.Reject;
    }

    #endregion

    #region Protected methods

    protected bool IsItemInScope( FileSystemItem item )
    {
      if( item == null )
        throw new ArgumentNullException( "item" );

      if( item is AbstractFile )
      {
        return ( Scope & FilterScope.File ) == FilterScope.File;
      }

      if( item is AbstractFolder )
      {
        return ( Scope & FilterScope.Folder ) == FilterScope.Folder;
      }

      // Items that are neither files nor folders are never in scope, so the bool overloads accept
      // them by default.
      return false;
    }

    #endregion
  }

  /// <summary>
  /// A filter that combines several other filters with a Boolean 'and' operation. The scope of
  /// the combined filter is automatically computed.
  /// </summary>
  public class AndFilter : Filter
  {
    private Filter[] m_filters;

    /// <summary>
    /// The combined scope is the union of the child scopes. Setting it overwrites every child's
    /// scope and cannot be undone.
    /// </summary>
    public override FilterScope Scope
    {
      get
      {
        FilterScope scope = 0;
        foreach( Filter filter in m_filters )
        {
          scope |= filter.Scope;
        }
        return scope;
      }
      set
      {
        foreach( Filter filter in m_filters )
        {
          filter.Scope = value;
        }
      }
    }

    public IEnumerable Filters { get { return m_filters; } }

    public AndFilter( params object[] filters ) : base( FilterScope.All )
    {
      m_filters = GetFiltersFromParams(filters);

      // With fewer than two filters an AND combination is rejected.
      if( m_filters.Length < 2 )
        ThrowException.ThrowArgumentOutOfRangeException( 
          "filters", m_filters.Length, "An AndFilter requires at least two filters." );
    }
    
    public override bool IsItemMatching( FileSystemItem item )
    {
      // Children outside the scope give NotApplicable, which counts as a match here; only an
      // explicit Reject fails the item.
      return ! ( FilterResult.Reject == IsItemMatchingAll(item, Scope, m_filters) );
    }
  }

  /// <summary>
  /// A filter to select items from a collection based on their FileAttributes.
  /// </summary>
  public class AttributeFilter : Filter
  {
    private FileAttributes m_attributes;
    
    public FileAttributes Attributes { get{ return m_attributes; } }

    public AttributeFilter( FileAttributes attributes ) : this( attributes, FilterScope.File )
    {
    }

    public AttributeFilter( FileAttributes attributes, FilterScope scope ) : base( scope )
    {
      m_attributes = attributes;
    }

    public override bool IsItemMatching( FileSystemItem item )
    {
      if( item == null )
        throw new ArgumentNullException( "item" );

      // Matches when the item has any of the given attributes, not all of them. An empty attribute
      // set never matches.
      return 0 != ( item.Attributes & Attributes );
    }
  }

  /// <summary>
  /// A filter to select items base on a DateTime interval.
  /// </summary>
  public class DateTimeFilter : Filter
  {
    private DateTime m_minValue;
    private DateTime m_maxValue;
    private ApplicableDateTime m_applicableDateTimes;

    public DateTime MinDateTime { get{ return m_minValue; } }
    public DateTime MaxDateTime { get{ return m_maxValue; } }

    public ApplicableDateTime ApplicableDateTimes { get{ return m_applicableDateTimes; } }

    public DateTimeFilter( DateTime minValue, DateTime maxValue )
      : this( minValue, maxValue, ApplicableDateTime.LastWrite, FilterScope.File )
    {
    }

    public DateTimeFilter( DateTime minValue, DateTime maxValue, ApplicableDateTime applicableDateTimes )
      : this( minValue, maxValue, applicableDateTimes, FilterScope.File )
    {
    }

    public DateTimeFilter( DateTime minValue, DateTime maxValue, FilterScope scope )
      : this( minValue, maxValue, ApplicableDateTime.LastWrite, scope )
    {
    }

    public DateTimeFilter( 
      DateTime minValue, DateTime maxValue, ApplicableDateTime applicableDateTimes, FilterScope scope ) 
      : base( scope )
    {
      m_minValue = minValue;
      m_maxValue = maxValue;
      m_applicableDateTimes = applicableDateTimes;
    }

    public override bool IsItemMatching( FileSystemItem item )
    {
      if( item == null )
        throw new ArgumentNullException( "item" );

      // Both bounds are inclusive, and every selected date must fall inside the interval for the
      // item to match.
      if( 0 != ( ApplicableDateTimes & ApplicableDateTime.Creation ) )
      {
        if( DateTime.Compare( item.CreationDateTime, m_minValue ) < 0
          || DateTime.Compare( item.CreationDateTime, m_maxValue ) > 0 )
          return false;
      }

      if( 0 != ( ApplicableDateTimes & ApplicableDateTime.LastAccess ) )
      {
        if( DateTime.Compare( item.LastAccessDateTime, m_minValue ) < 0
          || DateTime.Compare( item.LastAccessDateTime, m_maxValue ) > 0 )
          return false;
      }

      if( 0 != ( ApplicableDateTimes & ApplicableDateTime.LastWrite ) )
      {
        if( DateTime.Compare( item.LastWriteDateTime, m_minValue ) < 0
          || DateTime.Compare( item.LastWriteDateTime, m_maxValue ) > 0 )
          return false;
      }

      return true;
    }

    [FlagsAttribute]
    public enum ApplicableDateTime
    {
      Creation        = 1,
      LastWrite       = 2,
      LastAccess      = 4,
      
      All = Creation | LastWrite | LastAccess
    }
  }
}
