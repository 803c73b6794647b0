/*
 * Declares a validity test returning a three-way ValidityState, alongside an event.
 */
namespace Melmeto.Common.DatePatterns
{


	#region interface IValidityCheck
	public interface IValidityCheck
	{
		event ValidityCheckEventHandler ValidityCheck;
		ValidityState IsValid(object callbackValue);
	}
	#endregion
}
