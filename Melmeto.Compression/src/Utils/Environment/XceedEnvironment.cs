using System;

namespace Melmeto.Compression.Utils.Environment
{
	/// <summary>
	/// Provides information about the current environment and platform.
	/// </summary>
	internal class XceedEnvironment
	{
		private XceedEnvironment() {}

		/// <summary>
		/// Gets the newline string defined for this environment.
		/// </summary>
		/// <value>
		/// A string containing "\r\n" for non-Unix platforms, or a string containing
		/// "\n" for Unix platforms.
		/// </value>
		public static string NewLine
		{
			get
			{
				// This follows the runtime's Environment.NewLine, so it reports the platform the
				// code runs on.
				return System.Environment.NewLine;
			}
		}

	}
}
