/*
 * Builds and runs the message-changing action of an anti-spam rule. Factory methods create an
 * action, fill in its settings through the Configure methods, and then clear Modified. The
 * Configure methods OR bits into a ModificationType flag set. At end of data, ApplyAction reads
 * those flags and works in a fixed order: it rewrites the spam confidence header, adds or replaces
 * a custom header, appends or prepends subject text, and finally replaces the subject. All values
 * come from the ModifyMessageActionSettings object held in this action's property bag under
 * PropertyNames.Settings.
 */
using System;
using Microsoft.Exchange.Data.Transport.Smtp;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    public class ModifyMessageAction : AntiSpamAction
    {
        /// <summary>
        /// Gives Settings as ModifyMessageActionSettings; the as cast yields null when the stored
        /// object is of another settings type.
        /// </summary>
        public ModifyMessageActionSettings TypedSettings
        {
            get { return Settings as ModifyMessageActionSettings; }
        }

        public static ModifyMessageAction CreateSetSCL(Int32 sclRating, RulesProvider owner)
        {
            // Owner is set before configuration and Modified is cleared after it, so an action
            // built by any factory here starts out unmodified even though its settings were just
            // filled in.
            ModifyMessageAction action = new ModifyMessageAction() { Owner = owner };
            action.ConfigureSetSCLAction(sclRating);
            action.Modified = false;
            return action;
        }

        public static ModifyMessageAction CreateAddHeader(String headerName, String headerValue, Boolean appendValue, RulesProvider owner)
        {
            ModifyMessageAction action = new ModifyMessageAction() { Owner = owner };
            action.ConfigureAddHeaderAction(headerName, headerValue, appendValue);
            action.Modified = false;
            return action;
        }

        public static ModifyMessageAction CreateAddHeaderPrependSubject(String headerName, String headerValue, String prependText, RulesProvider owner)
        {
            ModifyMessageAction action = new ModifyMessageAction() { Owner = owner };
            // The header is always appended here, and the null append text makes
            // ConfigureModifySubjectAction set only the prepend bits.
            action.ConfigureAddHeaderAction(headerName, headerValue, true);
            action.ConfigureModifySubjectAction(prependText, null);
            action.Modified = false;
            return action;
        }

        public static ModifyMessageAction CreateModifySubject(String prependText, String appendText, RulesProvider owner)
        {
            ModifyMessageAction action = new ModifyMessageAction() { Owner = owner };
            action.ConfigureModifySubjectAction(prependText, appendText);
            action.Modified = false;
            return action;
        }

        public static ModifyMessageAction CreateSetSCLAddHeader(Int32 sclRating, String headerName, String headerValue, Boolean appendValue, RulesProvider owner)
        {
            ModifyMessageAction action = new ModifyMessageAction() { Owner = owner };
            action.ConfigureSetSCLAction(sclRating);
            action.ConfigureAddHeaderAction(headerName, headerValue, appendValue);
            action.Modified = false;
            return action;
        }

        public ModifyMessageAction()
        {
        }

        /// <summary>
        /// Each step runs only when all of its flag bits are present. Subject append runs before
        /// prepend, and replacement runs last, so with ReplaceSubject set the replaced text wins
        /// over both. Example: flags AlterSubject, ModifySubject and PrependTextToSubject with
        /// prepend text "[SPAM] " turn "Hello" into "[SPAM] Hello".
        /// </summary>
        public override void ApplyAction(ReceiveMessageEventSource source, EndOfDataEventArgs e)
        {
            ModificationType modification = TypedSettings.ModificationType;

            if ((modification & ModificationType.SetSCL) == ModificationType.SetSCL)
            {
                SetSCL(e);
            }
            if ((modification & ModificationType.AddHeader) == ModificationType.AddHeader)
            {
                AddHeader(e);
            }
            // No subject change happens unless AlterSubject is set. Text edits also need
            // ModifySubject, and replacement needs ReplaceSubject.
            if ((modification & ModificationType.AlterSubject) == ModificationType.AlterSubject)
            {
                if ((modification & ModificationType.ModifySubject) == ModificationType.ModifySubject)
                {
                    if ((modification & ModificationType.AppendTextToSubject) == ModificationType.AppendTextToSubject)
                    {
                        AppendSubject(e);
                    }
                    if ((modification & ModificationType.PrependTextToSubject) == ModificationType.PrependTextToSubject)
                    {
                        PrependSubject(e);
                    }
                }
                if ((modification & ModificationType.ReplaceSubject) == ModificationType.ReplaceSubject)
                {
                    SetSubject(e);
                }
            }
        }

        protected override void DefineProperties()
        {
            // Registers the settings object under this action's key with a fresh, empty
            // ModifyMessageActionSettings as its default; the Settings property reads and writes
            // that entry.
            base.DefineProperty(PropertyNames.Settings, typeof(ModifyMessageActionSettings), new ModifyMessageActionSettings());
        }

        public override AntiSpamActionSettings Settings
        {
            get { return (ModifyMessageActionSettings)base.Properties[PropertyNames.Settings].Value; }
            set { base.Properties[PropertyNames.Settings].Value = value; }
        }

        public override AntiSpamActionType ActionType
        {
            get { return AntiSpamActionType.ModifyMessage; }
        }

        /// <summary>
        /// Bits are ORed in, so calling several Configure methods combines their modifications
        /// rather than dropping earlier ones.
        /// </summary>
        public void ConfigureSetSCLAction(Int32 sclRating)
        {
            TypedSettings.ModificationType |= ModificationType.SetSCL;
            TypedSettings.SCLRating = sclRating;
        }

        public void ConfigureAddHeaderAction(String headerName, String headerValue, Boolean appendValue)
        {
            TypedSettings.ModificationType |= ModificationType.AddHeader;
            TypedSettings.HeaderName = headerName;
            TypedSettings.HeaderValue = headerValue;
            TypedSettings.AppendHeader = appendValue;
        }

        /// <summary>
        /// An empty or null text adds no bit and leaves the stored text untouched, so passing null
        /// for one side configures only the other.
        /// </summary>
        public void ConfigureModifySubjectAction(String prependSubject, String appendSubject)
        {
            if (!String.IsNullOrEmpty(prependSubject))
            {
                TypedSettings.ModificationType |= ModificationType.AlterSubject | ModificationType.ModifySubject | ModificationType.PrependTextToSubject;
                TypedSettings.PrependSubject = prependSubject;
            }
            if (!String.IsNullOrEmpty(appendSubject))
            {
                TypedSettings.ModificationType |= ModificationType.AlterSubject | ModificationType.ModifySubject | ModificationType.AppendTextToSubject;
                TypedSettings.AppendSubject = appendSubject;
            }
        }

        /// <summary>
        /// Both the AlterSubject and ReplaceSubject bits are added here. ApplyAction and ValidateReplaceSubject act on
        /// the replacement only when AlterSubject is also set.
        /// </summary>
        public void ConfigureReplaceSubjectAction(String subject)
        {
            TypedSettings.ModificationType |= ModificationType.AlterSubject | ModificationType.ReplaceSubject;
            TypedSettings.ReplaceSubject = subject;
        }

        public void SetSCL(EndOfDataEventArgs e)
        {
            // The rating is written as its decimal text, so a rating of 5 becomes the header value
            // "5".
            MailHelper.AddReplaceHeader(e.MailItem.Message, AntiSpamHeaders.SpamConfidenceLevel, TypedSettings.SCLRating.ToString());
        }

        private void AddHeader(EndOfDataEventArgs e)
        {
            // AppendHeader true goes through MailHelper.AddHeader. False goes through
            // MailHelper.AddReplaceHeader, the same helper used for the spam confidence header.
            if (TypedSettings.AppendHeader)
            {
                MailHelper.AddHeader(e.MailItem.Message, TypedSettings.HeaderName, TypedSettings.HeaderValue);
            }
            else
            {
                MailHelper.AddReplaceHeader(e.MailItem.Message, TypedSettings.HeaderName, TypedSettings.HeaderValue);
            }
        }

        private void SetSubject(EndOfDataEventArgs e)
        {
            e.MailItem.Message.Subject = TypedSettings.ReplaceSubject;
        }

        private void PrependSubject(EndOfDataEventArgs e)
        {
            String subject = e.MailItem.Message.Subject;
            // Skips the edit when the subject already begins with the text, ignoring case, so
            // applying the rule twice does not stack tags: with prepend text "[SPAM] ", the
            // subject "[spam] Hi" stays as it is. A null or empty subject becomes just the prepend
            // text.
            if (!String.IsNullOrEmpty(subject) && subject.StartsWith(TypedSettings.PrependSubject, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }
            e.MailItem.Message.Subject = String.Format("{0}{1}", TypedSettings.PrependSubject, subject);
        }

        private void AppendSubject(EndOfDataEventArgs e)
        {
            String subject = e.MailItem.Message.Subject;
            // Same guard at the end: an existing suffix, compared without case, stops a second
            // append, and a null subject yields only the appended text.
            if (!String.IsNullOrEmpty(subject) && subject.EndsWith(TypedSettings.AppendSubject, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }
            e.MailItem.Message.Subject = String.Format("{0}{1}", subject, TypedSettings.AppendSubject);
        }

        public struct PropertyNames
        {
            /// <summary>
            /// The key is shared by DefineProperties and both Settings accessors, so all three must
            /// use this same string to reach the same property bag entry.
            /// </summary>
            public static String Settings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ModifyMessageAction.Settings";
        }
    }
}
