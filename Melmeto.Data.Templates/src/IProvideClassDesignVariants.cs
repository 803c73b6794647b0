/*
 * Declares types that supply class-level design variants and can adopt one.
 */
namespace Melmeto.Data.Templates
{
    public interface IProvideClassDesignVariants : ICanAdoptDesignVariant
    {
        DesignVariantCollection ClassDesignVariants { get; }
    }
}
