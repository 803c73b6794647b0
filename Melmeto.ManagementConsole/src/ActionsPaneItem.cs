using System.ComponentModel;

using Melmeto.Console.Host.Interfaces;

namespace Melmeto.ManagementConsole
{
	/// <summary>
	/// Represents an item in the actions pane.
	/// </summary>
	///
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ActionsPaneItem : IUIActionBase
	{

		/// <summary>A counter used to provide actions with a unique ID.</summary>
		private static int s_IDCounter;

		#region Constructors

		/// <summary>
		/// Creates a new ActionBase instance
		/// </summary>
		///
		protected ActionsPaneItem()
		{
			// Give the runtime object a unique ID
			ID = System.Threading.Interlocked.Increment(ref s_IDCounter);
		}

		#endregion

		/// <summary>
		/// Set once per instance from a shared counter, so every item, separators included, gets a
		/// distinct ID; the first is 1. Interlocked keeps IDs distinct when items are created on
		/// several threads.
		/// </summary>
		internal int ID
		{
			get;
			private set;
		}

		#region IUIActionBase Members

		/// <summary>
		/// Gets or sets an object that contains data about the action item.
		/// </summary>
		///
		public object Tag { get; set; }

		#endregion

	}

}
