using System;
using System.Collections;
using System.IO;

namespace Melmeto.Compression.Zip.Sfx
{
  /// <summary>
  /// This collection represents a list of strings.
  /// </summary>
  public class StringList : NotifyListBase
  {
    #region Variables
    /// <summary>
    /// This is set only by the content constructors. While it is true, Clear blanks the entries
    /// instead of removing them.
    /// </summary>
    private bool m_fixedSize;
    #endregion Variables

		#region Constructors

    // ***********************************************************************************************
    internal StringList()
    {
    }

    // ***********************************************************************************************
    internal StringList( string value )
    {
      Add( value );
      // The flag is set after Add, so building the initial contents is not limited by the fixed
      // size. A value containing line breaks becomes several fixed entries.
      m_fixedSize = true;
    }

    // ***********************************************************************************************
    internal StringList( string[] fixedContents )
    {
      AddRange( fixedContents );
      // As with the single-value constructor, the contents are added before the list becomes
      // fixed-size.
      m_fixedSize = true;
    }

    // ***********************************************************************************************
    internal StringList( StringList template ) : base( template )
    {
    }

		#endregion Constructors

		#region Public methods

    #region Contains ( string value )

    // ***********************************************************************************************
    /// <summary>
    /// Determines whether a specified string value exists in the list. The string cannot contain a new
    /// line character ('\n') or a carriage return character ('\r').
    /// </summary>
    /// <param name="value">The string value to search in the list</param>
    /// <returns>This method returns true if the string value is found; otherwise, it returns false.</returns>
    public bool Contains( string value )
    {
			if ( value != null )
			{
        // Entries are stored one line each, so a value containing CR or LF could never match an
        // entry. Such values are refused rather than searched for.
        if ( value.IndexOfAny( new char[] {'\r', '\n'} ) != -1 )
          throw new ArgumentException( "The value cannot contain a line feed or carriage return.");
			}

      return ListContains(value);
    }

    #endregion Contains ( string value )

    #region IndexOf ( string value )

    // ***********************************************************************************************
    /// <summary>
    /// Returns the index of a specified string.
    /// </summary>
    /// <param name="value">The string value to search in the list.</param>
    /// <returns>This method returns the index if the string value was found in the list; otherwise, it
    /// returns -1.</returns>
    public int IndexOf( string value )
    {
			if ( value != null )
			{
        if ( value.IndexOfAny( new char[] {'\r', '\n'} ) != -1 )
          throw new ArgumentException( "The value cannot contain a line feed or carriage return.");
			}

      return ListIndexOf(value);
    }

		#endregion IndexOf ( string value )

		#region this[ int index ] { get; set; }

    // ***********************************************************************************************
    /// <summary>
    /// Returns the string value at the indexed location in the entry list. The string cannot contain a
    /// new line character ('\n') or a carriage return character ('\r').
    /// </summary>
    public string this[ int index ]
    {
      get
      {
        return ( string )ListGetItem( index );
      }
      set
      {
			  if ( value != null )
			  {
          // Each slot holds exactly one line. Unlike Add, the setter does not split multi-line
          // text; it throws instead.
          if ( value.IndexOfAny( new char[] {'\r', '\n'} ) != -1 )
            throw new ArgumentException( "The value cannot contain a line feed or carriage return.");
			  }

        ListSetItem( index, value );
      }
    }

		#endregion this[ int index ] { get; set; }
    
    #region IsFixedSize { get; }

    // ***********************************************************************************************
    /// <summary>
    /// Determines whether the list has a fixed size.
    /// </summary>
    /// <returns>This property returns true if the list is of a fixed size; otherwise, it returns false.</returns>
    public override bool IsFixedSize
    {
      get
      {
        return m_fixedSize;
      }
    }

    #endregion IsFixedSize { get; }

    #region IsReadOnly { get; }

    // ***********************************************************************************************
    /// <summary>
    /// Determines whether the list is read-only.
    /// </summary>
    /// <returns>This property returns true if the list is read-only; otherwise, it returns false.</returns>
    public override bool IsReadOnly
    {
      get
      {
        return false;
      }
    }

    #endregion IsReadOnly { get; }

    #region IList methods

    // ***********************************************************************************************
    /// <summary>
    /// Removes the string at the specified index from the list.
    /// </summary>
    /// <param name="index">The zero-based index of the string value to remove.</param>
    public void RemoveAt(int index)
    {
      ListRemoveAt(index);
    }

    // ***********************************************************************************************
    /// <summary>
    /// Inserts a string value into the list at the specified index. The string cannot contain a
    /// new line character ('\n') or a carriage return character ('\r').
    /// </summary>
    /// <param name="index">The zero-based index where string value should be inserted.</param>
    /// <param name="value">The string value to insert.</param>
    public void Insert(int index, string value)
    {
			if ( value != null )
			{
        // Insert places one entry at one index, so multi-line text is refused instead of being
        // split the way Add splits it.
        if ( value.IndexOfAny( new char[] {'\r', '\n'} ) != -1 )
          throw new ArgumentException( "The value cannot contain a line feed or carriage return.");
			}

      ListInsert(index, value);
    }

    // ***********************************************************************************************
    /// <summary>
    /// Removes the first occurrence of a specific string value from the list. The string cannot contain a
    /// new line character ('\n') or a carriage return character ('\r').
    /// </summary>
    /// <param name="value">The string value to remove.</param>
    public void Remove(string value)
    {
			if ( value != null )
			{
        if ( value.IndexOfAny( new char[] {'\r', '\n'} ) != -1 )
          throw new ArgumentException( "The value cannot contain a line feed or carriage return.");
			}

      ListRemove( value );
    }

    // ***********************************************************************************************
    /// <summary>
    /// Removes all items from the list.
    /// </summary>
    public void Clear()
    {
      // A fixed-size list keeps its number of entries. For example, a list of 3 lines becomes 3
      // empty strings instead of 0 entries.
      if ( IsFixedSize )
      {
        for ( int i = 0; i < Count; i++ )
          this[ i ] = String.Empty;
        return;
      }

      ListClear();
    }

    #region Add ( string value )
    // ***********************************************************************************************
    /// <summary>
    /// Adds a string to the end of the list. If a string with the same value is
    /// already in the list, the new string will be added after it. If the string contains new line
    /// characters, they will be converted to multiple strings before being added to the list.
    /// </summary>
    /// <param name="value">The string to be added to the end of the list.</param>
    /// <returns>This method returns the position in the list where the value was added.</returns>
    public int Add(string value)
    {
      int result = -1;
      // Splitting is done by StringReader.ReadLine, which accepts "\r\n", "\n" and "\r". For
      // example, "a\r\nb" adds the two entries "a" and "b". An empty string yields no lines, so
      // nothing is added and -1 is returned.
      using ( StringReader reader = new StringReader( value ) )
      {
        string line = null;
        while ( ( line = reader.ReadLine() ) != null )
        {
          int i = ListAdd( line );
          // The index of the first line added is the one returned, to match what IList.Add
          // reports.
          if ( result == -1 )
            result = i;
        }
      }

      return result;
    }
    #endregion Add ( string value )

		#region AddRange( string[] values )
    // ***********************************************************************************************
		/// <summary>
		/// Adds the elements of a <see cref="string"/> array to the end of the list.
		/// </summary>
		/// <param name="values">An array of <see cref="string"/> values to add to the list.</param>
    public void AddRange(string[] values)
    {
      // Each element goes through Add, so multi-line elements expand into several entries. A null
      // array throws.
      foreach ( string item in values ) 
        Add( item );
    }
    #endregion AddRange( string[] values )

    #endregion IList methods

		#endregion Public methods

		#region Protected methods

    #region OnValidate ( object value )
    // ***********************************************************************************************
    protected override void OnValidate( object value )
    {
      base.OnValidate( value );

      // Only strings are admitted, which is what keeps the (string) cast in the indexer valid.
      if ( ! ( value is String ) )
        throw new ArgumentException( "Only string types can be added to a StringList.", "value" );
    }

    #endregion OnValidate ( object value )
		
		#endregion Protected methods
		
  }
}
