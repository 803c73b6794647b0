namespace Melmeto.Console.Host.Interfaces
{
    using System.Collections;

    /// <summary>
    /// Represents a console window of a console application.
    /// </summary>
    public interface IConsoleWindow
    {
        /// <summary>
        /// Gets a value that determines whether the console can go back in the history.
        /// </summary>
        bool CanGoBack { get; }

        /// <summary>
        /// Gets a value that determines whether the console can go forward in the history.
        /// </summary>
        bool CanGoForward { get; }

        /// <summary>
        /// Gets a value that determines whether the console can go up in the tree.
        /// </summary>
        bool CanGoUp { get; }

        /// <summary>
        /// Shows or hides tree view.
        /// </summary>
        bool TreeVisible { get; set; }

        /// <summary>
        /// Shows or hides actions list.
        /// </summary>
        bool ActionsVisible { get; set; }

        /// <summary>
        /// Goes back to the last visited page.
        /// </summary>
        void GoBack();

        /// <summary>
        /// Goes forward to the next visited page.
        /// </summary>
        void GoForward();

        /// <summary>
        /// Goes one level up in the tree view.
        /// </summary>
        void GoUp();

        /// <summary>
        /// Merges collection of the <see cref="IAction"/> controalled by the <see cref="ActionContext"/>.
        /// </summary>
        /// <param name="actionList">The collection of <see cref="IAction"/> to merge.</param>
        /// <param name="context">An instance of the <see cref="ActionContext"/> controls merging.</param>
        void MergeActions(IList actionList, ActionContext context);
    }
}
