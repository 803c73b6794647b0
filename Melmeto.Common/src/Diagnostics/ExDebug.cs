using System;
using System.Diagnostics;

namespace Melmeto.Diagnostics
{
    public static class ExDebug
    {
        private static readonly SettingsCache Cache = SettingsCache.MakeReleaseCache();
        /// <summary>
        /// Turns on all areas
        /// </summary>
        private const string GlobalOn = @"*";
        /// <summary>
        /// An area starting with this character is enabled only by its own entry or by this key,
        /// never by GlobalOn.
        /// </summary>
        private const string SuperGlobalOn = @"+";
        /// <summary>
        /// Returns whether the area is enabled
        /// </summary>
        public static bool IsAreaEnabled(string area)
        {
            if (Cache.IsValueSet(area)) return true;
            if (Cache.IsValueSet(SuperGlobalOn)) return true;
            // area must be non-empty, because its first character is read.
            if (area[0] == SuperGlobalOn[0]) return false;
            // With "*" and "_error" set, "error" is off and "operation" is on.
            return Cache.IsValueSet(GlobalOn) && !Cache.IsValueSet("_" + area);
        }

        /// <summary>
        /// Does a Trace.Write if the area is enabled
        /// </summary>
        /// <param name="area">Options are operation or error</param>
        /// <param name="message">Message to be logged</param>
        [Conditional("DEBUG")]
        public static void Print(string area, string message)
        {
            Print(area, () => message);
        }

        /// <summary>
        /// This overload is not conditional, so it runs in release builds too. messageFunc runs
        /// only for an enabled area.
        /// </summary>
        public static void Print(string area, Func<string> messageFunc)
        {
            if (IsAreaEnabled(area))
                Trace.WriteLine(string.Format("{0,30} {1}", area, messageFunc()));
        }

        /// <summary>
        /// only execute the messageFunc if the area
        /// is enabled and the predicate is true
        /// </summary>
        public static void PrintIf(Func<bool> predicate, string area,
            Func<string> messageFunc)
        {
            if (IsAreaEnabled(area) && predicate())
                Trace.WriteLine(string.Format("{0,30} {1}", area, messageFunc()));
        }
    }
}
