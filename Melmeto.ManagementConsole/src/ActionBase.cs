using System;
using System.ComponentModel;
using System.Drawing;

using Melmeto.Common;

namespace Melmeto.ManagementConsole
{

	/// <summary>
	/// Represents an action that a user can select from the action pane.
	/// </summary>
	///
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ActionBase : ActionsPaneExtendedItem
	{

		#region Fields

		/// <summary>
		/// Both backing fields start false. The constructor then sets Enabled to true through the
		/// property, so EnabledChanged fires once during construction, before any outside handler
		/// can be attached.
		/// </summary>
		private bool m_Enabled;

		private bool m_Checked;

		/// <summary>
		/// Handlers live in an EventRaiser rather than a delegate field, and add and remove only
		/// forward to it.
		/// </summary>
		private EventRaiser<EventArgs> m_EnabledChanged = EventRaiser<EventArgs>.Create();

		private EventRaiser<EventArgs> m_CheckedChanged = EventRaiser<EventArgs>.Create();

		#endregion

		#region EnabledChanged

		/// <summary>
		/// Occurs when the value of the Enabled property changes.
		/// </summary>
		///
		public event EventHandler<EventArgs> EnabledChanged
		{
			add
			{
				m_EnabledChanged.AddHandler(value);
			}

			remove
			{
				m_EnabledChanged.RemoveHandler(value);
			}
		}

		/// <summary>
		/// Raises the <see cref="EnabledChanged"/> event.
		/// </summary>
		///
		/// <param name="e">An <see cref="EventArgs"/> instance containing the event data.</param>
		///
		protected virtual void OnEnabledChanged(EventArgs e)
		{
			// Overrides should call this base method, or listeners attached through EnabledChanged
			// are never notified.
			m_EnabledChanged.Raise(this, e);
		}

		#endregion

		#region CheckedChanged

		/// <summary>
		/// Occurs when the value of the Checked property changes.
		/// </summary>
		///
		public event EventHandler<EventArgs> CheckedChanged
		{
			add
			{
				m_CheckedChanged.AddHandler(value);
			}

			remove
			{
				m_CheckedChanged.RemoveHandler(value);
			}
		}

		/// <summary>
		/// Raises the <see cref="CheckedChanged"/> event.
		/// </summary>
		///
		/// <param name="e">An <see cref="EventArgs"/> instance containing the event data.</param>
		///
		protected virtual void OnCheckedChanged(EventArgs e)
		{
			m_CheckedChanged.Raise(this, e);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new action instance.
		/// </summary>
		///
		/// <remarks>
		/// The enabled state is set to <c>true</c>.
		/// </remarks>
		///
		public ActionBase()
			: this(string.Empty, string.Empty)
		{
		}

		/// <summary>
		/// Creates a new action instance.
		/// </summary>
		///
		/// <remarks>
		/// The enabled state is set to <c>true</c>.
		/// </remarks>
		///
		/// <param name="displayName">
		/// The displayName.
		/// </param>
		/// <param name="description">
		/// Description to be associated with the action.
		/// </param>
		///
		public ActionBase(string displayName, string description)
			: this(displayName, description, null)
		{
		}

		/// <summary>
		/// Creates a new action instance.
		/// </summary>
		///
		/// <remarks>
		/// The enabled state is set to <c>true</c>.
		/// </remarks>
		///
		/// <param name="displayName">
		/// The displayName.
		/// </param>
		/// <param name="description">
		/// Description to be associated with the action.
		/// </param>
		/// <param name="icon">
		/// A System.Drawing.Bitmap to be associated with the action.
		/// </param>
		///
		public ActionBase(string displayName, string description, Icon icon)
			: this(displayName, description, icon, null)
		{
		}

		/// <summary>
		/// Creates a new action instance.
		/// </summary>
		///
		/// <remarks>
		/// The enabled state is set to <c>true</c>.
		/// </remarks>
		///
		/// <param name="displayName">
		/// The displayName.
		/// </param>
		/// <param name="description">
		/// Description to be associated with the action.
		/// </param>
		/// <param name="icon">
		/// A System.Drawing.Bitmap to be associated with the action.
		/// </param>
		/// <param name="tag">
		/// An object containing data to be associated with the action.
		/// </param>
		///
		public ActionBase(string displayName, string description, Icon icon, object tag)
			: base(displayName, description, icon, tag)
		{
			// Assigned through the properties: Enabled goes from false to true and raises
			// EnabledChanged, while Checked is already false and raises nothing.
			Enabled = true;
			Checked = false;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating if the action is enabled.
		/// </summary>
		///
		/// <returns><c>true</c> if the action is enabled; otherwise, <c>false</c>.</returns>
		///
		public bool Enabled
		{
			get { return m_Enabled; }

			set
			{
				// Assigning the current value is a no-op and raises no event, so listeners only
				// see real transitions.
				if (Enabled != value)
				{
					// The field is updated before the event is raised, so handlers that read
					// Enabled see the new value.
					m_Enabled = value;
					OnEnabledChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the action is checked.
		/// </summary>
		///
		/// <returns><c>true</c> if the action is checked; otherwise, <c>false</c>.</returns>
		///
		public bool Checked
		{
			get { return m_Checked; }

			set
			{
				// Same rule as Enabled: only a real change is stored and reported, after the field
				// is updated.
				if (Checked != value)
				{
					m_Checked = value;
					OnCheckedChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

	}

}
