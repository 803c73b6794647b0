/*
 * Forwards errors, warnings and messages to one shared ApplicationEventLog, which is created on
 * the first logging call.
 */
using Melmeto.Common;
using System;
using System.Windows.Forms;

namespace Melmeto.PolicyProcessingEngine.ConfigurationService
{
	internal static class Log
	{
		private static ApplicationEventLog appLog;

		private static ApplicationEventLog AppLog
		{
			get
			{
					if(appLog == null)
					{
						// The log is built once using ProductName as it is at first use, so set
						// ProductName before logging; later changes have no effect.
						appLog = new ApplicationEventLog(ProductName);
					}
					return appLog;
			}
		}
		public static string ProductName { get; set;}
		public static void LogError(Exception ex)
		{
			LogError(ex, string.Empty);
		}

		public static void LogError(Exception ex, string message)
		{
			AppLog.LogError(ex, message);
		}

		public static void LogMessage(string message)
		{
			AppLog.LogMessage(message);
		}

		public static void LogWarning(string message)
		{
			AppLog.LogWarning(message);
		}
	}
}
