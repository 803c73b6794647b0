/*
 * Contract for an object exposing a settable Owner value of any type.
 */
namespace Melmeto.Common.Interfaces
{
	public interface IHaveOwner
	{
		object Owner { get; set; }
	}
}
