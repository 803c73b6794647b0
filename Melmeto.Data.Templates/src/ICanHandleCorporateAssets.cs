/*
 * Declares types that can import a given set of corporate assets.
 */
namespace Melmeto.Data.Templates
{
    public interface ICanHandleCorporateAssets
    {
        void ImportAssets(CorporateAssets theAssets);
    }
}
