using System;
using System.Windows.Forms;

namespace Melmeto.ManagementConsole
{
	/// <summary>
	/// Represents the description of a <see cref="FormView"/>, it's properties and functionality provided.
	/// </summary>
	///
	public sealed class FormViewDescription : ViewDescription
	{
		#region Public Properties

		/// <summary>
		/// Gets or sets the type of the <see cref="Control"/> to be created.
		/// </summary>
		///
		public Type ControlType
		{
			// Must derive from Control and have a public parameterless constructor;
			// FormView.Control creates one instance.
			get;
			set;
		}

		#endregion

	}
}
