using System;

namespace Melmeto.Compression.Utils.Dates
{
	/// <summary>
	/// Provides convenient manipulation of <see cref="DateTime"/> instances.
	/// </summary>
	internal sealed class Dates
	{
		/// <summary>
		/// DOS date layout: day in bits 0 to 4, month in bits 5 to 8, and year minus 1980 in bits 9
		/// to 15. Time layout: seconds divided by 2 in bits 0 to 4, minutes in bits 5 to 10, and
		/// hours in bits 11 to 15.
		/// </summary>
		private const ushort DayMask =		0x1F;	// 0000 0000 0001 1111
		private const ushort MonthMask =	0x1E0;	// 0000 0001 1110 0000
		private const ushort YearMask =		0xFE00;	// 1111 1110 0000 0000
		private const ushort SecondsMask =	0x1F;	// 0000 0000 0001 1111
		private const ushort MinutesMask =	0x7E0;	// 0000 0111 1110 0000
		private const ushort HoursMask =	0xF800;	// 1111 1000 0000 0000

		/// <summary>
		/// The minimum DOS date. This constant is equivalent to 1/1/1980.
		/// </summary>
		public const ushort DosDateMinValue = 0x0021;

		/// <summary>
		/// The minimum DOS time. This constant is equivalent to 00:00:00.
		/// </summary>
		public const ushort DosTimeMinValue = 0x0000;

		/// <summary>
		/// Creates a new instance of the <see cref="DateTime"/> struct with the specified DOS date and time.
		/// </summary>
		/// <param name="dosDate">
		/// The DOS date.
		/// </param>
		/// <param name="dosTime">
		/// The DOS time.
		/// </param>
		/// <returns>
		/// A new instance of the <see cref="DateTime"/> struct.
		/// </returns>
		public static DateTime FromDosDateTime(ushort dosDate, ushort dosTime)
		{
			// Field values are not range-checked. Day 0, month 0 or 13, or 2-second counts that
			// give 60 or 62 seconds all make the DateTime constructor throw
			// ArgumentOutOfRangeException.
			int day = (dosDate & DayMask);
			int month = (dosDate & MonthMask) >> 5;
			int year = ((dosDate & YearMask) >> 9) + 1980;

			int hours = (dosTime & HoursMask) >> 11;
			int minutes = (dosTime & MinutesMask) >> 5;
			// DOS time stores seconds at 2-second resolution, so odd seconds are lost in a round
			// trip.
			int seconds = (dosTime & SecondsMask) * 2;

			return new DateTime(year, month, day, hours, minutes, seconds);
		}

		/// <summary>
		/// Converts a <see cref="DateTime"/> to its DOS date/time representation.
		/// </summary>
		/// <param name="dateTime">
		/// The date/time to convert.
		/// </param>
		/// <param name="dosDate">
		/// Outputs the DOS date.
		/// </param>
		/// <param name="dosTime">
		/// Outputs the DOS time.
		/// </param>
		/// <remarks>
		/// If <paramref name="dateTime"/> is earlier than 1980, the output is assigned the <see cref="DosDateMinValue"/> and <see cref="DosTimeMinValue"/> constants.
		/// </remarks>
		public static void ToDosDateTime(DateTime dateTime, out ushort dosDate, out ushort dosTime)
		{
			if(dateTime.Year < 1980)
			{
				dosDate = DosDateMinValue;
				dosTime = DosTimeMinValue;
				return;
			}

			dosDate = 0;
			dosTime = 0;

			// Seven year bits cover 1980 to 2107. A later year overflows past bit 15 and is lost
			// when cast to ushort, so the stored year wraps.
			dosDate = (ushort) (dosDate | (ushort)((dateTime.Year-1980) << 9));
			dosDate = (ushort) (dosDate | (ushort)(dateTime.Month << 5));
			dosDate = (ushort) (dosDate | (ushort)dateTime.Day);

			dosTime = (ushort) (dosTime | (ushort)(dateTime.Hour << 11));
			dosTime = (ushort) (dosTime | (ushort)(dateTime.Minute << 5));
			// Odd seconds are truncated. For example, 13:45:31 encodes 15 in the seconds field and
			// decodes as 13:45:30.
			dosTime = (ushort) (dosTime | (ushort)(dateTime.Second/ 2));
		}
	
		/// <summary>
		/// Converts a UNIX time expressed as the number of seconds that have elapsed since 1/1/1970.
		/// </summary>
		/// <param name="unixDateTime">
		/// The UNIX time value to convert.
		/// </param>
		/// <returns>
		/// A <see cref="DateTime"/> representing the converted UNIX time.
		/// </returns>
		public static DateTime FromUnixDateTime(uint unixDateTime)
		{
			// 116444736000000000 is the number of 100-ns ticks from 1601 to 1970, and seconds are
			// scaled by 10^7 ticks. FromFileTime returns local time, and the reverse direction
			// uses ToFileTime, so the two stay symmetric.
			return DateTime.FromFileTime(((long)unixDateTime  * 10000000L) + 116444736000000000L);
		}

		/// <summary>
		/// Converts a <see cref="DateTime"/> value to a UNIX time expressed as the number of seconds that have elapsed since 1/1/1970.
		/// </summary>
		/// <param name="dateTime">
		/// The <see cref="DateTime"/> value to convert.
		/// </param>
		/// <returns>
		/// An unsigned integer representing the UNIX time value that corresponds to <paramref name="dateTime"/>.
		/// </returns>
		/// <remarks>
		/// If <paramref name="dateTime"/> is earlier than 1/1/1970, zero is returned.
		/// </remarks>
		public static uint ToUnixDateTime(DateTime dateTime)
		{
			long ms = dateTime.ToFileTime();

			// Times before the Unix epoch clamp to 0 instead of going negative.
			if(ms < 116444736000000000L)
				return 0;

			ms -= 116444736000000000L;
			ms /= 10000000L;

			// Times past 2106 are truncated to the low 32 bits and wrap around.
			return (uint)(ms & 0xffffffff);
		}
	}
}
