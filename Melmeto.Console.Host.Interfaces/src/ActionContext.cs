namespace Melmeto.Console.Host.Interfaces
{
    using System;

    /// <summary>
    /// Specifies where the <see cref="IAction"/> may be shown.
    /// </summary>
    [Flags]
    public enum ActionContext
    {
        /// <summary>
        /// Unknown context
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Bottom right or bottom left list 
        /// </summary>
        ContextMenu = 1 << 0,

        /// <summary>
        /// Main menu section
        /// </summary>
        MainMenu = 1 << 1,

        /// <summary>
        /// Bottom right list
        /// </summary>
        ActionList = 1 << 2,

        /// <summary>
        /// Toolbar icons section
        /// </summary>
        Toolbar = 1 << 3,

        /// <summary>
        /// All values of the <see cref="ActionContext"/>
        /// </summary>
        All = ContextMenu | MainMenu | ActionList | Toolbar,
    }
}
