using System;
using System.Windows.Forms;

using Melmeto.Console.Host.Interfaces;

namespace Melmeto.ManagementConsole.Advanced
{

	/// <summary>
	/// Provides direct access to the MMC console 
	/// </summary>
	///
	public sealed class Console
	{

		#region Fields

		IConsole m_ConsoleImpl;

		#endregion

		#region Constructors

		internal Console(IConsole consoleImpl)
		{
			// Rejected at construction, so the public ShowDialog methods need no host check of
			// their own.
			if (consoleImpl == null)
			{
				throw new ArgumentNullException("consoleImpl");
			}

			m_ConsoleImpl = consoleImpl;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Shows the specified form modal to the console
		/// </summary>
		///
		/// <param name="form">The form to show.</param>
		/// 
		/// <returns>Dialog result returned by the form.</returns>
		///
		public DialogResult ShowDialog(Form form)
		{
			return m_ConsoleImpl.ShowDialog(form);
		}

		/// <summary>
		/// Displays a modal form constructed from the specified parameters.
		/// </summary>
		///
		/// <param name="parameters">
		/// A populated <see cref="MessageBoxParameters"/> instance
		/// </param>
		/// 
		/// <returns>Dialog result returned by the form.</returns>
		///
		public DialogResult ShowDialog(MessageBoxParameters parameters)
		{
			// A null parameters argument throws NullReferenceException here. Caption and Text are
			// never null, since MessageBoxParameters stores null as an empty string.
			return m_ConsoleImpl.ShowDialog(parameters.Text, parameters.Caption, parameters.Buttons, parameters.Icon);
		}

		#endregion

	}

}
