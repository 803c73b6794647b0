/*
 * Contract for a settable container object plus the descriptor of its container property.
 */
using System.ComponentModel;

namespace Melmeto.Common.Interfaces
{
	public interface IHaveContainer
	{
		PropertyDescriptor ContainerProperty { get; }
		object Container { get; set; }
	}
}
