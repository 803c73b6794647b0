using System;
using System.Collections;

namespace Melmeto.Compression.Zip.Sfx
{
  /// <summary>
  /// This class represents an item in a <see cref="RegistryKeyList"/>. It defines a registry key, its name,
  /// its type and value. The type of the value depends on its .NET Framework type. Only Strings, Integers (Int32)
  /// or byte arrays (byte[]) can be stored in a registry key value and will match the REG_SZ, REG_DWORD and REG_BINARY.
  /// If the Value (or valueData parameter in the constructor) is not one of those types, its ToString method will
  /// be called and the result will be stored in the registry value as a REG_SZ data type.
  /// </summary>
  public class RegistryKey : INotifyChanges
  {
    // ***********************************************************************************************************
    private ChangedEventHandler  ChangedStorage = null;

    #region Constructors

    // ***********************************************************************************************
    /// <summary>
    /// Constructs an instance of the <see cref="RegistryKey"/> class for the specified registry key.
    /// </summary>
    /// <param name="keyName">A <see cref="string"/> that represents the name of the registry key. It must have
    /// a length greater than 0. The name must also begin with HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE.</param>
    /// <param name="valueName">A <see cref="string"/> that represents the name of the value for the specified
    /// key. Pass null for the default value.</param>
    /// <param name="value">An <see cref="object"/> that represents the value the registry value will get when
    /// created. Only Strings, Integers (Int32), or byte arrays (byte[]) will match the registry types (REG_SZ,
    /// REG_DWORD and REG_BINARY). If the value object is not any of those types, the ToString method of the
    /// value object will be called and the result will be stored in the registry (as a REG_SZ type).</param>
    public RegistryKey( string keyName, string valueName, object value )
    {
      // The key name is checked for null before its length, so a null name gets
      // ArgumentNullException rather than a NullReferenceException.
      if ( keyName == null )
        throw new ArgumentNullException( "keyName", "You must provide the name of the registry key to create." );

      if ( keyName.Length == 0 )
        throw new ArgumentException( "You must provide the name of the registry key to create.", "keyName" );

      // A null value is refused because the value's runtime type decides which registry data type
      // is written.
      if ( value == null )
        throw new ArgumentNullException( "value", "You must provide a non-null value, as its type dictates the key type." );
      
      m_keyName = keyName;

      // When valueName is null, the field keeps its empty-string initializer, which stands for the
      // unnamed default value.
      if ( valueName != null )
        m_valueName = valueName;

      // Only string, Int32 and byte[] are kept as they are. Every other type, including Int64 or
      // bool, is stored as its ToString() text. For example, 5L becomes "5" and true becomes
      // "True".
      if ( value is string || value is Int32 || value is byte[] )
      {
        m_value = value;
        // The early return keeps a supported value from being overwritten by its string form
        // below.
        return;
      }
			
      // call the object ToString value and save the result
      m_value = value.ToString();
    }
    #endregion Constructors

    #region Properties

    #region KeyName: string { get; set; }

    /// <summary>
    /// Starts empty, but both the constructor and the setter refuse null or empty names. After
    /// construction, KeyName is therefore never empty.
    /// </summary>
    private string m_keyName = String.Empty;

    // ***********************************************************************************************
    /// <summary>
    /// Gets or sets the name of this registry key.
    /// </summary>
    /// <value>The name of this registry key, such as "HKEY_CURRENT_USER/Software/Melmeto
    /// Compression/ZipMaster".</value>
    public string KeyName
    {
      get
      {
        return m_keyName;
      }
      set
      {
        // These checks repeat the constructor's rules, so a name that could not be passed at
        // construction cannot be assigned later either.
        if ( value == null )
          throw new ArgumentNullException( "KeyName", "You must provide the name of the registry key to create." );

        if ( value.Length == 0 )
          throw new ArgumentException( "You must provide the name of the registry key to create.", "KeyName" );
				
        m_keyName = value;
        // The change is raised only after the new name is stored, so handlers read the updated
        // value.
        OnChanged();
      }
    }

    #endregion KeyName: string { get; set; }

    #region ValueName: string { get; set; }

    private string m_valueName = String.Empty;

    // ***********************************************************************************************
    /// <summary>
    /// Gets or sets the name of the value for this registry key.
    /// </summary>
    /// <value>The name of the value for this registry key, such as "Value". Default is an empty string (unnamed value).</value>
    public string ValueName
    {
      get
      {
        return m_valueName;
      }
      set
      {
        // Unlike KeyName, this setter accepts any value without checking it.
        m_valueName = value;
        OnChanged();
      }
    }

    #endregion ValueName: string { get; set; }

    #region Value: object { get; set; }

    private object m_value = null;

    // ***********************************************************************************************
    /// <summary>
    /// Gets or sets the object to be stored in this registry key value.
    /// </summary>
    /// <value>The object to be stored in this registry key value, such as an Int32, a string or a byte array. 
    /// If the object is not one of those types, its ToString method is called and the result is stored as a
    /// string in the registry.</value>
    public object Value
    {
      get
      {
        return m_value;
      }
      set
      {
        if ( value == null )
          throw new ArgumentNullException( "Value", "You must provide a non-null value, as its type dictates the key type." );

        // These are the same conversion rules as in the constructor. For example, assigning 3.5
        // stores the string "3.5", and Value then returns a string, not a double.
        if ( value is string || value is Int32 || value is byte[] )
          m_value = value;

        else
          m_value = value.ToString();
        
        // The event is raised for every assignment, even when the stored value does not change.
        OnChanged();
      }
    }

    #endregion Value: object { get; set; }

    #endregion Properties

    #region INotifyChanges members

    // ***********************************************************************************************
    event ChangedEventHandler INotifyChanges.Changed
    {
      add
      {
        // The event is implemented explicitly, so subscribers must reach it through the
        // INotifyChanges interface.
        this.ChangedStorage += value;
      }
      remove
      {
        this.ChangedStorage -= value;
      }
    }

    #endregion INotifyChanges members

    #region OnChanged()

    // ***********************************************************************************************
    private void OnChanged()
    {
      // The null check skips the call when there are no subscribers. The event is raised with this
      // object as the sender and empty event arguments.
      if ( this.ChangedStorage != null )
        this.ChangedStorage( this, new EventArgs() );
    }
    #endregion OnChanged()
  }


  #region RegistryKeyList

  /// <summary>
  /// This collection represents a list of registry keys that will be created when the ZIP file self-extractor
  /// is executed. Each item has a key name, an optional value name and a value for both.
  /// </summary>
  public class RegistryKeyList : NotifyListBase
  {
		#region Constructors
		
    // ***********************************************************************************************
    internal RegistryKeyList()
    {
    }

    // ***********************************************************************************************
    internal RegistryKeyList( RegistryKeyList template ): base( template )
    {
    }
		#endregion Constructors
		
    #region Contains ( RegistryKey value )

    // ***********************************************************************************************
    /// <summary>
    /// Determines whether a specified registry key exists in the list.
    /// </summary>
    /// <param name="value">The <see cref="RegistryKey"/> to search in the list.</param>
    /// <returns>This method returns true if the <see cref="RegistryKey"/> is found; otherwise, it returns false.</returns>
    public bool Contains( RegistryKey value )
    {
      return ListContains( value );
    }

    #endregion Contains ( RegistryKey value )

    #region IndexOf ( RegistryKey value )

    // ***********************************************************************************************
    /// <summary>
    /// Returns the index of a specified <see cref="RegistryKey"/>.
    /// </summary>
    /// <param name="value">The <see cref="RegistryKey"/> to search in the list.</param>
    /// <returns>This method returns the index if the <see cref="RegistryKey"/> was found in the list; otherwise,
    /// it returns -1.</returns>
    public int IndexOf( RegistryKey value )
    {
      return ListIndexOf( value );
    }

		#endregion IndexOf ( RegistryKey value )

    #region this[ int index ] { get; }
    // ***********************************************************************************************
    /// <summary>
    /// Returns the <see cref="RegistryKey"/> at the indexed location in the entry list.
    /// </summary>
    public RegistryKey this[ int index ]
    {
      get
      {
        return ( RegistryKey )ListGetItem( index );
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

    #region IList methods

    // ***********************************************************************************************
    /// <summary>
    /// Removes the <see cref="RegistryKey"/> at the specified index from the list.
    /// </summary>
    /// <param name="index">The zero-based index of the <see cref="RegistryKey"/> to remove.</param>
    public void RemoveAt( int index )
    {
      ListRemoveAt( index );
    }

    // ***********************************************************************************************
    /// <summary>
    /// Inserts a registry key into the list at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index where registry key should be inserted.</param>
    /// <param name="value">The <see cref="RegistryKey"/> to insert.</param>
    public void Insert( int index, RegistryKey value )
    {
      ListInsert( index, value );
    }

    // ***********************************************************************************************
		/// <summary>
		/// Removes the first occurrence of a specific registry key value from the list.
		/// </summary>
		/// <param name="value">The <see cref="RegistryKey"/> to remove.</param>
    public void Remove( RegistryKey value )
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
    /// Adds a <see cref="RegistryKey"/> to the end of the list.
    /// </summary>
    /// <param name="value">The <see cref="RegistryKey"/> to be added to the end of the list.</param>
    /// <returns>This method returns the position in the list where the registry key was added.</returns>
    public int Add(RegistryKey value)
    {
      return ListAdd( value );
    }
    
    #endregion IList methods

    #region Add ( string keyName, string valueName, object value )
    // ***********************************************************************************************
    /// <summary>
    ///	Adds a registry key to the end of the list. If a <see cref="RegistryKey"/> with the same parameters is
    /// already in the list, a new one will be added anyway.
    /// </summary>
    /// <param name="keyName">A string representing the name of the registry key. It must have a length greater
    /// than 0. The name must also begin with "HKEY_CURRENT_USER" or "HKEY_LOCAL_MACHINE".</param>
    /// <param name="valueName">A string representing the name of the registry value for that registry key name.
    /// Use an empty string for the default registry value.</param>
    /// <param name="value">An object representing the value the registry value will get.
    /// Only Strings, Integers (Int32 structure) or byte arrays (byte[]) will match the registry types (REG_SZ,
    /// REG_DWORD and REG_BINARY). If the value object is not any of those types, the ToString method of the
    /// value object will be called and the result will be stored in the registry (as a REG_SZ type).</param>
    /// <returns>This method returns the position in the list where the registry key was added.</returns>
    public int Add( string keyName, string valueName, object value )
    {
      // The key is built before it is added, so invalid arguments throw from the RegistryKey
      // constructor and the list is left unchanged.
      return ListAdd( new RegistryKey( keyName, valueName, value ) );
    }

    #endregion Add ( string keyName, string valueName, object value )

		#region AddRange( RegistryKey[] values )
    // ***********************************************************************************************
		/// <summary>
		/// Adds the elements of a <see cref="RegistryKey"/> array to the end of the list.
		/// </summary>
		/// <param name="values">An array of <see cref="RegistryKey"/> objects to add to the list.</param>
    public void AddRange(RegistryKey[] values)
    {
      // A null array throws. Items added before a failing item remain in the list.
      foreach ( RegistryKey item in values )
        Add( item );
    }
    #endregion AddRange( RegistryKey[] values )

		#region Protected methods
    // ***********************************************************************************************
    protected override void OnValidate( object value )
    {
      base.OnValidate( value );

      // Only RegistryKey instances are admitted, which is what makes the cast in the indexer
      // valid.
      if ( ! ( value is RegistryKey ) )
        throw new ArgumentException( "Only RegistryKey types can be added to a RegistryKeyList.", "value" );
    }
		#endregion Protected methods
		
  }

	#endregion RegistryKeyList
}
