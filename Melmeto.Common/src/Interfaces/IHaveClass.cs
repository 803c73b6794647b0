/*
 * Contract for an object exposing a settable Class value of any type.
 */
namespace Melmeto.Common.Interfaces
{
	public interface IHaveClass
	{
		object Class { get; set; }
	}
}
