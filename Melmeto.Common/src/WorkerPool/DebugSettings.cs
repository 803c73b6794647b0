using System;

namespace Melmeto.Common.WorkerPool
{
	/// <summary>
	/// Switches read from the "Diagnostics" subkey of the product's read-only local machine registry
	/// root on each access; a missing key or value means off.
	/// </summary>
	internal static class DebugSettings
	{
		/// <summary>
		/// The DWORD value "logJournalJobs": log when worker pools start and workers expire.
		/// </summary>
		public static bool LogJournalJobs
		{
			get
			{
				using (var root = Information.ReadOnlyLocalMachineRegistryRoot)
				{
					if (root == null)
						return false;

					using (var diagnostics = root.OpenSubKey("Diagnostics"))
					{
						if (diagnostics == null)
							return false;

						var value = diagnostics.GetValue("logJournalJobs", 0);
						return value is int && (int)value != 0;
					}
				}
			}
		}
	}
}
