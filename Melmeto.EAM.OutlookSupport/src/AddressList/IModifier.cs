/*
 * Modifiers change an SmtpAddressList passed by reference, optionally using extra data.
 */
namespace Melmeto.EAM.OutlookSupport.AddressList
{
    public interface IModifier
    {
        void ApplyModification(ref SmtpAddressList inSmtpAddresses, object ancillaryData = null);
    }

    public enum ModifierType
    {
        ExcludePattern
    }
}
