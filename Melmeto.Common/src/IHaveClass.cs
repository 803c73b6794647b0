namespace Melmeto.Common
{
    /// <summary>
    /// Defines an interface for objects ability to hold a class.
    /// </summary>
    public interface IHaveClass
    {
        /// <summary>
        /// Gets or sets the class.
        /// </summary>
        /// <value>
        /// The class.
        /// </value>
        object Class { get; set; }
    }
}
