/*
 * Exposes a read-write row format on an implementing object.
 */
namespace Melmeto.Data.Converters
{
    public interface IHaveRowFormat
    {        
        RowFormat RowFormat { get; set; }
    }
}
