/*
 * Declares an applicability test against a time and callback value, alongside an event carrying
 * both.
 */
namespace Melmeto.Common.DatePatterns
{
	using System;

	#region interface IApplicabilityCheck
	public interface IApplicabilityCheck
	{
		event ApplicabilityCheckEventHandler ApplicabilityCheck;
		bool IsApplicable(DateTime checkTime, object callbackValue);
	}
	#endregion
}
