using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Melmeto.Common.Win32
{
	public static partial class NativeMethods
	{
		#region Shell file operations (shell32)

		private const int FO_MOVE = 1;
		private const int FO_COPY = 2;
		private const int FO_DELETE = 3;
		private const int FO_RENAME = 4;

		/// <summary>
		/// pFrom and pTo are lists of paths, each ended by a null character and the list by another.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct SHFILEOPSTRUCT
		{
			public IntPtr hwnd;
			public IntPtr wFunc;
			public string pFrom;
			public string pTo;
			public ushort fFlags;
			public IntPtr fAnyOperationsAborted;
			public IntPtr hNameMappings;
			public string lpszProgressTitle;
		}

		[DllImport("shell32.dll", EntryPoint = "SHFileOperationW", CharSet = CharSet.Unicode)]
		private static extern int SHFileOperationNative(ref SHFILEOPSTRUCT lpFileOp);

		/// <summary>
		/// Copies, moves, renames or deletes the files; returns 0 on success. Where the shell is missing
		/// the operation is done file by file without any user interface.
		/// </summary>
		public static int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp)
		{
			if (IsWin32)
				return SHFileOperationNative(ref lpFileOp);

			var from = SplitPathList(lpFileOp.pFrom);
			var to = SplitPathList(lpFileOp.pTo);
			try
			{
				for (var i = 0; i < from.Length; i++)
				{
					var target = to.Length == 0 ? null : to[Math.Min(i, to.Length - 1)];
					if (target != null && Directory.Exists(target))
						target = Path.Combine(target, Path.GetFileName(from[i]));
					switch (lpFileOp.wFunc.ToInt32())
					{
						case FO_COPY:
							File.Copy(from[i], target, true);
							break;
						case FO_MOVE:
						case FO_RENAME:
							if (File.Exists(target))
								File.Delete(target);
							File.Move(from[i], target);
							break;
						case FO_DELETE:
							if (Directory.Exists(from[i]))
								Directory.Delete(from[i], true);
							else
								File.Delete(from[i]);
							break;
						default:
							return 0x57; // ERROR_INVALID_PARAMETER
					}
				}
			}
			catch (FileNotFoundException)
			{
				return 0x2; // ERROR_FILE_NOT_FOUND
			}
			catch (DirectoryNotFoundException)
			{
				return 0x3; // ERROR_PATH_NOT_FOUND
			}
			catch (UnauthorizedAccessException)
			{
				return 0x5; // ERROR_ACCESS_DENIED
			}
			catch (IOException)
			{
				return 0x20; // ERROR_SHARING_VIOLATION
			}
			return 0;
		}

		private static string[] SplitPathList(string list)
		{
			return (list ?? string.Empty).Split('\0').Where(path => path.Length > 0).ToArray();
		}

		#endregion
	}
}
