using System;
using System.ComponentModel;

namespace Melmeto.ManagementConsole
{
	/// <summary>
	/// Represents the description of the view, it's properties and functionality provided.
	/// </summary>
	///
	public abstract class ViewDescription
	{
		#region Public Properties

		/// <summary>
		/// Gets or sets the name to be associated with the view.
		/// </summary>
		///
		public string DisplayName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the type of the view to be created.
		/// </summary>
		///
		public Type ViewType
		{
			// Instantiated by SnapInLoader.CreateView through Activator, so it must derive from
			// View and have a public parameterless constructor.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets runtime data associated with the instance.
		/// </summary>
		///
		public object Tag
		{
			get;
			set;
		}

		#endregion

	}
}
