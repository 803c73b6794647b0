/*
 * Decides whether a message may be sent as an address named in its subject. The subject is parsed
 * with SendAsTriggerStringParser, and the subject with any trigger stripped is always kept. The
 * extracted address becomes SendAsAddress only if Utilities.AreSMTPAddressesOnSameUser accepts it
 * together with the original from address. In every other case SendAsAddress stays an empty
 * string, never null, so callers can test it with string.IsNullOrEmpty.
 */
using System.DirectoryServices;
using System.Linq;
using Microsoft.Win32;


namespace Melmeto.IdentityManager.Core
{
    public sealed class SMTPSendAsProcessor
    {
        public SMTPSendAsProcessor(string subject, string originalFromAddress)
        {
            Logger.DebugMessage(Logger.LogAreaCore,
                                "Creating an SMTP SendAs processor for subject '{0}' with original from address '{1}'",
                                subject, originalFromAddress);

            var triggerParser = new SendAsTriggerStringParser(subject);
            var newSubject = triggerParser.SubjectWithoutTrigger;
            var sendAsAddress = triggerParser.SendAsAddress;

            // The stripped subject is stored before the address is checked. A trigger for an
            // address that is then rejected is still removed from the subject.
            SubjectWithoutTrigger = newSubject;
            // This defaults to empty so that both early returns and the rejection path leave a
            // non-null value.
            SendAsAddress = string.Empty;

            if (string.IsNullOrEmpty(sendAsAddress))
            {
                Logger.DebugMessage(Logger.LogAreaCore, "No send as trigger found when parsing subject");
                return;
            }

            Logger.DebugMessage(Logger.LogAreaCore,
                                "A send as trigger was found when parsing subject, with sendAsAddress '{0}'",
                                sendAsAddress);

            // This is the only path that sets a non-empty SendAsAddress.
            if (Utilities.AreSMTPAddressesOnSameUser(originalFromAddress, sendAsAddress))
            {
                Logger.DebugMessage(Logger.LogAreaCore,
                                    "The found sendAsAddress '{0}' is a valid smtp address for '{1}'; will use",
                                    sendAsAddress, originalFromAddress);
                SendAsAddress = sendAsAddress;
                return;
            }

            Logger.DebugMessage(Logger.LogAreaCore,
                                "The found sendAsAddress '{0}' is NOT a valid smtp address for '{1}'; not using",
                                sendAsAddress, originalFromAddress);
        }

        private SMTPSendAsProcessor()
        {
            Logger.DebugMessage(Logger.LogAreaCore,
                                "ERROR: Private parameterless constructor for SMTPSendAsProcessor called. Should not be possible");
        }

        public string SendAsAddress { get; private set; }
        public string SubjectWithoutTrigger { get; private set; }
    }
}
