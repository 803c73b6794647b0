/*
 * Two enums: a three-way delivery choice and a two-way quarantine failure choice, with Deliver as
 * zero in each.
 */
namespace Melmeto.Connectors.MailRules
{
    public enum FaultToleranceDeliveryOption
    {
        Deliver,
        Quarantine,
        QuarantineDeliver
    }

    public enum FaultToleranceQuarantineFailureOption
    {
        Deliver,
        ShutdownTransportService
    }
}
