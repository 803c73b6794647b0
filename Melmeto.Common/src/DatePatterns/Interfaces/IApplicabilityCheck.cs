/*
 * Contract for deciding applicability at a given time, with an event carrying
 * ApplicabilityCheckEventArgs.
 */
using System;

namespace Melmeto.Common.DatePatterns.Interfaces
{
	public delegate void ApplicabilityCheckEventHandler(object sender, ApplicabilityCheckEventArgs e);

	public interface IApplicabilityCheck
	{
		event ApplicabilityCheckEventHandler ApplicabilityCheck;
		bool IsApplicable(DateTime checkTime, object callbackValue);
	}
}
