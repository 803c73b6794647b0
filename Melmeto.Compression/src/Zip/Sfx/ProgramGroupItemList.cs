using System;
using System.Collections;

namespace Melmeto.Compression.Zip.Sfx
{
  /// <summary>
  /// This collection represents a list of program group items to be created when a ZIP file self-extractor is
  /// extracted. Program group items define the application to be executed or the file to be opened, and
  /// its description.
  /// </summary>
  public class ProgramGroupItemList : NotifyListBase
  {
		#region Constructors

    // ***********************************************************************************************
    internal ProgramGroupItemList( )
    {
    }

    // ***********************************************************************************************
    internal ProgramGroupItemList( ProgramGroupItemList template ) : base( template )
    {
    }

		#endregion Constructors

		#region Public methods

    #region Contains ( ProgramGroupItem value )

    // ***********************************************************************************************
    /// <summary>
    /// Determines whether a specified program group item exists in the list.
    /// </summary>
    /// <param name="value">The <see cref="ProgramGroupItem"/> to search in the list.</param>
    /// <returns>This method returns true if the program group item is found; otherwise, it returns false.</returns>
    public bool Contains( ProgramGroupItem value )
    {
      // Passing null is not checked here; the result depends on ListContains.
      return ListContains( value );
    }

    #endregion Contains ( ProgramGroupItem value )

    #region IndexOf ( ProgramGroupItem value )

    // ***********************************************************************************************
    /// <summary>
    /// Returns the index of a specified program group item.
    /// </summary>
    /// <param name="value">The <see cref="ProgramGroupItem"/> to search in the list.</param>
    /// <returns>This method returns the index if the program group item was found in the list;
    /// otherwise, it returns -1.</returns>
    public int IndexOf( ProgramGroupItem value )
    {
      return ListIndexOf( value );
    }

		#endregion IndexOf ( ProgramGroupItem value )
		
		#endregion Public methods

		#region Public properties

    #region this[ int index ] { get; }

    // ***********************************************************************************************
    /// <summary>
    /// Returns the <see cref="ProgramGroupItem"/> at the indexed location in the entry list.
    /// </summary>
    public ProgramGroupItem this[ int index ]
    {
      get
      {
        // This cast relies on OnValidate having admitted only ProgramGroupItem objects into the
        // list.
        return ( ProgramGroupItem )ListGetItem( index );
      }
    }

		#endregion this[ int index ] { get; }
		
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
        return false;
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
		
		#endregion Public properties

		#region IList methods

    // ***********************************************************************************************
    /// <summary>
    /// Removes the <see cref="ProgramGroupItem"/> at the specified index from the list.
    /// </summary>
    /// <param name="index">The zero-based index of the program group item to remove.</param>
    public void RemoveAt( int index )
    {
      ListRemoveAt( index );
    }

    // ***********************************************************************************************
    /// <summary>
    /// Inserts a program group item into the list at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index where program group item should be inserted.</param>
    /// <param name="value">The <see cref="ProgramGroupItem"/> to insert.</param>
    public void Insert( int index, ProgramGroupItem value )
    {
      ListInsert( index, value );
    }

    // ***********************************************************************************************
		/// <summary>
		/// Removes the first occurrence of a specific program group value from the list.
		/// </summary>
		/// <param name="value">The <see cref="ProgramGroupItem"/> to remove.</param>
    public void Remove( ProgramGroupItem value )
    {
      ListRemove( value );
    }

    // ***********************************************************************************************
    /// <summary>
    /// Removes all items from the list.
    /// </summary>
    public void Clear()
    {
      ListClear();
    }

    // ***********************************************************************************************
    /// <summary>
    /// Adds a program group item to the end of the list.
    /// </summary>
    /// <param name="value">The <see cref="ProgramGroupItem"/> to be added to the end of the list.</param>
    /// <returns>This method returns the position in the list where the program group item was added.</returns>
    public int Add(ProgramGroupItem value)
    {
      return ListAdd( value );
    }
    
    #endregion IList methods

    #region Add ( string description, string fileToOpen )

    // ***********************************************************************************************
    /// <summary>
    /// Adds a program group item to the end of the list. If a <see cref="ProgramGroupItem"/> with the same
    /// parameters is already in the list, the new one will be added after it.
    /// </summary>
    /// <param name="description">A <see cref="string"/> that represents a label for this group item.</param>
    /// <param name="fileToOpen">A <see cref="string"/> that represents the path and/or file name of the
    /// application or document to start when executing this program group item. The string may contain
    /// environment variables and you may also use Melmeto Compression's internal variable (such as
    /// TempFolder, ProgramFilesFolder, ErrorNumber, etc.) enclosed in angle brackets '&lt;' and
    /// '>'. See the <see cref="Variables"/> class for a complete list of internal variables you may use.
    /// </param>
    /// <returns>This method returns the position in the list where the program group item was added.</returns>
    public int Add( string description, string fileToOpen )
    {
      // A new item is built for each call and never compared with existing items, so equal
      // descriptions and paths simply produce two entries.
      return ListAdd( new ProgramGroupItem( description, fileToOpen ) );
    }

    #endregion Add ( string description, string fileToOpen )

		#region AddRange( ProgramGroupItem[] values )

    // ***********************************************************************************************
		/// <summary>
		/// Adds the elements of a <see cref="ProgramGroupItem"/> array to the end of the list.
		/// </summary>
		/// <param name="values">An array of <see cref="ProgramGroupItem"/> objects to add to the list.</param>
    public void AddRange(ProgramGroupItem[] values)
    {
      // A null array throws when enumerated. The items are added one at a time, so if one is
      // rejected partway through, the earlier items stay in the list.
      foreach ( ProgramGroupItem item in values )
        Add( item );
    }
    #endregion AddRange( ProgramGroupItem[] values )

		#region Protected methods

    #region OnValidate ( object value )

    // ***********************************************************************************************
    protected override void OnValidate( object value )
    {
      base.OnValidate( value );

      // Any object that is not a ProgramGroupItem is rejected with an ArgumentException, after the
      // base checks have run. This type check is what lets the indexer cast its items without a
      // further test.
      if ( ! ( value is ProgramGroupItem ) )
        throw new ArgumentException( "Only ProgramGroupItem types can be added to a ProgramGroupItemList.", "value" );
    }

    #endregion OnValidate ( object value )
		
		#endregion Protected methods
		
  }
}
