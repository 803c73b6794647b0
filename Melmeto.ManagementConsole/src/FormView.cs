using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Melmeto.ManagementConsole
{

	/// <summary>
	/// Represents a view which provides WindowsForm UI
	/// </summary>
	///
	public class FormView : View
	{

		#region Public Properties

		/// <summary>
		/// Gets the management console root control
		/// </summary>
		///
		public Control Control
		{
			get
			{
				// Built once on first access and then reused. The control type must have a public
				// parameterless constructor, or Activator throws.
				if (m_Control == null)
				{
					FormViewDescription description = ViewDescription as FormViewDescription;
					if (description == null)
					{
						// Also thrown when the description exists but is not a
						// FormViewDescription.
						throw new InvalidOperationException(
							"Current view has no associated valid description instance");
					}

					Type controlType = description.ControlType;
					m_Control = (Control)Activator.CreateInstance(controlType);

					// as a Namespace extension the view is a work area of the console
					// dock the client control to use the whole workareas space
					m_Control.Dock = DockStyle.Fill;
					// Forces the handle to be created now rather than when the control is first
					// shown.
					m_Control.CreateControl();
				}

				return m_Control;
			}
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Instance member to store the constructed custom UI object.
		/// </summary>
		/// 
		Control m_Control;

		#endregion

	}

}
