/*
 * Fixed GUIDs identify performance counters. CommtouchFilter increments the first three through
 * CounterCollectionClient: submitted once per tested message, then pass or fail.
 */
using System;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch
{
	/// <summary>
	/// Static Class containing GUIDs to Melmeto.Hygiene commtouch performance counters.
	/// </summary>
	public static class PerfCounters
	{
		//Commtouch counters
		public static readonly Guid CommtouchMessageSubmitted = new Guid("09F531D6-E2A1-49da-AB36-324AB9489268");
		/// <summary>
		/// Pass and fail are bumped only when a verdict comes back, so a failed test leaves its
		/// submitted message counted in neither.
		/// </summary>
		public static readonly Guid CommtouchMessagePass = new Guid("0774C908-DE28-4858-8C6B-A58150BA2C8B");
		public static readonly Guid CommtouchMessageFail = new Guid("E4B3F899-7F41-410b-A4BF-CCC8F3B74AD9");

		//servive / general EMEC counters 
		public static readonly Guid NumberOfMessagesReceived = new Guid("D8CAA591-C856-48d1-AD86-11D186DCD123");//tick to pass into EMEC
		public static readonly Guid NumberOfMessagesAccepted = new Guid("EEB41440-44D7-4e10-B34B-D7C43291BE2B");//tick on accept

	}
}
