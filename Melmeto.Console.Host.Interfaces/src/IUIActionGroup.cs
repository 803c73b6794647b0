namespace Melmeto.Console.Host.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a group of actions that can be added to the <see cref="IConsoleHost"/> environment.
    /// </summary>
    public interface IUIActionGroup : IUIAction
    {
        /// <summary>
        /// Gets a items of the group.
        /// </summary>
        IList<IUIAction> Items { get; }
    }
}
