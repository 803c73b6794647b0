using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Melmeto.ManagementConsole.Advanced
{

	/// <summary>
	/// Specifies the parameters for a message box
	/// </summary>
	///
	public sealed class MessageBoxParameters
	{

		#region Fields

		private string m_Caption;

		private string m_Text;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new message box.
		/// </summary>
		///
		/// <remarks>Caption and Text default to empty strings.</remarks>
		///
		public MessageBoxParameters()
		{
			// Set through the properties, so both start as empty strings. Icon and Buttons keep
			// their enum defaults, MessageBoxIcon.None and MessageBoxButtons.OK.
			Caption = String.Empty;
			Text = String.Empty;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the caption of the message box
		/// </summary>
		///
		public string Caption
		{
			get { return m_Caption; }
			set
			{
				// Null is stored as an empty string, so readers never get null back.
				m_Caption = value ?? String.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the text of the message box
		/// </summary>
		///
		public string Text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? String.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the icon to display in the message text
		/// </summary>
		///
		public MessageBoxIcon Icon { get; set; }

		/// <summary>
		/// Gets or sets which buttons to display in the message box.
		/// </summary>
		///
		public MessageBoxButtons Buttons { get; set; }

		#endregion

	}

}
