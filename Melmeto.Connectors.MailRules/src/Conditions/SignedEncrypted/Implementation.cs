/*
 * Evaluates the signed/encrypted condition on submitted messages by classifying the message's
 * SecurityType with IsEncrypted and IsSigned and comparing that with the configured choice.
 */
using Melmeto.Common;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.SignedEncrypted
{
	#region Implementation
	public class Implementation : MailRulesConditionImplementation
	{
		#region Evaluation

		private bool IsEncrypted( IMessage message )
		{
			return message.SecurityType == Melmeto.Messaging.SecurityType.Encrypted || message.SecurityType == Melmeto.Messaging.SecurityType.SignedAndEncrypted;
		}

		private bool IsSigned( IMessage message )
		{
			// SignedAndEncrypted counts as signed here, as it counts as encrypted in IsEncrypted.
			return message.SecurityType == Melmeto.Messaging.SecurityType.Signed || message.SecurityType == Melmeto.Messaging.SecurityType.SignedAndEncrypted;
		}

		public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
		{
			// Each check requires a different configured value, so at most one can apply. Example:
			// a message that is only Signed, with Encrypted configured, fails all four checks and
			// returns false.
			if( IsEncrypted( message.Envelope.Message ) && Configuration.MessageSecurityType == Configuration.SecurityType.Encrypted )
				return true;

			if( IsSigned( message.Envelope.Message ) && Configuration.MessageSecurityType == Configuration.SecurityType.Signed )
				return true;

			// Example: a message reported as SignedAndEncrypted matches Signed, Encrypted and
			// SignedOrEncrypted, but not None.
			if( ( IsSigned( message.Envelope.Message ) || IsEncrypted( message.Envelope.Message ) ) && Configuration.MessageSecurityType == Configuration.SecurityType.SignedOrEncrypted )
				return true;

			// None matches only a message that neither helper classifies as signed or encrypted.
			if( ( !IsSigned( message.Envelope.Message ) ) && ( !IsEncrypted( message.Envelope.Message ) ) && Configuration.MessageSecurityType == Configuration.SecurityType.None )
				return true;

			return false;
		}
		#endregion

		#region Properties
		#region Configuration
		private Configuration Configuration
		{
            get
            {
				return base.Configuration as Configuration;
            }
		}
		#endregion

		#endregion

		/// <summary>
		/// Adds no properties of its own.
		/// </summary>
		protected override void DefineProperties()
		{
		}
	}
	#endregion
}
