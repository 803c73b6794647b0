/*
 * Exposes a read-write cell format on an implementing object.
 */
namespace Melmeto.Data.Converters
{
    public interface IHaveCellFormat
    {        
        CellFormat CellFormat { get; set; }
    }
}
