namespace Melmeto.Common
{
    /// <summary>
    /// The clone behaviour
    /// </summary>
    public enum CloneBehaviour
    {
        /// <summary>
        /// Shallow clone behaviour - primitives are the only types copied
        /// </summary>
        Shallow = 0,
        /// <summary>
        /// Deep clone behaviour - all child objects who support clone are copied recursively
        /// </summary>
        Deep = 1
    }
}
