using System;
using System.IO;

namespace Melmeto.Common.Imaging
{
	/// <summary>
	/// Finds a stand-in for an image file (or folder) whose saved path does not exist here, e.g. a
	/// path written on another machine: the item of the same name in the application's own folder.
	/// </summary>
	public static class FallbackFileLoader
	{
		/// <summary>
		/// The path of the item of the same name in the application folder when that exists;
		/// otherwise the path given, unchanged.
		/// </summary>
		public static string GetFallbackImage(string path)
		{
			if (string.IsNullOrEmpty(path))
				return path;

			// Saved paths may be Windows paths, so both separators end the folder part.
			var trimmed = path.TrimEnd('\\', '/');
			var name = trimmed.Substring(trimmed.LastIndexOfAny(new[] { '\\', '/' }) + 1);
			if (name.Length == 0)
				return path;

			var fallback = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
			return File.Exists(fallback) || Directory.Exists(fallback) ? fallback : path;
		}
	}
}
