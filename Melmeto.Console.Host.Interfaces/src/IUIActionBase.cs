namespace Melmeto.Console.Host.Interfaces
{
    /// <summary>
    /// Represents an item that will be added to the <see cref="IConsoleHost" /> environment.
    /// </summary>
    public interface IUIActionBase
    {
        /// <summary>
        /// Gets or sets an arbitrary object value that can be used to store custom information about a group of item.
        /// </summary>
        object Tag { get; set; }
    }
}
