/*
 * Defines something that can be categorized: a key plus its directory entry.
 */
namespace Melmeto.DirectoryServices
{
    public interface ICategorizable<T>
    {
        T Key { get; set; }
        LocalDirectoryEntry DirectoryEntry { get; set; }
    }
}
