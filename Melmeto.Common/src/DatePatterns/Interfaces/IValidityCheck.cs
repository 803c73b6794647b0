/*
 * Three-level validity result, plus a contract that returns it for an opaque callback value.
 */
namespace Melmeto.Common.DatePatterns.Interfaces
{
	public enum ValidityState
	{
		Valid,
		Warning,
		Invalid
	}

	public delegate void ValidityCheckEventHandler(object sender, ValidityCheckEventArgs e);

	public interface IValidityCheck
	{
		event ValidityCheckEventHandler ValidityCheck;
		ValidityState IsValid(object callbackValue);
	}
}
