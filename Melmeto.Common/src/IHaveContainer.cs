using System.ComponentModel;

namespace Melmeto.Common
{
    /// <summary>
    /// Defines an interface for objects ability to hold a container and a ContainerProperty.
    /// </summary>
    public interface IHaveContainer
    {
        /// <summary>
        /// Gets or sets the container.
        /// </summary>
        /// <value>
        /// The container.
        /// </value>
        object Container { get; set; }

        /// <summary>
        /// Gets the <see cref="PropertyDescriptor"/> in the container this instance represents.
        /// </summary>
        /// <value>
        /// The PropertyDescriptor.
        /// </value>
        PropertyDescriptor ContainerProperty { get; }
    }
}
