/*
 * A static wrapper that forwards errors, messages and warnings to one ApplicationEventLog created
 * with the assembly's event source name; the one-argument LogError passes an empty message.
 */
#region

using Melmeto.Common;
using Melmeto.Connectors.OutlookSettings.Resources;

#endregion

namespace Melmeto.Connectors.OutlookSettings
{
	internal static class Log
	{
		public static void LogError( System.Exception ex )
		{
			Log.LogError( ex, string.Empty );
		}

		public static void LogError( System.Exception ex, string message )
		{
			s_AppLog.LogError( ex, message );
		}

		public static void LogMessage( string message )
		{
			s_AppLog.LogMessage( message );
		}

		public static void LogWarning( string message )
		{
			s_AppLog.LogWarning( message );
		}

		private static ApplicationEventLog s_AppLog = new ApplicationEventLog( Strings.eventSourceName );
	}
}
