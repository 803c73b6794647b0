// Stands in for the Exchange management snap-in of Windows PowerShell (the Exchange server is a host that can't
// be had here): installed when the setting EXCHANGE_REPLAY_DIRECTORY (an environment variable) names the transport
// server's replay folder, or EXCHANGE_IPLIST_DIRECTORY the folder where it keeps its IP allow and block lists. Its
// cmdlets: get-transportserver answers with the replay folder; Add-, Remove- and Get-IPAllowListEntry (and
// IPBlockListEntry) keep the lists' entries, one a line (identity, IP range, expiration, comment) in
// IPAllowList.txt and IPBlockList.txt of that folder, which the transport host's connection filtering reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;

namespace System.Management.Automation.Runspaces
{
	internal static class ExchangeSnapIn
	{
		private const string ReplayDirectorySetting = "EXCHANGE_REPLAY_DIRECTORY";
		private const string IPListDirectorySetting = "EXCHANGE_IPLIST_DIRECTORY";

		internal static bool IsExchangeSnapIn(string name)
		{
			return name != null && name.StartsWith("Microsoft.Exchange.Management.PowerShell.", StringComparison.OrdinalIgnoreCase);
		}

		internal static bool IsInstalled(string name)
		{
			return IsExchangeSnapIn(name) && (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable(ReplayDirectorySetting))
				|| !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(IPListDirectorySetting)));
		}

		/// <summary>
		/// The output of a cmdlet of the snap-in, or null when the snap-in has no such cmdlet.
		/// </summary>
		internal static IList<PSObject> Invoke(Command command)
		{
			string name = command.CommandText;
			if (string.Equals(name, "get-transportserver", StringComparison.OrdinalIgnoreCase))
			{
				var server = new PSObject();
				server.Properties.Add(new PSNoteProperty("Name", Environment.MachineName));
				server.Properties.Add(new PSNoteProperty("ReplayDirectoryPath", Environment.GetEnvironmentVariable(ReplayDirectorySetting)));
				return new[] { server };
			}
			int dash = name.IndexOf('-');
			string list = dash > 0 ? name.Substring(dash + 1) : null;
			if (!string.Equals(list, "IPAllowListEntry", StringComparison.OrdinalIgnoreCase) && !string.Equals(list, "IPBlockListEntry", StringComparison.OrdinalIgnoreCase))
				return null;
			// With no folder set the lists are empty and can't be changed.
			string folder = Environment.GetEnvironmentVariable(IPListDirectorySetting);
			string file = Path.Combine(folder ?? "", list.Substring(0, list.Length - "Entry".Length) + ".txt");
			List<string[]> entries = !string.IsNullOrEmpty(folder) && File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Length > 0).Select(l => l.Split('\t')).ToList() : new List<string[]>();
			string verb = name.Substring(0, dash);
			if (string.IsNullOrEmpty(folder) && !string.Equals(verb, "Get", StringComparison.OrdinalIgnoreCase))
				throw new RuntimeException(string.Format("{0}: the transport server keeps no IP lists here ({1} is not set).", name, IPListDirectorySetting));
			if (string.Equals(verb, "Get", StringComparison.OrdinalIgnoreCase))
			{
				// -IPAddress gives the entries whose range holds the address and have not expired.
				object address = Parameter(command, "IPAddress");
				return entries.Where(e => address == null || (Contains(e[1], IPAddress.Parse(address.ToString())) && (e[2].Length == 0 || Expiration(e[2]) > DateTime.Now)))
					.Select(Output).ToList();
			}
			if (string.Equals(verb, "Add", StringComparison.OrdinalIgnoreCase))
			{
				string range = Convert.ToString(Parameter(command, "IPRange")).Trim();
				Contains(range, IPAddress.Any);
				if (entries.Any(e => string.Equals(e[1], range, StringComparison.OrdinalIgnoreCase)))
					throw new RuntimeException(string.Format("{0}: the IP range {1} is already on the list.", name, range));
				object expiration = Parameter(command, "Expiration");
				var entry = new[] { (entries.Select(e => int.Parse(e[0])).DefaultIfEmpty(0).Max() + 1).ToString(CultureInfo.InvariantCulture), range,
					expiration == null ? "" : ((DateTime)expiration).ToString("o", CultureInfo.InvariantCulture),
					(Convert.ToString(Parameter(command, "Comment")) ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ') };
				Directory.CreateDirectory(folder);
				File.AppendAllText(file, string.Join("\t", entry) + Environment.NewLine);
				return new[] { Output(entry) };
			}
			if (string.Equals(verb, "Remove", StringComparison.OrdinalIgnoreCase))
			{
				string identity = Convert.ToString(Parameter(command, "Identity"));
				if (!entries.Any(e => e[0] == identity))
					throw new RuntimeException(string.Format("{0}: no entry {1} is on the list.", name, identity));
				File.WriteAllLines(file, entries.Where(e => e[0] != identity).Select(e => string.Join("\t", e)));
				return new PSObject[0];
			}
			return null;
		}

		private static object Parameter(Command command, string name)
		{
			CommandParameter parameter = command.Parameters.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
			return parameter != null ? parameter.Value : null;
		}

		private static DateTime Expiration(string text)
		{
			return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		private static PSObject Output(string[] entry)
		{
			var output = new PSObject();
			output.Properties.Add(new PSNoteProperty("Identity", entry[0]));
			output.Properties.Add(new PSNoteProperty("IPRange", entry[1]));
			output.Properties.Add(new PSNoteProperty("Expiration", entry[2].Length == 0 ? (object)null : Expiration(entry[2])));
			output.Properties.Add(new PSNoteProperty("Comment", entry[3]));
			return output;
		}

		/// <summary>
		/// Whether a range, as the lists write it (an address, address/prefix length, low-high, or address(netmask)), holds
		/// the address; a range that can't be read throws.
		/// </summary>
		private static bool Contains(string range, IPAddress address)
		{
			int cut = range.IndexOfAny(new[] { '/', '-', '(' });
			IPAddress low = IPAddress.Parse(cut > 0 ? range.Substring(0, cut).Trim() : range);
			byte[] lower = low.GetAddressBytes(), upper = (byte[])lower.Clone();
			if (cut > 0 && range[cut] == '-')
				upper = IPAddress.Parse(range.Substring(cut + 1).Trim()).GetAddressBytes();
			else if (cut > 0)
			{
				byte[] mask = range[cut] == '(' ? IPAddress.Parse(range.Substring(cut + 1).TrimEnd(')').Trim()).GetAddressBytes() : new byte[lower.Length];
				if (range[cut] == '/')
				{
					int length = int.Parse(range.Substring(cut + 1).Trim(), CultureInfo.InvariantCulture);
					for (int i = 0; i < mask.Length; i++)
						mask[i] = (byte)(0xFF << 8 - Math.Max(0, Math.Min(8, length - 8 * i)));
				}
				for (int i = 0; i < lower.Length; i++)
				{
					lower[i] &= mask[i];
					upper[i] = (byte)(lower[i] | ~mask[i]);
				}
			}
			byte[] value = address.GetAddressBytes();
			return value.Length == lower.Length && Compare(value, lower) >= 0 && Compare(value, upper) <= 0;
		}

		private static int Compare(byte[] left, byte[] right)
		{
			for (int i = 0; i < left.Length; i++)
				if (left[i] != right[i])
					return left[i].CompareTo(right[i]);
			return 0;
		}
	}
}
