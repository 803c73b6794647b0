using System;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Flags informing the PPE of what information the user wishes to be emailed in
    /// exception circumstances.
    /// </summary>
    [Flags]
    public enum AdminContactRequirements
    {
        /// <summary>No additional email to be sent.</summary>
        None = 0x00,
        /// <summary>Email to be sent upon a license error event.</summary>
        MailLicenseWarnings = 0x01,
        /// <summary>Email to be sent upon a processingerror event.</summary>
        MailErrors = 0x02,
        /// <summary>Email to be sent upon a processing warning event.</summary>
        MailWarnings = 0x04,
        /// <summary>The notification page must collect the recipients (set by 031's first-use wizard).</summary>
        MailRecipients = 0x08,
        /// <summary>The notification page must collect the sender (set by 031's first-use wizard).</summary>
        MailSender = 0x10,
    }
}
