using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.ManagementConsole
{

	/// <summary>
	/// Represents an action that a user can select from the action pane.
	/// </summary>
	///
	public sealed class Action : ActionBase
	{

		#region Triggered

		/// <summary>
		/// Represents the signature for a Triggered event.
		/// </summary>
		///
		public delegate void ActionEventHandler(object sender, ActionEventArgs e);

		/// <summary>
		/// Occurs when the action invoked.
		/// </summary>
		///
		public event ActionEventHandler Triggered;

		/// <summary>
		/// The local copy means the null check and the call use the same delegate list, even if a
		/// handler is removed on another thread in between.
		/// </summary>
		void OnTriggered(ActionEventArgs e)
		{
			var handler = Triggered;

			if (handler != null)
			{
				handler(this, e);
			}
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
		/// <param name="displayName">
		/// The displayName.
		/// </param>
		/// <param name="description">
		/// Description to be associated with the action.
		/// </param>
		///
		public Action(string displayName, string description)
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
		/// <param name="tag">
		/// An object containing data to be associated with the action.
		/// </param>
		///
		public Action(string displayName, string description, Icon icon, object tag)
			: base(displayName, description, icon, tag)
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
		public Action(string displayName, string description, Icon icon)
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
		public Action()
			: this(String.Empty, String.Empty)
		{
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Only callable inside this assembly. Each trigger builds a new ActionEventArgs, and so a
		/// new AsyncStatus, so handlers never share status between invocations.
		/// </summary>
		internal void Trigger()
		{
			OnTriggered(new ActionEventArgs());
		}

		#endregion

	}

	/// <summary>
	/// Represents the data associated with triggering a <see cref="Action"/>.
	/// </summary>
	///
	public class ActionEventArgs : EventArgs
	{

		/// <summary>
		/// Creates a new <see cref="ActionEventArgs"/> instance.
		/// </summary>
		///
		public ActionEventArgs()
		{
			// Created once here; the setter is private, so handlers can report through Status but
			// cannot replace it.
			Status = new AsyncStatus();
		}

		/// <summary>
		/// Gets the status object that holds any status to be returned to the user
		/// </summary>
		///
		public AsyncStatus Status { get; private set; }
	}

}
