/*
 * Declares a public class that has no members and no behaviour.
 */
namespace Melmeto.Products.OutlookPictures
{
    public class ADUpdater
    {
    }
}
