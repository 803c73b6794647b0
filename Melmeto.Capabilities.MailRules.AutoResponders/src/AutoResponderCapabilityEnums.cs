/*
 * Define the choices kept in auto-responder configuration: how auto-replies are delivered and whom
 * they appear to come from, how the sender or recipient is changed, whether the original message
 * still goes through, and what the Reply-To header holds. Every enum reserves zero for Unknown, so
 * a field never assigned reads as Unknown rather than as a real choice. Each one converts through
 * EnumTypeConverter.
 */
using System.ComponentModel;
using Melmeto.Data.Converters;

namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    /// <summary>
    /// The options available when sending auto-replies
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum AutoReplyDeliveryOption
    {
        /// <summary>
        /// Zero is the default of an unset field, so a configuration that never chose a delivery
        /// mode reads as Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Send a single auto-reply to all recipients
        /// </summary>
        Single = 1,

        /// <summary>
        /// Send an auto-reply separately to each recipient
        /// </summary>
        PerRecipient = 2
    }

    /// <summary>
    /// Identifies a sender change
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum ModifySenderOption
    {
        /// <summary>
        /// Unset value, distinct from both real sender changes.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// An explicitly specified address
        /// </summary>
        SpecifiedAddress = 1,

        /// <summary>
        /// Modifies the domain of the message sender
        /// </summary>
        UpdateDomain = 2
    }

    /// <summary>
    /// Identifies a recipient change
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum ModifyRecipientOption
    {
        /// <summary>
        /// Member names must match the redirect page's Tag strings exactly, because the page turns
        /// a Tag into a value with Enum.Parse, and renaming a member breaks that parse. Unknown has
        /// no matching option, so loading it leaves both options unchecked.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// An explicitly specified address
        /// </summary>
        RedirectToAddress = 1,

        /// <summary>
        /// Modifies the domain of the intended recipient
        /// </summary>
        UpdateDomain = 2
    }

    /// <summary>
    /// Option for who the auto-reply will appear to be sent from
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum AutoReplySenderOption
    {
        /// <summary>
        /// Unset value; neither sender choice applies.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The same recipient of the message
        /// </summary>
        OriginalMessageRecipient = 1,

        /// <summary>
        /// An explicitly specified address
        /// </summary>
        SpecifiedAddress = 2
    }

    /// <summary>
    /// Option for a deferral
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum OriginalMessageDeliveryOption
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Deliver the message to the original message recipients
        /// </summary>
        Deliver = 1,

        /// <summary>
        /// Prevent the email from being sent to the recipients of the original message
        /// </summary>
        Abort = 2
    }

    /// <summary>
    /// Indicates who the Reply-To header will contain
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum ReplyToOption
    {
        /// <summary>
        /// Unset value; neither Reply-To choice applies.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Indicates that the Reply-To header will contain the same address as the sender
        /// </summary>
        IsSender = 1,

        /// <summary>
        /// Indicates that the Reply-To header will contain a specified address.
        /// </summary>
        SpecifiedAddress = 2
    }
}
