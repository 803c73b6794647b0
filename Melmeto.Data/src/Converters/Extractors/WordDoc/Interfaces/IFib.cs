namespace Melmeto.Data.Converters.Extractors.WordDoc.Interfaces
{
    /// <summary>
    /// The File Information Block of a Word document: the parts of it the reader uses.
    /// </summary>
    internal interface IFib : IFibBase, IFibRgLw97, IFibRgFcLcb97, IFibRgCswNew
    {
    }
}
