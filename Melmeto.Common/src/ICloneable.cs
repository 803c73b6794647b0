namespace Melmeto.Common
{
    /// <summary>
    /// Defines a method to support cloning, which creates a new instance of a class with the same value as an existing instance.
    /// </summary>
    /// <typeparam name="T">Type of object to create</typeparam>
    public interface ICloneable<T>
    {
        /// <summary>
        /// Gets the default clone behaviour
        /// </summary>
        CloneBehaviour DefaultBehaviour { get; }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        T Clone();

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        /// <param name="behaviour">
        /// The <see cref="CloneBehaviour"/> to use.
        /// </param>
        /// <filterpriority>2</filterpriority>
        T Clone(CloneBehaviour behaviour);

        /// <summary>
        /// Gets whether the specified <see cref="CloneBehaviour"/> is supported.
        /// </summary>
        /// <param name="behaviour">The behaviour to check.</param>
        /// <returns>true if the behaviour is supported, false if not.</returns>
        /// <filterpriority>2</filterpriority>
        bool IsSupported(CloneBehaviour behaviour);
    }
}
