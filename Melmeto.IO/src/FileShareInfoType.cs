namespace Melmeto.IO
{
    /// <summary>
    /// The kind of a share (the share type without its special and temporary flags).
    /// </summary>
    public enum FileShareInfoType : uint
    {
        DiskTree = 0,
        PrintQueue = 1,
        Device = 2,
        Ipc = 3
    }
}
