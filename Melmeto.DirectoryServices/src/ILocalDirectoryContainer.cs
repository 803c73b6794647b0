/*
 * Defines a directory container that checks membership, directly or at any depth.
 */
namespace Melmeto.DirectoryServices
{
    public interface ILocalDirectoryContainer
    {
        bool IsMember(LocalDirectoryEntry entry, bool deep);
    }
}
