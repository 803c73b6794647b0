namespace Melmeto.DirectoryServices.UI
{
  /// <summary>
  /// Describes the processing state of an item (<see cref="DynamicListItem"/>) in a control ( <see cref="DynamicListControl"/> or descendants) , ie whether to add it, remove or do nothing.
  /// </summary>
  public enum Sense
  {
  /// <summary>
  /// Add an item to a list
  /// </summary>
  Add, 
  
  /// <summary>
  /// Remove an item 
  /// </summary>
  Remove,

  /// <summary>
  /// Neither add nor remove an item
  /// </summary>
  None
  }

  
}
