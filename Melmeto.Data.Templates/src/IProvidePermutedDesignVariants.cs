/*
 * Declares types that supply permuted design variants and can adopt one.
 */
namespace Melmeto.Data.Templates
{
    public interface IProvidePermutedDesignVariants : ICanAdoptDesignVariant
    {
        DesignVariantCollection PermutedDesignVariants { get; }
    }
}
