/*
 * Lets a component report which kind of smart table component it is.
 */
namespace Melmeto.Data.Templates.Interfaces
{
    public interface ISmartTableComponent
    {
        SmartTableComponentType SmartTableComponentType { get; }
    }

    public enum SmartTableComponentType
    {
        None,
        ContactBlock,
        Tabulator,
        MultiList
    }
}
