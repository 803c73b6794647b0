namespace Melmeto.Console.Host.Interfaces
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Defines an application host for accessing the console environment.
    /// </summary>
    public interface IConsoleHost
    {
        /// <summary>
        /// Occurs when the console application starts.
        /// </summary>
        event EventHandler<EventArgs> ConsoleStartup;

        /// <summary>
        /// Occurs when the console application is shutting down.
        /// </summary>
        event EventHandler<EventArgs> ConsoleShutdown;

        /// <summary>
        /// Gets an <see cref="ISynchronizeInvoke" /> object of the console.
        /// </summary>
        ISynchronizeInvoke SynchronizingObject { get; }

        /// <summary>
        /// Gets the <see cref="IConsole"/> object of a current console application.
        /// </summary>
        IConsole Console { get; }

        /// <summary>
        /// Gets a value indicated state of the host application.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Gets the <see cref="IConsoleStartupInfo"/> specifies configuration data for the console application.
        /// </summary>
        IConsoleStartupInfo StartupInfo { get; }
    }
}
