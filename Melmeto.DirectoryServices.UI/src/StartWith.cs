namespace Melmeto.DirectoryServices.UI
{
  /// <summary>
  /// Enumeration describing the state of the <see cref="DynamicListControl"/> and <see cref="DynamicListView"/> surface, whether to notify a user that no-one or everyone is an option
  /// </summary>
  /// <remarks>
  /// These global states can be used to notify the user as to which items have been selected/deselected explicitly and inform them as to which items will be
  /// selected or unselected implicitly.
  /// 
  /// For a list containing hundreds or thousands or items in a list, where all have been selected it is more effective to inform the user that all are selected collectively 
  /// rather than display all items with a checked state and risk a lengthy process that could otherwise be quantified. This mean that if the user selected the
  /// Start With Noone option, and chose to check 10 items, a message box could be displayed stating data will be returned for 10 items rather than showing all
  /// items unchecked where the number of entire items is unknown.
  /// </remarks>
  public enum StartWith
  {
    /// <summary>
    /// Inform user that no items have been selected
    /// </summary>
    Noone,
    /// <summary>
    /// Inform user that all items have been selected
    /// </summary>
    Everyone
  }


}
