using System;
using System.Globalization;
using System.Threading;

namespace Melmeto.Common
{
	/// <summary>
	/// Melmeto runtime utilities.
	/// </summary>
	public static class MelmetoRuntime
	{
		/// <summary>
		/// Initializes the environment with the provided settings.
		/// </summary>
		/// <param name="settings">The settings.</param>
		public static void Initialize( IMelmetoRuntimeSettings settings )
		{
			if ( settings == null )
			{
				throw new ArgumentNullException( "settings" );
			}

			string formattingCulture = settings.FormattingCulture;
			string languageCulture = settings.LanguageCulture;

			// A null or empty setting leaves the thread's current culture as it is; an unknown
			// culture name makes the CultureInfo constructor throw.
			if ( !string.IsNullOrEmpty( formattingCulture ) )
			{
				// Only the calling thread is changed; threads started later keep their own default
				// culture.
				Thread.CurrentThread.CurrentCulture = new CultureInfo( formattingCulture );
			}
			if ( !string.IsNullOrEmpty( languageCulture ) )
			{
				Thread.CurrentThread.CurrentUICulture = new CultureInfo( languageCulture );
			}
		}
	}
}
