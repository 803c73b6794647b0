namespace Melmeto.Console.Host.Interfaces
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Provides data for <see cref="IActionProvider.ActionChanged"/> event. 
    /// </summary>
    public class ActionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionChangedEventArgs"/> class.
        /// </summary>
        public ActionChangedEventArgs()
            : this(ActionContext.All, ListChangedType.Reset)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="context">The bitwise combination of <see cref="ActionContext"/> values that affected by change.</param>
        /// <param name="changeType">The change type that was made in the action block.</param>
        public ActionChangedEventArgs(ActionContext context, ListChangedType changeType)
        {
            // The parameterless constructor chains here with ActionContext.All and
            // ListChangedType.Reset, so a bare instance tells listeners every context may have
            // changed and all actions should be reloaded.
            this.Context = context;
            // Both values are fixed at construction because the setters are private; handlers see
            // an immutable description of the change.
            this.ChangeType = changeType;
        }

        /// <summary>
        /// Gets the bitwise combination of <see cref="ActionContext"/> values that affected by change. 
        /// </summary>
        public ActionContext Context { get; private set; }

        /// <summary>
        /// Gets the change type that was made in the action block. 
        /// </summary>
        public ListChangedType ChangeType { get; private set; }
    }
}
