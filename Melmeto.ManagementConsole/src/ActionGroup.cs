using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using Melmeto.Console.Host.Interfaces;

namespace Melmeto.ManagementConsole
{

	/// <summary>
	/// Represents a collection of actions in the actions pane.
	/// </summary>
	///
	public sealed class ActionGroup : ActionsPaneExtendedItem, IUIActionGroup
	{

		#region Fields

		/// <summary>
		/// Created by the constructor that every overload reaches, so Items is never null.
		/// </summary>
		private ActionsPaneItemCollection m_Items;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new ActionGroup instance.
		/// </summary>
		///
		public ActionGroup()
			: this(String.Empty, String.Empty)
		{
		}

		/// <summary>
		/// Creates a new ActionGroup instance.
		/// </summary>
		///
		/// <param name="displayName">Name associated with the group.</param>
		/// <param name="description">Description of the group.</param>
		///
		public ActionGroup(string displayName, string description)
			: this(displayName, description, null)
		{
		}

		/// <summary>
		/// Creates a new ActionGroup instance.
		/// </summary>
		///
		/// <param name="displayName">Name associated with the group.</param>
		/// <param name="description">Description of the group.</param>
		/// <param name="icon">Image associated with the group.</param>
		///
		public ActionGroup(string displayName, string description, Icon icon)
			: this(displayName, description, icon, null)
		{
		}

		/// <summary>
		/// Creates a new ActionGroup instance.
		/// </summary>
		///
		/// <param name="displayName">Name associated with the group.</param>
		/// <param name="description">Description of the group.</param>
		/// <param name="icon">Image associated with the group.</param>
		/// <param name="tag">Tag to be associated with the group.</param>
		///
		public ActionGroup(string displayName, string description, Icon icon, object tag)
			: base(displayName, description, icon, tag)
		{
			m_Items = new ActionsPaneItemCollection();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the collection of actions.
		/// </summary>
		///
		public ActionsPaneItemCollection Items
		{
			get { return m_Items; }
		}

		#endregion

		#region Internal Interface Methods

		/// <summary>
		/// The host gets a snapshot: a new read-only list copied on every read, so later changes to
		/// Items are not reflected and the host cannot add or remove items through it.
		/// </summary>
		IList<IUIAction> IUIActionGroup.Items
		{
			get
			{
				List<IUIAction> items = new List<IUIAction>(Items.Cast<IUIAction>());
				return items.AsReadOnly();
			}
		}

		#endregion

	}

}
