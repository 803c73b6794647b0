/*
 * Holds show flags for four operation states and a time range, and uses them to decide whether an
 * operation passes through Include. Each property setter first recomputes the cached restrictive
 * flag through SetRestrictiveState and then raises FilterChanged, so a handler reads an up-to-date
 * IsRestrictive. Include returns true at once when nothing is restricted. Otherwise it compares
 * the operation's Created time with RangeStart and RangeEnd, then checks the flag for its current
 * state. Both range bounds are computed from the clock on every read, so a relative range such as
 * LastHour moves forward over time.
 */
using System;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Diagnostics;
using Melmeto.Diagnostics.Obsolete;

namespace Melmeto.Diagnostics
{
/// <summary>
	/// Provides a description to the filter state for a given operation
	/// </summary>
	[ Serializable ]
	public class OperationFilter
	{
		#region Internal data
		public enum enumRange
		{
			[EnumDescription("Last 10 seconds")]Last10Secs,
			[EnumDescription("Last 10 minutes")]Last10Mins,
			[EnumDescription("Today")]Today,
			[EnumDescription("Yesterday")]Yesterday,
			[EnumDescription("Last hour")]LastHour,
			[EnumDescription("Last week")]LastWeek,
			[EnumDescription("Last month")]LastMonth,
			[EnumDescription("Last year")]LastYear,
			[EnumDescription("All")]All,
		}
		#endregion // Internal data

		#region Construct & destruct
		public OperationFilter()
		{
		}
		#endregion // Construct & destruct

		#region Private fields
		private bool m_fShowStarted = true;
		private bool m_fShowCompleted = true;
		private bool m_fShowWarnings = true;
		private bool m_fShowErrors = true;
		/// <summary>
		/// With every show flag true and the range All, a new filter is non-restrictive and
		/// includes everything.
		/// </summary>
		private enumRange m_Range = enumRange.All;
		private bool m_fRestrictive = false;
		#endregion // Private fields

		#region Public events

		/// <summary>
		/// Each property assignment recomputes the restriction and would raise FilterChanged, but
		/// the new object has no subscribers yet, and the subscribers of other are not copied.
		/// </summary>
		public OperationFilter(OperationFilter other)
		{
			// Copy over the new information
			ShowStarted = other.ShowStarted;
			ShowWarnings = other.ShowWarnings;
			ShowErrors = other.ShowErrors;
			ShowCompleted = other.ShowCompleted;
			Range = other.Range;
			
			m_fRestrictive = other.m_fRestrictive;
		}

		public delegate void ChangedHandler(object sender, FilterChangedEventArgs args);
		public event ChangedHandler FilterChanged;

		#endregion // Public events

		#region Public Properties
		public bool ShowStarted
		{
			get {return m_fShowStarted;}
			// FilterChanged is raised on every assignment, even when the value does not change.
			set {m_fShowStarted = value;SetRestrictiveState();if (FilterChanged!=null) FilterChanged(this,new FilterChangedEventArgs());}
		}

		public bool ShowCompleted
		{
			get {return m_fShowCompleted;}
			set {m_fShowCompleted = value;SetRestrictiveState();if (FilterChanged!=null) FilterChanged(this,new FilterChangedEventArgs());}
		}

		public bool ShowWarnings
		{
			get {return m_fShowWarnings;}
			set {m_fShowWarnings = value;SetRestrictiveState();if (FilterChanged!=null) FilterChanged(this,new FilterChangedEventArgs());}
		}

		public bool ShowErrors
		{
			get {return m_fShowErrors;}
			set {m_fShowErrors = value;SetRestrictiveState();if (FilterChanged!=null) FilterChanged(this,new FilterChangedEventArgs());}
		}

		public enumRange Range
		{
			get {return m_Range;}
			set {m_Range = value;SetRestrictiveState();if (FilterChanged!=null) FilterChanged(this,new FilterChangedEventArgs());}
		}

		/// <summary>
		/// The start is inclusive: an operation created exactly at RangeStart passes, because only
		/// RangeStart &gt; Created excludes it.
		/// </summary>
		public DateTime RangeStart
		{
			get
			{
				switch(Range)
				{
					case enumRange.All:					
						return DateTime.MinValue;
					case enumRange.Today:
						return DateTime.Today;
					case enumRange.Yesterday:
						return DateTime.Today.AddDays(-1);
					// Ranges measured in hours, minutes or seconds count back from Now, while
					// day-based ranges count from midnight, so LastWeek starts at midnight seven
					// days ago rather than exactly 168 hours back.
					case enumRange.LastHour: 
						return DateTime.Now.AddHours(-1);
					case enumRange.LastWeek: 
						return DateTime.Today.AddDays(-7);
					case enumRange.LastMonth:
						return DateTime.Today.AddMonths(-1);
					case enumRange.LastYear:
						return DateTime.Today.AddYears(-1);
					case enumRange.Last10Secs:
						return DateTime.Now.AddSeconds(-10);
					case enumRange.Last10Mins:
						return DateTime.Now.AddMinutes(-10);
				}

				// Reached only for a value outside the declared enum members, which then behaves
				// like All.
				return DateTime.MinValue;
			}
		}

		public DateTime RangeEnd
		{
			get
			{
				switch(Range)
				{
					case enumRange.Yesterday:
						return DateTime.Today;
				}

				// The end is exclusive. Only Yesterday has a closed end, which gives the interval
				// from yesterday's midnight up to but not including today's midnight.
				return DateTime.MaxValue;
			}
		}


		public bool IsRestrictive
		{
			get {return m_fRestrictive;}
		}
		#endregion // Public Properties

		#region Private methods
		private bool ShouldOperationBeIncluded(Operation item)
		{
			// If the data is not restrictive then don't even go any further
			if (IsRestrictive == false)
				return true;

			// Check for range settings
			if (RangeStart > item.Created) return false;
			if (RangeEnd <= item.Created) return false;

			// Check for state settings
			switch (item.CurrentState)
			{
				case Operation.State.Started:
					if (ShowStarted == false) return false;break;  
				case Operation.State.Warning:
					if (ShowWarnings == false) return false;break;
				case Operation.State.Error:
					if (ShowErrors == false) return false;break;
				case Operation.State.Complete:
					if (ShowCompleted == false) return false;break;
			}		
			
			return true;
		}


		private void SetRestrictiveState()
		{
			// The filter starts as non-restrictive so that it includes everything
			// If any item fails to meet the criteria then the filter is restrictive
			m_fRestrictive = false;

			if (ShowCompleted == false)
				m_fRestrictive = true;
			if (ShowErrors == false)
				m_fRestrictive = true;
			if (ShowStarted == false)
				m_fRestrictive = true;
			if (ShowWarnings == false)
				m_fRestrictive = true;
			if (Range != enumRange.All)
				m_fRestrictive = true;
		}
		#endregion // Private methods

		#region Public methods
		public bool Include(Operation item)
		{
			return ShouldOperationBeIncluded(item);
		}
		#endregion // Public methods		

	}
}
