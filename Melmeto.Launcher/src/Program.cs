/*
 * Melmeto.Launcher.exe: started (elevated) with
 *   /assembly:"<path>" /type:<full type name> /location:X,Y /mode:wizard /handle:<owner>
 * it creates the type from the assembly and shows it as a wizard through MethodCaller,
 * returning MethodCaller's exit code.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Melmeto.Launcher
{
	static class Program
	{
		[STAThread]
		internal static int Main(string[] args)
		{
			Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string arg in args)
			{
				int colon = arg.IndexOf(':');
				if (arg.StartsWith("/") && colon > 0)
				{
					options[arg.Substring(1, colon - 1)] = arg.Substring(colon + 1).Trim('"');
				}
			}

			Application.EnableVisualStyles();
			object target = Assembly.LoadFrom(options["assembly"]).CreateInstance(options["type"], true);
			// /mode:wizard, the one mode passed, shows the wizard.
			return MethodCaller.CallMethod(target, "ShowWizard");
		}
	}
}
