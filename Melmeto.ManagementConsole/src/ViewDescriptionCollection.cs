namespace Melmeto.ManagementConsole
{
    using ManagementConsole.Internal;

    /// <summary>
    /// Represents a collection of <see cref="ViewDescription"/> objects
    /// </summary>
    public sealed class ViewDescriptionCollection : BaseCollection<ViewDescription>
    {
        /// <summary>
        /// Returns or sets the Zero based index of the default View to be used in the view descriptions
        /// </summary>
        public int DefaultIndex { get; set; }
    }
}
