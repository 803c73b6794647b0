/*
 * Adds a settable long ID to the base entity contract.
 */
namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{
    public interface IIdentifiableEntity : IEntity
    {
        long ID { get; set; }
    }
}
