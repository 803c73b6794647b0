/*
 * Exposes a read-only string identifier on an implementing object.
 */
namespace Melmeto.Data.Converters
{
    public interface IHaveId
    {
        string Id { get; }
    }
}
