using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using Melmeto.Console.Host.Interfaces;

namespace Melmeto.ManagementConsole
{
	/// <summary>
	/// Represents an item in the actions pane that has an icon and description
	/// </summary>
	///
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ActionsPaneExtendedItem : ActionsPaneItem, IUIAction
	{

		#region Constructors

		/// <summary>
		/// Creates a new data action
		/// </summary>
		///
		protected ActionsPaneExtendedItem()
			: this(string.Empty, string.Empty)
		{
		}

		/// <summary>
		/// Creates a new data action with the specified display name and description.
		/// </summary>
		///
		/// <param name="displayName">A string specifying the name of the action.</param>
		/// <param name="description">
		/// A string specifying the description for the action.
		/// </param>
		///
		protected ActionsPaneExtendedItem(string displayName, string description)
			: this(displayName, description, null)
		{
		}

		/// <summary>
		/// Creates a new data action item with the specified display properties.
		/// </summary>
		///
		/// <param name="displayName">A string specifying the name of the action.</param>
		/// <param name="description">
		/// A string specifying the description for the action.
		/// </param>
		/// <param name="icon">An Icon object representing the image for the action.</param>
		///
		protected ActionsPaneExtendedItem(string displayName, string description, Icon icon)
			: this(displayName, description, icon, null)
		{
		}

		/// <summary>
		/// Creates a new action item with the specified display properties and tag.
		/// </summary>
		///
		/// <param name="displayName">A string specifying the name of the action.</param>
		/// <param name="description">
		/// A string specifying the description for the action.
		/// </param>
		/// <param name="icon">An Icon object representing the image for the action.</param>
		/// <param name="tag">An object that contains data about the action item.</param>
		///
		protected ActionsPaneExtendedItem(string displayName, string description, Icon icon, object tag)
		{
			// All shorter overloads end here: the parameterless one gives empty display name and
			// description, and the others leave Icon and Tag null.
			DisplayName = displayName;
			Description = description;
			Icon = icon;
			// Tag is declared on ActionsPaneItem but set here so that every overload chain fills
			// it. Null is accepted for every argument; nothing here checks them.
			Tag = tag;
		}

		#endregion

		#region IUIActionBase Members

		/// <summary>
		/// Gets or sets a string that specifies the name for the action.
		/// </summary>
		///
		public string DisplayName { get; set; }

		/// <summary>
		/// Gets or sets an Icon object that specifies the image for the action.
		/// </summary>
		///
		public Icon Icon { get; set; }

		#endregion

		#region IUIAction Members

		/// <summary>
		/// Gets or sets a description for the action.
		/// </summary>
		///
		public string Description { get; set; }

		#endregion

	}

}
