/*
 * Declares a public class that has no members, so it holds no state.
 */
namespace Melmeto.Products.OutlookPictures
{
    public class Resolver
    {
    }
}
