/*
 * Calls a public instance method, chosen by name, on an object through reflection, returning 0 on
 * success and 2 after logging any failure.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Melmeto.Launcher
{
	class MethodCaller
	{
		#region Static Methods

		internal static int CallMethod(object target, string methodName)
		{
			try
			{
				Type type = target.GetType();
				// The parameterless overload is the one invoked; a name with no such method yields
				// null, so Invoke then throws and the failure path runs.
				MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, Type.EmptyTypes, null);
				method.Invoke(target, new object[] { });
				return 0;
			}
			catch (Exception exception)
			{
				// Errors while logging are swallowed so that code 2 is still returned.
				try
				{
					EventLog.WriteEntry("Application", exception.ToString(), EventLogEntryType.Error);
				}
				catch
				{
				}
				return 2;
			}
		}

		#endregion
	}
}
