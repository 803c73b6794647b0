/*
 * Reads and writes key/value entries in sectioned initialization files. On Windows it calls
 * kernel32's profile functions, and elsewhere it emulates them on the file's text lines. The two
 * readers share ReadProfileSection, which collects the entries of the first matching section. The
 * writer edits the whole list of lines and writes it back. Section names and keys are matched
 * case-insensitively throughout, and the line tests IsSectionHeader and KeyOf are shared by the
 * readers and the writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Melmeto.Common.Win32
{
	public static partial class NativeMethods
	{
		#region Initialization files (kernel32)

		[DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern uint GetPrivateProfileStringNative(string lpAppName, string lpKeyName, string lpDefault,
		                                                         StringBuilder lpReturnedString, uint nSize, string lpFileName);

		/// <summary>
		/// This binds the ANSI entry point, so the buffer receives single-byte characters, which is
		/// the same form the emulation writes below.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileSectionA", CharSet = CharSet.Ansi, SetLastError = true)]
		private static extern uint GetPrivateProfileSectionNative(string lpAppName, IntPtr lpReturnedString, uint nSize, string lpFileName);

		[DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool WritePrivateProfileStringNative(string lpAppName, string lpKeyName, string lpString, string lpFileName);

		/// <summary>
		/// Reads the key's value from the section of the initialization file (the default when either is
		/// missing); returns the number of characters copied.
		/// </summary>
		public static uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault,
		                                           StringBuilder lpReturnedString, uint nSize, string lpFileName)
		{
			if (IsWin32)
				return GetPrivateProfileStringNative(lpAppName, lpKeyName, lpDefault, lpReturnedString, nSize, lpFileName);

			string value = null;
			// A null result means there is no file or no such section; in either case the default
			// is used.
			var section = ReadProfileSection(lpFileName, lpAppName);
			if (section != null)
			{
				var entry = section.FirstOrDefault(pair => string.Equals(pair.Key, lpKeyName, StringComparison.OrdinalIgnoreCase));
				// A default KeyValuePair has a null Key, which shows that no entry matched; if
				// keys repeat, the first one wins.
				value = entry.Key == null ? null : entry.Value;
			}
			value = value ?? lpDefault ?? string.Empty;
			// Leaves room for the terminating null, as the native call does. For example, nSize 5
			// and the value abcdefg give abcd and a return value of 4. When nSize is 0 the value
			// is not shortened.
			if (nSize > 0 && value.Length > nSize - 1)
				value = value.Substring(0, (int)nSize - 1);
			lpReturnedString.Length = 0;
			lpReturnedString.Append(value);
			return (uint)value.Length;
		}

		/// <summary>
		/// Copies the section's "key=value" lines into the buffer as single-byte (ANSI) characters, each
		/// ended by a null character and the list by another; returns the number of characters copied
		/// without the last null.
		/// </summary>
		public static uint GetPrivateProfileSection(string lpAppName, IntPtr lpReturnedString, uint nSize, string lpFileName)
		{
			if (IsWin32)
				return GetPrivateProfileSectionNative(lpAppName, lpReturnedString, nSize, lpFileName);

			var section = ReadProfileSection(lpFileName, lpAppName) ?? new List<KeyValuePair<string, string>>();
			var text = new StringBuilder();
			foreach (var pair in section)
				text.Append(pair.Key).Append('=').Append(pair.Value).Append('\0');
			// With fewer than two characters there is no room for the two ending nulls, so nothing
			// is written to the buffer.
			if (nSize < 2)
				return 0;
			var content = text.ToString();
			// Keeps nSize minus 2 characters and then adds the two nulls. For example, nSize 10
			// and the content a=1\0bb=22\0 (10 characters) are cut to a=1\0bb=2 and then written
			// as 10 bytes, with 8 returned.
			if (content.Length > nSize - 2)
				content = content.Substring(0, (int)nSize - 2);
			// Characters above U+00FF do not fit in one byte and are written as '?'.
			var bytes = (content + "\0\0").Select(c => c <= '\u00FF' ? (byte)c : (byte)'?').ToArray();
			Marshal.Copy(bytes, 0, lpReturnedString, bytes.Length);
			return (uint)content.Length;
		}

		/// <summary>
		/// Writes (or with a null value removes) the key in the section of the initialization file,
		/// creating the file and the section when they are missing.
		/// </summary>
		public static bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName)
		{
			if (IsWin32)
				return WritePrivateProfileStringNative(lpAppName, lpKeyName, lpString, lpFileName);

			var lines = File.Exists(lpFileName) ? File.ReadAllLines(lpFileName).ToList() : new List<string>();
			var sectionStart = lines.FindIndex(line => IsSectionHeader(line, lpAppName));
			if (sectionStart < 0)
			{
				// Removing from a section that does not exist changes nothing, so the file is
				// neither created nor rewritten.
				if (lpKeyName == null || lpString == null)
					return true;
				lines.Add("[" + lpAppName + "]");
				lines.Add(lpKeyName + "=" + lpString);
			}
			else
			{
				// The section ends at the next header line or at the end of the file.
				var sectionEnd = lines.FindIndex(sectionStart + 1, line => line.TrimStart().StartsWith("[", StringComparison.Ordinal));
				if (sectionEnd < 0)
					sectionEnd = lines.Count;
				if (lpKeyName == null)
				{
					// Removes the header and every line up to the next header, including blank and
					// comment lines.
					lines.RemoveRange(sectionStart, sectionEnd - sectionStart);
				}
				else
				{
					// The search starts after the header and covers only this section's lines, so
					// a key of the same name in a later section is left alone.
					var keyLine = lines.FindIndex(sectionStart + 1, sectionEnd - sectionStart - 1, line => string.Equals(KeyOf(line), lpKeyName, StringComparison.OrdinalIgnoreCase));
					if (lpString == null)
					{
						if (keyLine >= 0)
							lines.RemoveAt(keyLine);
					}
					else if (keyLine >= 0)
					{
						lines[keyLine] = lpKeyName + "=" + lpString;
					}
					else
					{
						// After the section's last entry, before any blank lines that end it.
						var insertAt = sectionEnd;
						// For example, with lines [a], x=1, a blank line and [b], the search
						// starts at index 3, steps back over the blank line to 2, and inserts
						// there, right after x=1.
						while (insertAt > sectionStart + 1 && lines[insertAt - 1].Trim().Length == 0)
							insertAt--;
						lines.Insert(insertAt, lpKeyName + "=" + lpString);
					}
				}
			}
			// The whole file is rewritten, even when only one line changed.
			File.WriteAllLines(lpFileName, lines);
			return true;
		}

		/// <summary>
		/// Returns null if the file or the section is missing, and an empty list if the section
		/// exists but has no entries. Only the first section with the name is read.
		/// </summary>
		private static List<KeyValuePair<string, string>> ReadProfileSection(string fileName, string sectionName)
		{
			if (!File.Exists(fileName))
				return null;
			List<KeyValuePair<string, string>> section = null;
			foreach (var line in File.ReadAllLines(fileName))
			{
				var trimmed = line.Trim();
				if (trimmed.StartsWith("[", StringComparison.Ordinal))
				{
					// A header after the wanted section marks its end, so reading stops there.
					if (section != null)
						break;
					if (IsSectionHeader(trimmed, sectionName))
						section = new List<KeyValuePair<string, string>>();
					continue;
				}
				// Blank lines, comment lines starting with ; and lines outside the section are
				// skipped.
				if (section == null || trimmed.Length == 0 || trimmed.StartsWith(";", StringComparison.Ordinal))
					continue;
				var key = KeyOf(trimmed);
				if (key != null)
					section.Add(new KeyValuePair<string, string>(key, trimmed.Substring(trimmed.IndexOf('=') + 1).Trim()));
			}
			return section;
		}

		private static bool IsSectionHeader(string line, string sectionName)
		{
			var trimmed = line.Trim();
			// The name between the brackets is trimmed before it is compared, so [ Name ] matches
			// Name.
			return trimmed.StartsWith("[", StringComparison.Ordinal) && trimmed.EndsWith("]", StringComparison.Ordinal)
			       && string.Equals(trimmed.Substring(1, trimmed.Length - 2).Trim(), sectionName, StringComparison.OrdinalIgnoreCase);
		}

		private static string KeyOf(string line)
		{
			var index = line.IndexOf('=');
			// Returns null for a line without '=', which callers treat as no entry.
			return index < 0 ? null : line.Substring(0, index).Trim();
		}

		#endregion
	}
}
