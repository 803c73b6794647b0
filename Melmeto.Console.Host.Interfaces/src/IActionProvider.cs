namespace Melmeto.Console.Host.Interfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Defines a custom actions.
    /// </summary>
    public interface IActionProvider
    {
        /// <summary>
        /// Occurs when the action block changed.
        /// </summary>
        event EventHandler<ActionChangedEventArgs> ActionChanged;

        /// <summary>
        /// Returns actions for the specified context.
        /// </summary>
        /// <param name="context">The <see cref="ActionContext"/> containing the event data.</param>
        /// <returns>The actions for the specified context.</returns>
        IList<IAction> GetActions(ActionContext context);
    }
}
