namespace Melmeto.Common
{
    /// <summary>
    /// Defines an object that is owned by an object.
    /// </summary>
    public interface IHaveOwner
    {
        /// <summary>
        /// Gets or sets the object that owns.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        object Owner { get; set; }
    }
}
