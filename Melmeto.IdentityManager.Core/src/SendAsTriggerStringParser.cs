/*
 * Splits a subject into a send-as address and the subject with that trigger removed. The
 * constructor calls ExtractSendAsAddress once and stores both outputs as read-only properties. The
 * address is null when no valid trigger is found; the subject is then returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;


namespace Melmeto.IdentityManager.Core
{
    public sealed class SendAsTriggerStringParser
    {
        public SendAsTriggerStringParser(string stringToParse)
        {
            Logger.DebugMessage(Logger.LogAreaCore, "Creating a parser for a SendAs trigger string: '{0}'",
                                stringToParse);

            string theOtherOutputThing;
            SendAsAddress = ExtractSendAsAddress(stringToParse, out theOtherOutputThing);
            SubjectWithoutTrigger = theOtherOutputThing;
        }

        private SendAsTriggerStringParser()
        {
            Logger.DebugMessage(Logger.LogAreaCore,
                                "ERROR: Private parameterless constructor for SendAsTriggerStringParser called. Should not be possible");
        }

        public string SendAsAddress { get; private set; }
        public string SubjectWithoutTrigger { get; private set; }

        /// <summary>
        /// Only the last ordinal occurrence of the token is used. The candidate address is every
        /// character after the token up to the first whitespace or the end of the string. The
        /// candidate must be at least five characters and must match ValidSMTPAddressPattern in
        /// full. Any rejection returns null and leaves newSubject equal to oldSubject.
        /// </summary>
        private static string ExtractSendAsAddress(string oldSubject, out string newSubject)
        {
            Logger.DebugMessage(Logger.LogAreaCore, "Extracting SendAs Address from: {0}", oldSubject);

            newSubject = oldSubject;

            if (!oldSubject.Contains(CoreConstants.TriggerToken))
            {
                return null;
            }

            var triggerPermitLength = CoreConstants.TriggerToken.Length;
            var triggerStart = oldSubject.LastIndexOf(CoreConstants.TriggerToken, StringComparison.Ordinal);
            if (triggerStart + triggerPermitLength > oldSubject.Length)
            {
                return null;
            }

            var startOfSendAsAddress = triggerStart + triggerPermitLength;
            var remainingSubject = oldSubject.Substring(startOfSendAsAddress);
            // Whitespace immediately after the token gives a length of 0, so a token separated
            // from its address by a space is rejected.
            var sendAsAddressLength = remainingSubject.TakeWhile(c => !char.IsWhiteSpace(c)).Count();

            if (sendAsAddressLength < 5)
            {
                return null;
            }

            var potentialSendAsAddress = oldSubject.Substring(startOfSendAsAddress, sendAsAddressLength);
            if (!Regex.IsMatch(potentialSendAsAddress, CoreConstants.ValidSMTPAddressPattern))
            {
                return null;
            }

            newSubject = oldSubject.Remove(triggerStart, triggerPermitLength + sendAsAddressLength);

            var usedPrecedingWhiteSpace = false;
            var usedSubsequentWhiteSpace = false;

            var temp = triggerStart > 0 && newSubject.Length > triggerStart - 1 &&
                       char.IsWhiteSpace(newSubject[triggerStart - 1]);
            if (temp)
            {
                usedPrecedingWhiteSpace = true;
            }

            if (newSubject.Length > triggerStart && char.IsWhiteSpace(newSubject[triggerStart]))
            {
                usedSubsequentWhiteSpace = true;
            }

            if (usedPrecedingWhiteSpace)
            {
                newSubject = newSubject.Remove(triggerStart - 1, 1);
            }
            else if (usedSubsequentWhiteSpace)
            {
                newSubject = newSubject.Remove(triggerStart, 1);
            }

            Logger.DebugMessage(Logger.LogAreaCore,
                                "Extracted SendAs Address '{0}' from subject '{1}' so subject is now '{2}'",
                                potentialSendAsAddress, oldSubject, newSubject);

            return potentialSendAsAddress;
        }
    }
}
