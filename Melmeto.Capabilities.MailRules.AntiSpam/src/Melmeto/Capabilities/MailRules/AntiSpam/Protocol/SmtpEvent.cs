/*
 * Stages of an SMTP session, from Initialize through the protocol commands to Close.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Protocol
{
    public enum SmtpEvent
    {
        Initialize,
        OnConnect,
        OnMailCommand,
        OnRcptCommand,
        OnEndOfHeaders,
        OnEndOfData,
        OnReject,
        OnDisconnect,
        Close
    }
}
