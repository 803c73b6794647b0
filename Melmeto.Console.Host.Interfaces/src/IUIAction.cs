namespace Melmeto.Console.Host.Interfaces
{
    using System.Drawing;

    /// <summary>
    /// Represents an action that can be added to the <see cref="IConsoleHost"/> environment.
    /// </summary>
    public interface IUIAction : IUIActionBase
    {
        /// <summary>
        /// Gets or sets a name of the action.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets a description of the action.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets a icon of the action.
        /// </summary>
        Icon Icon { get; set; }
    }
}
