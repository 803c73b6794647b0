/*
 * Three named thread-safety modes; the code attaches no behaviour to them.
 */
namespace Melmeto.Common
{
    public enum LazyThreadSafetyMode
    {
        None,
        PublicationOnly,
        ExecutionAndPublication
    }
}
