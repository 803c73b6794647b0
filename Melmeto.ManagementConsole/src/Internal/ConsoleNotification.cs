using System;

using Melmeto.Console.Host.Interfaces;

namespace Melmeto.ManagementConsole.Internal
{

	/// <summary>
	/// Internal helper class used to send notification to the console host.
	/// </summary>
	///
	internal class ConsoleNotification
	{

		#region Fields

		IConsoleHost m_Host;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new ConsoleNotification instance.
		/// </summary>
		///
		/// <param name="host">A reference to the host environment.</param>
		///
		public ConsoleNotification(IConsoleHost host)
		{
			// Not checked for null; neither method below uses the host.
			m_Host = host;
		}

		#endregion

		#region Types

		/// <summary>
		/// Triggers the specified action.
		/// </summary>
		///
		/// <param name="action">
		/// An interface reference to the action to be triggered.
		/// </param>
		///
		public void Fire(Action action)
		{
			// Raises the action's Triggered event synchronously on the calling thread; a null
			// action throws NullReferenceException.
			action.Trigger();
		}

		/// <summary>
		/// Saves the specified snap-in.
		/// </summary>
		///
		/// <param name="snapIn">
		/// A reference to the snap-in to be saved.
		/// </param>
		///
		/// <returns>Returns <c>true</c> if the save can proceed; otherwise, <c>false</c>.</returns>
		///
		public bool Save(SnapIn snapIn)
		{
			// The result of SnapIn.Save is passed through unchanged.
			return snapIn.Save();
		}
		#endregion

	}

}
