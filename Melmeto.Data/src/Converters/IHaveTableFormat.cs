/*
 * Exposes a read-write table format on an implementing object.
 */
namespace Melmeto.Data.Converters
{
    public interface IHaveTableFormat
    {
        TableFormat TableFormat { get; set; }
    }
}
