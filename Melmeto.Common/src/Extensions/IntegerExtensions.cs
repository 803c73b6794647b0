/*
 * Formats a byte count as text in bytes, KB or MB, choosing the unit from the size when Default is
 * passed. The units are powers of 1024, and the N0 and N2 formats use the current culture's number
 * formatting.
 */
using System;

namespace Melmeto.Common.Extensions
{
	public static class IntegerExtensions
	{
		public static string FormatSize(this long size, FormatSizeOption formatOption)
		{
			if (formatOption == FormatSizeOption.Default)
			{
				// Default thresholds: anything below 1024 is shown in bytes, including negative
				// values. From 1024 to 1048576 inclusive it is KB, so exactly 1048576 shows as
				// 1,024.00 KB in an en-US culture, and anything larger is MB. For example, 1536
				// becomes 1.50 KB.
				if (size < 1024)
				{
					formatOption = FormatSizeOption.Byte;
				}
				else if ((size >= 1024) && (size <= 1048576))
				{
					formatOption = FormatSizeOption.Kilobyte;
				}
				else
				{
					formatOption = FormatSizeOption.Megabyte;
				}
			}

			string format;
			double divisor;

			switch (formatOption)
			{
				case FormatSizeOption.Byte:
					divisor = 1;
					format = "{0:N0} bytes";
					break;
				case FormatSizeOption.Kilobyte:
					divisor = 1024;
					format = "{0:N2} KB";
					break;
				case FormatSizeOption.Megabyte:
					divisor = 1048576;
					format = "{0:N2} MB";
					break;
				// After Default has been resolved, any option other than the three units is
				// rejected.
				default:
					throw new ArgumentOutOfRangeException("formatOption", formatOption, "Invalid format type");
			}

			double result = (Convert.ToDouble(size) / divisor);

			return string.Format(format, result);
		}

		public static string FormatSize(this long size)
		{
			return FormatSize(size, FormatSizeOption.Default);
		}

	}
}
