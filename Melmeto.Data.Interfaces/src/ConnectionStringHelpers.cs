using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmeto.Data.Interfaces
{
	/// <summary>
	/// Helpers for splitting and validating connection strings.
	/// </summary>
	public static class ConnectionStringHelpers
	{
		/// <summary>
		/// Splits a connection string into lower-cased keys and trimmed values.
		/// </summary>
		/// <param name="connectionString">The connection string.</param>
		/// <returns>The key/value pairs of the connection string.</returns>
		public static Dictionary<string, string> GetConnectionsPairs(string connectionString)
		{
			var pairs = new Dictionary<string, string>();
			// Null or empty input gives an empty dictionary, which then fails any
			// required-property check.
			if (string.IsNullOrEmpty(connectionString))
			{
				return pairs;
			}

			// Splitting on '=' at most twice keeps '=' inside values, e.g. "Pwd=a=b" gives pwd ->
			// "a=b"; entries without '=' are dropped.
			var options = connectionString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var kvPair in options.Select(option => option.Split(new[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries))
				.Where(kvPair => kvPair.Length == 2))
			{
				// Add throws ArgumentException on duplicate keys, e.g. "Host=a;HOST=b" both become
				// "host". Keys are lower-cased with the invariant culture.
				pairs.Add(kvPair[0].ToLowerInvariant().Trim(), kvPair[1].Trim());
			}

			return pairs;
		}

		/// <summary>
		/// Checks that every property is present and has a value.
		/// </summary>
		/// <param name="connectionPairs">The connection pairs.</param>
		/// <param name="properties">The required properties.</param>
		public static void ValidateConnectionPairs(Dictionary<string, string> connectionPairs, params string[] properties)
		{
			// Required names are lower-cased to match the keys made by GetConnectionsPairs.
			foreach (var property in properties.Select(property => property.ToLowerInvariant()))
			{
				if (!connectionPairs.ContainsKey(property))
				{
					throw new InvalidConnectionStringException(property, string.Format("Invalid connection string. {0} not found", property));
				}

				var value = connectionPairs[property];
				if (string.IsNullOrEmpty(value))
				{
					throw new InvalidConnectionStringException(property, string.Format("Invalid connection string. {0} is null or empty", property));
				}
			}
		}
	}
}
