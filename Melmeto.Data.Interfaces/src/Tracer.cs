using System;
using System.Diagnostics;

using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Interfaces
{
	/// <summary>
	/// Writes Debug Messages to the Console.
	/// </summary>
	[PublicAPI]
	public sealed class Tracer
	{
		/// <summary>
		/// Prints the specified area.
		/// </summary>
		/// <param name="area">The area.</param>
		/// <param name="message">The message.</param>
		[PublicAPI]
		public static void Print(String area, Func<String> message)
		{
			// The message delegate runs only when the area is enabled, so disabled tracing builds
			// no strings.
			if (EnabledAreas.Contains(area))
			{
				Trace.WriteLine(area + "| " + message());
			}
		}
	}

	static class EnabledAreas
	{
		[PublicAPI]
		internal static bool ShowAll = false;

		readonly static SettingsCache Cache = SettingsCache.MakeReleaseCache();

		private const string GlobalOn = "*";
		private const string SuperGlobalOn = "+";

		internal static bool Contains(string area)
		{
			if (ShowAll)
			{
				return true;
			}

			// An explicitly set area always wins, even a "+" area or one turned off with "_".
			if (Cache.IsValueSet(area))
			{
				return true;
			}

			// allow literal core tracing
			if (Cache.IsValueSet(SuperGlobalOn))
			{
				return true;
			}

			// '+' sign prefix marks core areas, which are only shown when enabled explicitly.
			if (area[0] == SuperGlobalOn[0])
			{
				return false;
			}

			// Is global is enabled, but we have disabled this particular item
			return Cache.IsValueSet(GlobalOn) && !Cache.IsValueSet("_" + area);
		}
	}
}
