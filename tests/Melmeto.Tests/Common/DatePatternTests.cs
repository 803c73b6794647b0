/*
 * Checks each kind of algorithmic date as a DatePattern's schedule: one theory row per algorithm
 * gives a date that should apply, one that should not, the text ToString must give and the
 * validity IsValid must report. Reasons from the pattern's ApplicabilityCheck event are gathered
 * to show the checks explain themselves. The facts cover a zero interval, dates before the range
 * starts and the default pattern of a new policy.
 */
using System;
using System.Collections.Generic;
using Melmeto.Common.DatePatterns;
using Melmeto.Common.DatePatterns.Algorithms;
using Xunit;

namespace Melmeto.Tests.Common
{
	public class DatePatternTests
	{
		/// <summary>
		/// A range given only its start, taken as open-ended from the first day of the year.
		/// </summary>
		private static readonly DateRange From2024 = new DateRange(new DateTime(2024, 1, 1));

		/// <summary>
		/// Gives each algorithm its own clone of the range instead of the shared field; returning T
		/// keeps the algorithm's own type for further setup.
		/// </summary>
		private static T Starting2024<T>(T algorithm) where T : AlgorithmicDate
		{
			algorithm.AlgorithmRange = (DateRange)From2024.Clone();
			return algorithm;
		}

		public static IEnumerable<object[]> Algorithms()
		{
			// algorithm, a date it applies to, a date it does not, its description, its validity
			yield return new object[] { new Daily_EveryNDays(From2024, 3, TimeSpan.FromDays(1)), new DateTime(2024, 1, 7), new DateTime(2024, 1, 8), "daily, every 3 day(s)", ValidityState.Valid };
			yield return new object[] { Starting2024(new Daily_EveryWeekday()), new DateTime(2024, 1, 8), new DateTime(2024, 1, 6), "daily, every weekday", ValidityState.Valid };
			yield return new object[] { Starting2024(new Daily_EveryWeekendDay()), new DateTime(2024, 1, 6), new DateTime(2024, 1, 8), "daily, every weekend day", ValidityState.Valid };
			// The day flags start at Sunday, so indexes 1 and 3 mean Monday and Wednesday, as the
			// expected text says; the missed Wednesday falls in the off week of the two-week
			// cycle.
			var weekly = Starting2024(new Weekly_EveryNWeeksOn { NWeeks = 2, ValidOnDay = new[] { false, true, false, true, false, false, false } });
			yield return new object[] { weekly, new DateTime(2024, 1, 17), new DateTime(2024, 1, 10), "weekly, every 2 week(s) on Monday and Wednesday", ValidityState.Valid };
			yield return new object[] { new Monthly_Cardinal(From2024, 15, 2, TimeSpan.FromDays(1)), new DateTime(2024, 3, 15), new DateTime(2024, 2, 15), "monthly, on day 15 of every 2 month(s)", ValidityState.Valid };
			// Day 31 of every month is expected to validate only with a warning, while April 31
			// below, a day April never has, is invalid and has no date to apply to, so its hit is
			// null.
			yield return new object[] { new Monthly_Cardinal(From2024, 31, 1, TimeSpan.FromDays(1)), new DateTime(2024, 1, 31), new DateTime(2024, 1, 30), "monthly, on day 31 of every 1 month(s)", ValidityState.Warning };
			var monthly = Starting2024(new Monthly_Ordinal());
			monthly.OrdinalDayOfMonth.Ordinal = Ordinal.last;
			monthly.OrdinalDayOfMonth.OrdinalDay = OrdinalDay.Friday;
			yield return new object[] { monthly, new DateTime(2024, 5, 31), new DateTime(2024, 5, 24), "monthly, on the last Friday of every 1 month(s)", ValidityState.Valid };
			yield return new object[] { Starting2024(new Yearly_Cardinal { Month = 12, Day = 25 }), new DateTime(2024, 12, 25), new DateTime(2024, 12, 24), "yearly, every Dec 25", ValidityState.Valid };
			yield return new object[] { Starting2024(new Yearly_Cardinal { Month = 4, Day = 31 }), null, new DateTime(2024, 4, 30), "yearly, every Apr 31", ValidityState.Invalid };
			var yearly = Starting2024(new Yearly_Ordinal());
			yearly.OrdinalDayOfMonth.Month = 11;
			yearly.OrdinalDayOfMonth.Ordinal = Ordinal.fouth;
			yearly.OrdinalDayOfMonth.OrdinalDay = OrdinalDay.Thursday;
			yield return new object[] { yearly, new DateTime(2024, 11, 28), new DateTime(2024, 11, 21), "yearly, on the fouth Thursday of Nov", ValidityState.Valid };
		}

		[Theory]
		[MemberData(nameof(Algorithms))]
		public void EachAlgorithmMatchesItsDatesAndDescribesItself(AlgorithmicDate algorithm, DateTime? hit, DateTime miss, string description, ValidityState validity)
		{
			var pattern = new DatePattern { DateSchedule = algorithm };
			var reasons = new List<string>();
			pattern.ApplicabilityCheck += (sender, e) => reasons.Add(e.Reason);

			if (hit.HasValue)
				Assert.True(pattern.IsApplicable(hit.Value.AddHours(10)), description + " should apply on " + hit);
			Assert.False(pattern.IsApplicable(miss.AddHours(10)), description + " should not apply on " + miss);
			// At least one of the checks above must have raised the event with a reason.
			Assert.NotEmpty(reasons);
			Assert.Equal(description, algorithm.ToString());
			Assert.Equal(validity, pattern.IsValid(null));
		}

		/// <summary>An interval of zero would divide by zero in the hit test, so validation refuses it.</summary>
		[Fact]
		public void AnIntervalOfZeroIsInvalid()
		{
			var algorithms = new AlgorithmicDate[]
			{
				Starting2024(new Weekly_EveryNWeeksOn { NWeeks = 0 }),
				new Daily_EveryNDays(From2024, 0, TimeSpan.FromDays(1)),
				new Monthly_Cardinal(From2024, 15, 0, TimeSpan.FromDays(1)),
				Starting2024(new Monthly_Ordinal { NMonths = 0 }),
			};
			// Each algorithm is validated in a fresh pattern, so one invalid row cannot hide
			// another.
			Assert.All(algorithms, algorithm => Assert.Equal(ValidityState.Invalid, new DatePattern { DateSchedule = algorithm }.IsValid(null)));
		}

		[Fact]
		public void NothingAppliesBeforeTheRangeStarts()
		{
			var pattern = new DatePattern { DateSchedule = Starting2024(new Daily_EveryWeekday()) };
			// The range starts with the new year, so a weekday in the last days of the year before
			// is refused while a weekday just after the start applies.
			Assert.False(pattern.IsApplicable(new DateTime(2023, 12, 29, 10, 0, 0)));
			Assert.True(pattern.IsApplicable(new DateTime(2024, 1, 2, 10, 0, 0)));
		}

		/// <summary>A new policy's default pattern (its schedule's range starts today) says why yesterday does not apply.</summary>
		[Fact]
		public void DefaultPatternGivesTheReasonADateBeforeItsRangeDoesNotApply()
		{
			// A new pattern is built with no schedule set; the test relies on its default
			// schedule's range starting today, so yesterday must fail with a reason naming the
			// range start.
			var pattern = new DatePattern();
			var reasons = new List<string>();
			pattern.ApplicabilityCheck += (sender, e) => reasons.Add(e.Reason);

			Assert.False(pattern.IsApplicable(DateTime.Now.Date.AddDays(-1).AddHours(10)));
			Assert.Contains(reasons, reason => reason.Contains("before the start of the range"));
		}
	}
}
