/*
 * Stores one persisted row of image-screening counters per sender and lets callers read any
 * counter by period. Each counter is a plain int field behind a property whose setter goes through
 * SetPropertyValue, so writes are tracked by the XPO session the object was built with and are
 * saved when that session commits. Callers read a counter through one of eight Get methods. Each
 * takes a MessageStatisticPeriod and switches to the matching property, falling back to the
 * last-year counter for any value it does not list. The display name is worked out on each read,
 * from the attached MailUser's directory entry when there is one, otherwise from Sender.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;
using Melmeto.DirectoryServices.UI;
using Melmeto.Messaging;
using System.Runtime.CompilerServices;
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance
{
	/// <summary>
	/// Derives from XPLiteObject, the XPO base class without the optimistic-locking and
	/// deferred-deletion columns. Two sessions updating the same row are therefore not checked
	/// against a version field, and deleting an instance removes its row. The 80 counters form a
	/// grid of ten periods by eight categories: clean or suspect, sent or received, internal or
	/// external. Period is the outer grouping in the declarations below.
	/// </summary>
	public class MailStatistics : XPLiteObject
	{
		/// <summary>
		/// Backing field for the key. Reads return it directly, and writes go through
		/// SetPropertyValue so the session notices the change.
		/// </summary>
		int fID;

		/// <summary>
		/// [Key] without AutoGenerate means XPO does not assign the key itself. Whoever creates a
		/// new instance must set a unique ID before the session commits, because two new objects
		/// left at the default 0 would claim the same key.
		/// </summary>
		[Key]
		public int ID
		{
			get { return fID; }
			// SetPropertyValue stores the value and reports the change under the name passed as
			// its first argument. That string has to stay equal to the property name when a
			// property is renamed, here and in every setter below.
			set { SetPropertyValue<int>("ID", ref fID, value); }
		}
        /// <summary>
        /// Sender is the raw identifier the counters belong to, and it is what SenderDisplayName
        /// returns when no directory entry is linked. Nothing in this class checks it for null,
        /// empty or duplicate values across rows.
        /// </summary>
        string fSender;
		public string Sender
		{
			get { return fSender; }
			// SetPropertyValue compares the old and new values before recording a change.
			// Assigning the value a property already holds therefore leaves the object unmodified,
			// here and in every counter setter.
			set { SetPropertyValue<string>("Sender", ref fSender, value); }
		}

		/// <summary>
		/// First of the eight Today counters. Every period group below repeats the same eight in
		/// the same order: clean sent internal, clean sent external, clean received internal, clean
		/// received external, then the same four for suspect images.
		/// </summary>
		int fTodayCleanImagesSentInternal;
		public int TodayCleanImagesSentInternal
		{
			get { return fTodayCleanImagesSentInternal; }
			// Counters are plain int, so they reach at most int.MaxValue (2,147,483,647). The
			// setter accepts any int, including negative numbers, with no range check.
			set { SetPropertyValue<int>("TodayCleanImagesSentInternal", ref fTodayCleanImagesSentInternal, value); }
		}

		/// <summary>
		/// Internal and external are kept apart rather than as one total. A report of all clean
		/// images sent today therefore adds this to TodayCleanImagesSentInternal, for example 6
		/// external plus 4 internal gives 10.
		/// </summary>
		int fTodayCleanImagesSentExternal;
		public int TodayCleanImagesSentExternal
		{
			get { return fTodayCleanImagesSentExternal; }
			set { SetPropertyValue<int>("TodayCleanImagesSentExternal", ref fTodayCleanImagesSentExternal, value); }
		}

		/// <summary>
		/// Received counters are stored on the same sender row as the sent ones. This class only
		/// holds the number; which row a received image is booked against is decided by whatever
		/// code writes these properties.
		/// </summary>
		int fTodayCleanImagesReceivedInternal;
		public int TodayCleanImagesReceivedInternal
		{
			get { return fTodayCleanImagesReceivedInternal; }
			set { SetPropertyValue<int>("TodayCleanImagesReceivedInternal", ref fTodayCleanImagesReceivedInternal, value); }
		}

		/// <summary>
		/// Last clean counter for today. The day's clean total is the sum of the four clean Today
		/// properties, for example 2 + 4 + 1 + 3 = 10.
		/// </summary>
		int fTodayCleanImagesReceivedExternal;
		public int TodayCleanImagesReceivedExternal
		{
			get { return fTodayCleanImagesReceivedExternal; }
			set { SetPropertyValue<int>("TodayCleanImagesReceivedExternal", ref fTodayCleanImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Suspect counters mirror the clean ones one for one. A suspect share can be computed as
		/// suspect over clean plus suspect: 3 suspect and 9 clean sent internally today gives 3 /
		/// 12 = 25 percent.
		/// </summary>
		int fTodaySuspectImagesSentInternal;
		public int TodaySuspectImagesSentInternal
		{
			get { return fTodaySuspectImagesSentInternal; }
			set { SetPropertyValue<int>("TodaySuspectImagesSentInternal", ref fTodaySuspectImagesSentInternal, value); }
		}

		/// <summary>
		/// This class keeps no link between the internal and external counters. Any rule that one
		/// image lands in only one of them is enforced by the code that writes them.
		/// </summary>
		int fTodaySuspectImagesSentExternal;
		public int TodaySuspectImagesSentExternal
		{
			get { return fTodaySuspectImagesSentExternal; }
			set { SetPropertyValue<int>("TodaySuspectImagesSentExternal", ref fTodaySuspectImagesSentExternal, value); }
		}

		int fTodaySuspectImagesReceivedInternal;
		public int TodaySuspectImagesReceivedInternal
		{
			get { return fTodaySuspectImagesReceivedInternal; }
			set { SetPropertyValue<int>("TodaySuspectImagesReceivedInternal", ref fTodaySuspectImagesReceivedInternal, value); }
		}

		int fTodaySuspectImagesReceivedExternal;
		public int TodaySuspectImagesReceivedExternal
		{
			get { return fTodaySuspectImagesReceivedExternal; }
			set { SetPropertyValue<int>("TodaySuspectImagesReceivedExternal", ref fTodaySuspectImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Yesterday group, with the same eight categories as Today. It is stored independently,
		/// and nothing in this class moves Today's values into it, so any roll-over at the change
		/// of day is done by a caller writing these properties.
		/// </summary>
		int fYesterdayCleanImagesSentInternal;
		public int YesterdayCleanImagesSentInternal
		{
			get { return fYesterdayCleanImagesSentInternal; }
			set { SetPropertyValue<int>("YesterdayCleanImagesSentInternal", ref fYesterdayCleanImagesSentInternal, value); }
		}

		int fYesterdayCleanImagesSentExternal;
		public int YesterdayCleanImagesSentExternal
		{
			get { return fYesterdayCleanImagesSentExternal; }
			set { SetPropertyValue<int>("YesterdayCleanImagesSentExternal", ref fYesterdayCleanImagesSentExternal, value); }
		}

		int fYesterdayCleanImagesReceivedInternal;
		public int YesterdayCleanImagesReceivedInternal
		{
			get { return fYesterdayCleanImagesReceivedInternal; }
			set { SetPropertyValue<int>("YesterdayCleanImagesReceivedInternal", ref fYesterdayCleanImagesReceivedInternal, value); }
		}

		int fYesterdayCleanImagesReceivedExternal;
		public int YesterdayCleanImagesReceivedExternal
		{
			get { return fYesterdayCleanImagesReceivedExternal; }
			set { SetPropertyValue<int>("YesterdayCleanImagesReceivedExternal", ref fYesterdayCleanImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Suspect half of the Yesterday group, in the same order as the suspect Today counters.
		/// </summary>
		int fYesterdaySuspectImagesSentInternal;
		public int YesterdaySuspectImagesSentInternal
		{
			get { return fYesterdaySuspectImagesSentInternal; }
			set { SetPropertyValue<int>("YesterdaySuspectImagesSentInternal", ref fYesterdaySuspectImagesSentInternal, value); }
		}

		int fYesterdaySuspectImagesSentExternal;
		public int YesterdaySuspectImagesSentExternal
		{
			get { return fYesterdaySuspectImagesSentExternal; }
			set { SetPropertyValue<int>("YesterdaySuspectImagesSentExternal", ref fYesterdaySuspectImagesSentExternal, value); }
		}

		int fYesterdaySuspectImagesReceivedInternal;
		public int YesterdaySuspectImagesReceivedInternal
		{
			get { return fYesterdaySuspectImagesReceivedInternal; }
			set { SetPropertyValue<int>("YesterdaySuspectImagesReceivedInternal", ref fYesterdaySuspectImagesReceivedInternal, value); }
		}

		int fYesterdaySuspectImagesReceivedExternal;
		public int YesterdaySuspectImagesReceivedExternal
		{
			get { return fYesterdaySuspectImagesReceivedExternal; }
			set { SetPropertyValue<int>("YesterdaySuspectImagesReceivedExternal", ref fYesterdaySuspectImagesReceivedExternal, value); }
		}

		/// <summary>
		/// This-week group. Week, month, quarter and year counters are stored values, not sums of
		/// the daily ones. ThisWeekCleanImagesSentInternal is never recomputed from the Today and
		/// Yesterday counters and can differ from their total.
		/// </summary>
		int fThisWeekCleanImagesSentInternal;
		public int ThisWeekCleanImagesSentInternal
		{
			get { return fThisWeekCleanImagesSentInternal; }
			set { SetPropertyValue<int>("ThisWeekCleanImagesSentInternal", ref fThisWeekCleanImagesSentInternal, value); }
		}

		int fThisWeekCleanImagesSentExternal;
		public int ThisWeekCleanImagesSentExternal
		{
			get { return fThisWeekCleanImagesSentExternal; }
			set { SetPropertyValue<int>("ThisWeekCleanImagesSentExternal", ref fThisWeekCleanImagesSentExternal, value); }
		}

		int fThisWeekCleanImagesReceivedInternal;
		public int ThisWeekCleanImagesReceivedInternal
		{
			get { return fThisWeekCleanImagesReceivedInternal; }
			set { SetPropertyValue<int>("ThisWeekCleanImagesReceivedInternal", ref fThisWeekCleanImagesReceivedInternal, value); }
		}

		int fThisWeekCleanImagesReceivedExternal;
		public int ThisWeekCleanImagesReceivedExternal
		{
			get { return fThisWeekCleanImagesReceivedExternal; }
			set { SetPropertyValue<int>("ThisWeekCleanImagesReceivedExternal", ref fThisWeekCleanImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Suspect half of the this-week group, in the same sent-internal, sent-external,
		/// received-internal, received-external order as the clean half above.
		/// </summary>
		int fThisWeekSuspectImagesSentInternal;
		public int ThisWeekSuspectImagesSentInternal
		{
			get { return fThisWeekSuspectImagesSentInternal; }
			set { SetPropertyValue<int>("ThisWeekSuspectImagesSentInternal", ref fThisWeekSuspectImagesSentInternal, value); }
		}

		int fThisWeekSuspectImagesSentExternal;
		public int ThisWeekSuspectImagesSentExternal
		{
			get { return fThisWeekSuspectImagesSentExternal; }
			set { SetPropertyValue<int>("ThisWeekSuspectImagesSentExternal", ref fThisWeekSuspectImagesSentExternal, value); }
		}

		int fThisWeekSuspectImagesReceivedInternal;
		public int ThisWeekSuspectImagesReceivedInternal
		{
			get { return fThisWeekSuspectImagesReceivedInternal; }
			set { SetPropertyValue<int>("ThisWeekSuspectImagesReceivedInternal", ref fThisWeekSuspectImagesReceivedInternal, value); }
		}

		int fThisWeekSuspectImagesReceivedExternal;
		public int ThisWeekSuspectImagesReceivedExternal
		{
			get { return fThisWeekSuspectImagesReceivedExternal; }
			set { SetPropertyValue<int>("ThisWeekSuspectImagesReceivedExternal", ref fThisWeekSuspectImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Last-week group, returned by every Get method when it is passed
		/// MessageStatisticPeriod.LastWeek.
		/// </summary>
		int fLastWeekCleanImagesSentInternal;
		public int LastWeekCleanImagesSentInternal
		{
			get { return fLastWeekCleanImagesSentInternal; }
			set { SetPropertyValue<int>("LastWeekCleanImagesSentInternal", ref fLastWeekCleanImagesSentInternal, value); }
		}

		int fLastWeekCleanImagesSentExternal;
		public int LastWeekCleanImagesSentExternal
		{
			get { return fLastWeekCleanImagesSentExternal; }
			set { SetPropertyValue<int>("LastWeekCleanImagesSentExternal", ref fLastWeekCleanImagesSentExternal, value); }
		}

		int fLastWeekCleanImagesReceivedInternal;
		public int LastWeekCleanImagesReceivedInternal
		{
			get { return fLastWeekCleanImagesReceivedInternal; }
			set { SetPropertyValue<int>("LastWeekCleanImagesReceivedInternal", ref fLastWeekCleanImagesReceivedInternal, value); }
		}

		int fLastWeekCleanImagesReceivedExternal;
		public int LastWeekCleanImagesReceivedExternal
		{
			get { return fLastWeekCleanImagesReceivedExternal; }
			set { SetPropertyValue<int>("LastWeekCleanImagesReceivedExternal", ref fLastWeekCleanImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Suspect half of the last-week group.
		/// </summary>
		int fLastWeekSuspectImagesSentInternal;
		public int LastWeekSuspectImagesSentInternal
		{
			get { return fLastWeekSuspectImagesSentInternal; }
			set { SetPropertyValue<int>("LastWeekSuspectImagesSentInternal", ref fLastWeekSuspectImagesSentInternal, value); }
		}

		int fLastWeekSuspectImagesSentExternal;
		public int LastWeekSuspectImagesSentExternal
		{
			get { return fLastWeekSuspectImagesSentExternal; }
			set { SetPropertyValue<int>("LastWeekSuspectImagesSentExternal", ref fLastWeekSuspectImagesSentExternal, value); }
		}

		int fLastWeekSuspectImagesReceivedInternal;
		public int LastWeekSuspectImagesReceivedInternal
		{
			get { return fLastWeekSuspectImagesReceivedInternal; }
			set { SetPropertyValue<int>("LastWeekSuspectImagesReceivedInternal", ref fLastWeekSuspectImagesReceivedInternal, value); }
		}

		int fLastWeekSuspectImagesReceivedExternal;
		public int LastWeekSuspectImagesReceivedExternal
		{
			get { return fLastWeekSuspectImagesReceivedExternal; }
			set { SetPropertyValue<int>("LastWeekSuspectImagesReceivedExternal", ref fLastWeekSuspectImagesReceivedExternal, value); }
		}

		/// <summary>
		/// This-month group. Each property here is a separate persisted member, so adding or
		/// removing one changes the shape of the object as XPO maps it to storage.
		/// </summary>
		int fThisMonthCleanImagesSentInternal;
		public int ThisMonthCleanImagesSentInternal
		{
			get { return fThisMonthCleanImagesSentInternal; }
			set { SetPropertyValue<int>("ThisMonthCleanImagesSentInternal", ref fThisMonthCleanImagesSentInternal, value); }
		}

		int fThisMonthCleanImagesSentExternal;
		public int ThisMonthCleanImagesSentExternal
		{
			get { return fThisMonthCleanImagesSentExternal; }
			set { SetPropertyValue<int>("ThisMonthCleanImagesSentExternal", ref fThisMonthCleanImagesSentExternal, value); }
		}

		int fThisMonthCleanImagesReceivedInternal;
		public int ThisMonthCleanImagesReceivedInternal
		{
			get { return fThisMonthCleanImagesReceivedInternal; }
			set { SetPropertyValue<int>("ThisMonthCleanImagesReceivedInternal", ref fThisMonthCleanImagesReceivedInternal, value); }
		}

		int fThisMonthCleanImagesReceivedExternal;
		public int ThisMonthCleanImagesReceivedExternal
		{
			get { return fThisMonthCleanImagesReceivedExternal; }
			set { SetPropertyValue<int>("ThisMonthCleanImagesReceivedExternal", ref fThisMonthCleanImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Suspect half of the this-month group.
		/// </summary>
		int fThisMonthSuspectImagesSentInternal;
		public int ThisMonthSuspectImagesSentInternal
		{
			get { return fThisMonthSuspectImagesSentInternal; }
			set { SetPropertyValue<int>("ThisMonthSuspectImagesSentInternal", ref fThisMonthSuspectImagesSentInternal, value); }
		}

		int fThisMonthSuspectImagesSentExternal;
		public int ThisMonthSuspectImagesSentExternal
		{
			get { return fThisMonthSuspectImagesSentExternal; }
			set { SetPropertyValue<int>("ThisMonthSuspectImagesSentExternal", ref fThisMonthSuspectImagesSentExternal, value); }
		}

		int fThisMonthSuspectImagesReceivedInternal;
		public int ThisMonthSuspectImagesReceivedInternal
		{
			get { return fThisMonthSuspectImagesReceivedInternal; }
			set { SetPropertyValue<int>("ThisMonthSuspectImagesReceivedInternal", ref fThisMonthSuspectImagesReceivedInternal, value); }
		}

		int fThisMonthSuspectImagesReceivedExternal;
		public int ThisMonthSuspectImagesReceivedExternal
		{
			get { return fThisMonthSuspectImagesReceivedExternal; }
			set { SetPropertyValue<int>("ThisMonthSuspectImagesReceivedExternal", ref fThisMonthSuspectImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Last-month group, returned for MessageStatisticPeriod.LastMonth.
		/// </summary>
		int fLastMonthCleanImagesSentInternal;
		public int LastMonthCleanImagesSentInternal
		{
			get { return fLastMonthCleanImagesSentInternal; }
			set { SetPropertyValue<int>("LastMonthCleanImagesSentInternal", ref fLastMonthCleanImagesSentInternal, value); }
		}

		int fLastMonthCleanImagesSentExternal;
		public int LastMonthCleanImagesSentExternal
		{
			get { return fLastMonthCleanImagesSentExternal; }
			set { SetPropertyValue<int>("LastMonthCleanImagesSentExternal", ref fLastMonthCleanImagesSentExternal, value); }
		}

		int fLastMonthCleanImagesReceivedInternal;
		public int LastMonthCleanImagesReceivedInternal
		{
			get { return fLastMonthCleanImagesReceivedInternal; }
			set { SetPropertyValue<int>("LastMonthCleanImagesReceivedInternal", ref fLastMonthCleanImagesReceivedInternal, value); }
		}

		int fLastMonthCleanImagesReceivedExternal;
		public int LastMonthCleanImagesReceivedExternal
		{
			get { return fLastMonthCleanImagesReceivedExternal; }
			set { SetPropertyValue<int>("LastMonthCleanImagesReceivedExternal", ref fLastMonthCleanImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Suspect half of the last-month group.
		/// </summary>
		int fLastMonthSuspectImagesSentInternal;
		public int LastMonthSuspectImagesSentInternal
		{
			get { return fLastMonthSuspectImagesSentInternal; }
			set { SetPropertyValue<int>("LastMonthSuspectImagesSentInternal", ref fLastMonthSuspectImagesSentInternal, value); }
		}

		int fLastMonthSuspectImagesSentExternal;
		public int LastMonthSuspectImagesSentExternal
		{
			get { return fLastMonthSuspectImagesSentExternal; }
			set { SetPropertyValue<int>("LastMonthSuspectImagesSentExternal", ref fLastMonthSuspectImagesSentExternal, value); }
		}

		int fLastMonthSuspectImagesReceivedInternal;
		public int LastMonthSuspectImagesReceivedInternal
		{
			get { return fLastMonthSuspectImagesReceivedInternal; }
			set { SetPropertyValue<int>("LastMonthSuspectImagesReceivedInternal", ref fLastMonthSuspectImagesReceivedInternal, value); }
		}

		int fLastMonthSuspectImagesReceivedExternal;
		public int LastMonthSuspectImagesReceivedExternal
		{
			get { return fLastMonthSuspectImagesReceivedExternal; }
			set { SetPropertyValue<int>("LastMonthSuspectImagesReceivedExternal", ref fLastMonthSuspectImagesReceivedExternal, value); }
		}

		/// <summary>
		/// This-quarter group, returned for MessageStatisticPeriod.ThisQuarter.
		/// </summary>
		int fThisQuarterCleanImagesSentInternal;
		public int ThisQuarterCleanImagesSentInternal
		{
			get { return fThisQuarterCleanImagesSentInternal; }
			set { SetPropertyValue<int>("ThisQuarterCleanImagesSentInternal", ref fThisQuarterCleanImagesSentInternal, value); }
		}

		int fThisQuarterCleanImagesSentExternal;
		public int ThisQuarterCleanImagesSentExternal
		{
			get { return fThisQuarterCleanImagesSentExternal; }
			set { SetPropertyValue<int>("ThisQuarterCleanImagesSentExternal", ref fThisQuarterCleanImagesSentExternal, value); }
		}

		int fThisQuarterCleanImagesReceivedInternal;
		public int ThisQuarterCleanImagesReceivedInternal
		{
			get { return fThisQuarterCleanImagesReceivedInternal; }
			set { SetPropertyValue<int>("ThisQuarterCleanImagesReceivedInternal", ref fThisQuarterCleanImagesReceivedInternal, value); }
		}

		int fThisQuarterCleanImagesReceivedExternal;
		public int ThisQuarterCleanImagesReceivedExternal
		{
			get { return fThisQuarterCleanImagesReceivedExternal; }
			set { SetPropertyValue<int>("ThisQuarterCleanImagesReceivedExternal", ref fThisQuarterCleanImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Suspect half of the this-quarter group.
		/// </summary>
		int fThisQuarterSuspectImagesSentInternal;
		public int ThisQuarterSuspectImagesSentInternal
		{
			get { return fThisQuarterSuspectImagesSentInternal; }
			set { SetPropertyValue<int>("ThisQuarterSuspectImagesSentInternal", ref fThisQuarterSuspectImagesSentInternal, value); }
		}

		int fThisQuarterSuspectImagesSentExternal;
		public int ThisQuarterSuspectImagesSentExternal
		{
			get { return fThisQuarterSuspectImagesSentExternal; }
			set { SetPropertyValue<int>("ThisQuarterSuspectImagesSentExternal", ref fThisQuarterSuspectImagesSentExternal, value); }
		}

		int fThisQuarterSuspectImagesReceivedInternal;
		public int ThisQuarterSuspectImagesReceivedInternal
		{
			get { return fThisQuarterSuspectImagesReceivedInternal; }
			set { SetPropertyValue<int>("ThisQuarterSuspectImagesReceivedInternal", ref fThisQuarterSuspectImagesReceivedInternal, value); }
		}

		int fThisQuarterSuspectImagesReceivedExternal;
		public int ThisQuarterSuspectImagesReceivedExternal
		{
			get { return fThisQuarterSuspectImagesReceivedExternal; }
			set { SetPropertyValue<int>("ThisQuarterSuspectImagesReceivedExternal", ref fThisQuarterSuspectImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Last-quarter group, returned for MessageStatisticPeriod.LastQuarter.
		/// </summary>
		int fLastQuarterCleanImagesSentInternal;
		public int LastQuarterCleanImagesSentInternal
		{
			get { return fLastQuarterCleanImagesSentInternal; }
			set { SetPropertyValue<int>("LastQuarterCleanImagesSentInternal", ref fLastQuarterCleanImagesSentInternal, value); }
		}

		int fLastQuarterCleanImagesSentExternal;
		public int LastQuarterCleanImagesSentExternal
		{
			get { return fLastQuarterCleanImagesSentExternal; }
			set { SetPropertyValue<int>("LastQuarterCleanImagesSentExternal", ref fLastQuarterCleanImagesSentExternal, value); }
		}

		int fLastQuarterCleanImagesReceivedInternal;
		public int LastQuarterCleanImagesReceivedInternal
		{
			get { return fLastQuarterCleanImagesReceivedInternal; }
			set { SetPropertyValue<int>("LastQuarterCleanImagesReceivedInternal", ref fLastQuarterCleanImagesReceivedInternal, value); }
		}

		int fLastQuarterCleanImagesReceivedExternal;
		public int LastQuarterCleanImagesReceivedExternal
		{
			get { return fLastQuarterCleanImagesReceivedExternal; }
			set { SetPropertyValue<int>("LastQuarterCleanImagesReceivedExternal", ref fLastQuarterCleanImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Suspect half of the last-quarter group.
		/// </summary>
		int fLastQuarterSuspectImagesSentInternal;
		public int LastQuarterSuspectImagesSentInternal
		{
			get { return fLastQuarterSuspectImagesSentInternal; }
			set { SetPropertyValue<int>("LastQuarterSuspectImagesSentInternal", ref fLastQuarterSuspectImagesSentInternal, value); }
		}

		int fLastQuarterSuspectImagesSentExternal;
		public int LastQuarterSuspectImagesSentExternal
		{
			get { return fLastQuarterSuspectImagesSentExternal; }
			set { SetPropertyValue<int>("LastQuarterSuspectImagesSentExternal", ref fLastQuarterSuspectImagesSentExternal, value); }
		}

		int fLastQuarterSuspectImagesReceivedInternal;
		public int LastQuarterSuspectImagesReceivedInternal
		{
			get { return fLastQuarterSuspectImagesReceivedInternal; }
			set { SetPropertyValue<int>("LastQuarterSuspectImagesReceivedInternal", ref fLastQuarterSuspectImagesReceivedInternal, value); }
		}

		int fLastQuarterSuspectImagesReceivedExternal;
		public int LastQuarterSuspectImagesReceivedExternal
		{
			get { return fLastQuarterSuspectImagesReceivedExternal; }
			set { SetPropertyValue<int>("LastQuarterSuspectImagesReceivedExternal", ref fLastQuarterSuspectImagesReceivedExternal, value); }
		}

		/// <summary>
		/// This-year group, returned for MessageStatisticPeriod.ThisYear.
		/// </summary>
		int fThisYearCleanImagesSentInternal;
		public int ThisYearCleanImagesSentInternal
		{
			get { return fThisYearCleanImagesSentInternal; }
			set { SetPropertyValue<int>("ThisYearCleanImagesSentInternal", ref fThisYearCleanImagesSentInternal, value); }
		}

		int fThisYearCleanImagesSentExternal;
		public int ThisYearCleanImagesSentExternal
		{
			get { return fThisYearCleanImagesSentExternal; }
			set { SetPropertyValue<int>("ThisYearCleanImagesSentExternal", ref fThisYearCleanImagesSentExternal, value); }
		}

		int fThisYearCleanImagesReceivedInternal;
		public int ThisYearCleanImagesReceivedInternal
		{
			get { return fThisYearCleanImagesReceivedInternal; }
			set { SetPropertyValue<int>("ThisYearCleanImagesReceivedInternal", ref fThisYearCleanImagesReceivedInternal, value); }
		}

		int fThisYearCleanImagesReceivedExternal;
		public int ThisYearCleanImagesReceivedExternal
		{
			get { return fThisYearCleanImagesReceivedExternal; }
			set { SetPropertyValue<int>("ThisYearCleanImagesReceivedExternal", ref fThisYearCleanImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Suspect half of the this-year group.
		/// </summary>
		int fThisYearSuspectImagesSentInternal;
		public int ThisYearSuspectImagesSentInternal
		{
			get { return fThisYearSuspectImagesSentInternal; }
			set { SetPropertyValue<int>("ThisYearSuspectImagesSentInternal", ref fThisYearSuspectImagesSentInternal, value); }
		}

		int fThisYearSuspectImagesSentExternal;
		public int ThisYearSuspectImagesSentExternal
		{
			get { return fThisYearSuspectImagesSentExternal; }
			set { SetPropertyValue<int>("ThisYearSuspectImagesSentExternal", ref fThisYearSuspectImagesSentExternal, value); }
		}

		int fThisYearSuspectImagesReceivedInternal;
		public int ThisYearSuspectImagesReceivedInternal
		{
			get { return fThisYearSuspectImagesReceivedInternal; }
			set { SetPropertyValue<int>("ThisYearSuspectImagesReceivedInternal", ref fThisYearSuspectImagesReceivedInternal, value); }
		}

		int fThisYearSuspectImagesReceivedExternal;
		public int ThisYearSuspectImagesReceivedExternal
		{
			get { return fThisYearSuspectImagesReceivedExternal; }
			set { SetPropertyValue<int>("ThisYearSuspectImagesReceivedExternal", ref fThisYearSuspectImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Last-year group. Every Get method also returns these counters for a period value it does
		/// not name, so they act as the fallback as well as the last-year figures.
		/// </summary>
		int fLastYearCleanImagesSentInternal;
		public int LastYearCleanImagesSentInternal
		{
			get { return fLastYearCleanImagesSentInternal; }
			set { SetPropertyValue<int>("LastYearCleanImagesSentInternal", ref fLastYearCleanImagesSentInternal, value); }
		}

		int fLastYearCleanImagesSentExternal;
		public int LastYearCleanImagesSentExternal
		{
			get { return fLastYearCleanImagesSentExternal; }
			set { SetPropertyValue<int>("LastYearCleanImagesSentExternal", ref fLastYearCleanImagesSentExternal, value); }
		}

		int fLastYearCleanImagesReceivedInternal;
		public int LastYearCleanImagesReceivedInternal
		{
			get { return fLastYearCleanImagesReceivedInternal; }
			set { SetPropertyValue<int>("LastYearCleanImagesReceivedInternal", ref fLastYearCleanImagesReceivedInternal, value); }
		}

		int fLastYearCleanImagesReceivedExternal;
		public int LastYearCleanImagesReceivedExternal
		{
			get { return fLastYearCleanImagesReceivedExternal; }
			set { SetPropertyValue<int>("LastYearCleanImagesReceivedExternal", ref fLastYearCleanImagesReceivedExternal, value); }
		}

		/// <summary>
		/// Suspect half of the last-year group and the last stored counters. The four below are
		/// also the default results of the four suspect Get methods.
		/// </summary>
		int fLastYearSuspectImagesSentInternal;
		public int LastYearSuspectImagesSentInternal
		{
			get { return fLastYearSuspectImagesSentInternal; }
			set { SetPropertyValue<int>("LastYearSuspectImagesSentInternal", ref fLastYearSuspectImagesSentInternal, value); }
		}

		int fLastYearSuspectImagesSentExternal;
		public int LastYearSuspectImagesSentExternal
		{
			get { return fLastYearSuspectImagesSentExternal; }
			set { SetPropertyValue<int>("LastYearSuspectImagesSentExternal", ref fLastYearSuspectImagesSentExternal, value); }
		}

		int fLastYearSuspectImagesReceivedInternal;
		public int LastYearSuspectImagesReceivedInternal
		{
			get { return fLastYearSuspectImagesReceivedInternal; }
			set { SetPropertyValue<int>("LastYearSuspectImagesReceivedInternal", ref fLastYearSuspectImagesReceivedInternal, value); }
		}

		int fLastYearSuspectImagesReceivedExternal;
		public int LastYearSuspectImagesReceivedExternal
		{
			get { return fLastYearSuspectImagesReceivedExternal; }
			set { SetPropertyValue<int>("LastYearSuspectImagesReceivedExternal", ref fLastYearSuspectImagesReceivedExternal, value); }
		}

		/// <summary>
		/// MailUser is an auto-property, so assigning it bypasses SetPropertyValue and raises no
		/// change notification. It is the only source SenderDisplayName uses for a directory-based
		/// name.
		/// </summary>
		public MailUser MailUser{ get; set; }
        /// <summary>
        /// Has no setter and is computed on every access. It always reflects the current MailUser
        /// and Sender instead of a stored copy.
        /// </summary>
        public string SenderDisplayName
        {
            get
            {
                // Both MailUser and its DirectoryEntry must be non-null before a
                // LocalDirectoryEntryPresentation is built. The && short-circuits, so
                // DirectoryEntry is never read when MailUser is null. If either is missing the raw
                // Sender is returned, which is null when Sender was never set.
                return MailUser != null && MailUser.DirectoryEntry != null
                    ? new LocalDirectoryEntryPresentation(MailUser.DirectoryEntry).Name : Sender;
            }
        }
		/// <summary>
		/// XPO creates persistent objects through this constructor, both for new instances and when
		/// loading rows. The object belongs to the given session, and its changes are saved only
		/// through that session.
		/// </summary>
		public MailStatistics(Session session)
			: base(session)
		{
		}

		/// <summary>
		/// Maps a period to the clean, sent, internal counter. Each named period has its own case,
		/// and LastYear shares the default branch, so a value not named in the cases returns
		/// LastYearCleanImagesSentInternal instead of throwing.
		/// </summary>
		public int GetCleanImagesSentInternal(MessageStatisticPeriod period)
		{
			// Example: with ThisQuarterCleanImagesSentInternal at 42, passing
			// MessageStatisticPeriod.ThisQuarter reaches that case and returns 42 without reading
			// any other counter.
			switch (period)
			{
				case MessageStatisticPeriod.Today:
					return TodayCleanImagesSentInternal;
				case MessageStatisticPeriod.Yesterday:
					return YesterdayCleanImagesSentInternal;
				case MessageStatisticPeriod.ThisWeek:
					return ThisWeekCleanImagesSentInternal;
				case MessageStatisticPeriod.LastWeek:
					return LastWeekCleanImagesSentInternal;
				case MessageStatisticPeriod.ThisMonth:
					return ThisMonthCleanImagesSentInternal;
				case MessageStatisticPeriod.LastMonth:
					return LastMonthCleanImagesSentInternal;
				case MessageStatisticPeriod.ThisQuarter:
					return ThisQuarterCleanImagesSentInternal;
				case MessageStatisticPeriod.LastQuarter:
					return LastQuarterCleanImagesSentInternal;
				case MessageStatisticPeriod.ThisYear:
					return ThisYearCleanImagesSentInternal;
				case MessageStatisticPeriod.LastYear:
				// LastYear falls through into default, so any period value without its own case
				// reads the last-year counter. A new period needs a case in all eight Get methods,
				// or it will report last year's numbers.
				default:
					return LastYearCleanImagesSentInternal;
			}
		}

		/// <summary>
		/// Same mapping as GetCleanImagesSentInternal, but for clean images sent externally. The
		/// eight Get methods differ only in which category of the period grid they read.
		/// </summary>
		public int GetCleanImagesSentExternal(MessageStatisticPeriod period)
		{
			switch (period)
			{
				case MessageStatisticPeriod.Today:
					return TodayCleanImagesSentExternal;
				case MessageStatisticPeriod.Yesterday:
					return YesterdayCleanImagesSentExternal;
				case MessageStatisticPeriod.ThisWeek:
					return ThisWeekCleanImagesSentExternal;
				case MessageStatisticPeriod.LastWeek:
					return LastWeekCleanImagesSentExternal;
				case MessageStatisticPeriod.ThisMonth:
					return ThisMonthCleanImagesSentExternal;
				case MessageStatisticPeriod.LastMonth:
					return LastMonthCleanImagesSentExternal;
				case MessageStatisticPeriod.ThisQuarter:
					return ThisQuarterCleanImagesSentExternal;
				case MessageStatisticPeriod.LastQuarter:
					return LastQuarterCleanImagesSentExternal;
				case MessageStatisticPeriod.ThisYear:
					return ThisYearCleanImagesSentExternal;
				case MessageStatisticPeriod.LastYear:
				default:
					return LastYearCleanImagesSentExternal;
			}
		}

		/// <summary>
		/// Clean received internal counter for a period. Like its siblings it only reads and never
		/// calls a setter, so calling it does not mark the object modified.
		/// </summary>
		public int GetCleanImagesReceivedInternal(MessageStatisticPeriod period)
		{
			switch (period)
			{
				case MessageStatisticPeriod.Today:
					return TodayCleanImagesReceivedInternal;
				case MessageStatisticPeriod.Yesterday:
					return YesterdayCleanImagesReceivedInternal;
				case MessageStatisticPeriod.ThisWeek:
					return ThisWeekCleanImagesReceivedInternal;
				case MessageStatisticPeriod.LastWeek:
					return LastWeekCleanImagesReceivedInternal;
				case MessageStatisticPeriod.ThisMonth:
					return ThisMonthCleanImagesReceivedInternal;
				case MessageStatisticPeriod.LastMonth:
					return LastMonthCleanImagesReceivedInternal;
				case MessageStatisticPeriod.ThisQuarter:
					return ThisQuarterCleanImagesReceivedInternal;
				case MessageStatisticPeriod.LastQuarter:
					return LastQuarterCleanImagesReceivedInternal;
				case MessageStatisticPeriod.ThisYear:
					return ThisYearCleanImagesReceivedInternal;
				case MessageStatisticPeriod.LastYear:
				default:
					return LastYearCleanImagesReceivedInternal;
			}
		}

		/// <summary>
		/// Clean received external counter for a period. Adding it to
		/// GetCleanImagesReceivedInternal for the same period gives all clean images received: 5
		/// internal and 7 external for LastMonth gives 12.
		/// </summary>
		public int GetCleanImagesReceivedExternal(MessageStatisticPeriod period)
		{
			switch (period)
			{
				case MessageStatisticPeriod.Today:
					return TodayCleanImagesReceivedExternal;
				case MessageStatisticPeriod.Yesterday:
					return YesterdayCleanImagesReceivedExternal;
				case MessageStatisticPeriod.ThisWeek:
					return ThisWeekCleanImagesReceivedExternal;
				case MessageStatisticPeriod.LastWeek:
					return LastWeekCleanImagesReceivedExternal;
				case MessageStatisticPeriod.ThisMonth:
					return ThisMonthCleanImagesReceivedExternal;
				case MessageStatisticPeriod.LastMonth:
					return LastMonthCleanImagesReceivedExternal;
				case MessageStatisticPeriod.ThisQuarter:
					return ThisQuarterCleanImagesReceivedExternal;
				case MessageStatisticPeriod.LastQuarter:
					return LastQuarterCleanImagesReceivedExternal;
				case MessageStatisticPeriod.ThisYear:
					return ThisYearCleanImagesReceivedExternal;
				case MessageStatisticPeriod.LastYear:
				default:
					return LastYearCleanImagesReceivedExternal;
			}
		}

		/// <summary>
		/// First of the four suspect getters and built the same way as the clean ones, so LastYear
		/// or an unnamed period returns LastYearSuspectImagesSentInternal.
		/// </summary>
		public int GetSuspectImagesSentInternal(MessageStatisticPeriod period)
		{
			switch (period)
			{
				case MessageStatisticPeriod.Today:
					return TodaySuspectImagesSentInternal;
				case MessageStatisticPeriod.Yesterday:
					return YesterdaySuspectImagesSentInternal;
				case MessageStatisticPeriod.ThisWeek:
					return ThisWeekSuspectImagesSentInternal;
				case MessageStatisticPeriod.LastWeek:
					return LastWeekSuspectImagesSentInternal;
				case MessageStatisticPeriod.ThisMonth:
					return ThisMonthSuspectImagesSentInternal;
				case MessageStatisticPeriod.LastMonth:
					return LastMonthSuspectImagesSentInternal;
				case MessageStatisticPeriod.ThisQuarter:
					return ThisQuarterSuspectImagesSentInternal;
				case MessageStatisticPeriod.LastQuarter:
					return LastQuarterSuspectImagesSentInternal;
				case MessageStatisticPeriod.ThisYear:
					return ThisYearSuspectImagesSentInternal;
				case MessageStatisticPeriod.LastYear:
				default:
					return LastYearSuspectImagesSentInternal;
			}
		}

		/// <summary>
		/// Suspect sent external counter for a period. Each branch returns a property getter, so
		/// the result is whatever this object holds in memory, including changes not yet committed
		/// in its session.
		/// </summary>
		public int GetSuspectImagesSentExternal(MessageStatisticPeriod period)
		{
			switch (period)
			{
				case MessageStatisticPeriod.Today:
					return TodaySuspectImagesSentExternal;
				case MessageStatisticPeriod.Yesterday:
					return YesterdaySuspectImagesSentExternal;
				case MessageStatisticPeriod.ThisWeek:
					return ThisWeekSuspectImagesSentExternal;
				case MessageStatisticPeriod.LastWeek:
					return LastWeekSuspectImagesSentExternal;
				case MessageStatisticPeriod.ThisMonth:
					return ThisMonthSuspectImagesSentExternal;
				case MessageStatisticPeriod.LastMonth:
					return LastMonthSuspectImagesSentExternal;
				case MessageStatisticPeriod.ThisQuarter:
					return ThisQuarterSuspectImagesSentExternal;
				case MessageStatisticPeriod.LastQuarter:
					return LastQuarterSuspectImagesSentExternal;
				case MessageStatisticPeriod.ThisYear:
					return ThisYearSuspectImagesSentExternal;
				case MessageStatisticPeriod.LastYear:
				default:
					return LastYearSuspectImagesSentExternal;
			}
		}

		/// <summary>
		/// Suspect received internal counter for a period, with the same ten-way mapping and
		/// last-year default as the other getters.
		/// </summary>
		public int GetSuspectImagesReceivedInternal(MessageStatisticPeriod period)
		{
			switch (period)
			{
				case MessageStatisticPeriod.Today:
					return TodaySuspectImagesReceivedInternal;
				case MessageStatisticPeriod.Yesterday:
					return YesterdaySuspectImagesReceivedInternal;
				case MessageStatisticPeriod.ThisWeek:
					return ThisWeekSuspectImagesReceivedInternal;
				case MessageStatisticPeriod.LastWeek:
					return LastWeekSuspectImagesReceivedInternal;
				case MessageStatisticPeriod.ThisMonth:
					return ThisMonthSuspectImagesReceivedInternal;
				case MessageStatisticPeriod.LastMonth:
					return LastMonthSuspectImagesReceivedInternal;
				case MessageStatisticPeriod.ThisQuarter:
					return ThisQuarterSuspectImagesReceivedInternal;
				case MessageStatisticPeriod.LastQuarter:
					return LastQuarterSuspectImagesReceivedInternal;
				case MessageStatisticPeriod.ThisYear:
					return ThisYearSuspectImagesReceivedInternal;
				case MessageStatisticPeriod.LastYear:
				default:
					return LastYearSuspectImagesReceivedInternal;
			}
		}

		/// <summary>
		/// Suspect received external counter, the last category of the grid. A full report for one
		/// period calls all eight getters with the same value; for example,
		/// MessageStatisticPeriod.Today reads the eight Today properties and nothing else.
		/// </summary>
		public int GetSuspectImagesReceivedExternal(MessageStatisticPeriod period)
		{
			switch (period)
			{
				case MessageStatisticPeriod.Today:
					return TodaySuspectImagesReceivedExternal;
				case MessageStatisticPeriod.Yesterday:
					return YesterdaySuspectImagesReceivedExternal;
				case MessageStatisticPeriod.ThisWeek:
					return ThisWeekSuspectImagesReceivedExternal;
				case MessageStatisticPeriod.LastWeek:
					return LastWeekSuspectImagesReceivedExternal;
				case MessageStatisticPeriod.ThisMonth:
					return ThisMonthSuspectImagesReceivedExternal;
				case MessageStatisticPeriod.LastMonth:
					return LastMonthSuspectImagesReceivedExternal;
				case MessageStatisticPeriod.ThisQuarter:
					return ThisQuarterSuspectImagesReceivedExternal;
				case MessageStatisticPeriod.LastQuarter:
					return LastQuarterSuspectImagesReceivedExternal;
				case MessageStatisticPeriod.ThisYear:
					return ThisYearSuspectImagesReceivedExternal;
				case MessageStatisticPeriod.LastYear:
				default:
					return LastYearSuspectImagesReceivedExternal;
			}
		}
	}
}
