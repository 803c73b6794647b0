namespace Melmeto.Console.Host.Interfaces
{
    /// <summary>
    /// Represents an action that can be added to the Sig Manager console environment.
    /// </summary>
    public interface IAction
    {
        /// <summary>
        /// Gets the <see cref="IUIAction"/> that defines the item.
        /// </summary>
        IUIActionBase UIAction { get; }

        /// <summary>
        /// Gets the <see cref="IUIActionGroup"/> that defines the group of items.
        /// </summary>
        IUIActionGroup UIActionGroup { get; }

        /// <summary>
        /// Indicates whether this action is group.
        /// </summary>
        bool IsGroup { get; }
    }
}
