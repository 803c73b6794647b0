using System;
using System.Collections.Generic;
using System.Linq;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.To
{
	/// <summary>
	/// A To/Cc condition that runs its nested directory conditions against each selected recipient
	/// and decides the result from how many recipients matched.
	/// </summary>
	public class Implementation : People.Implementation
	{
		#region PROPERTIES

		protected override Boolean AggregateEvaluation { get { return true; } }

		private Configuration Configuration { get { return base.Configuration as Configuration; } }

		#endregion

		#region METHODS

		/// <summary>
		/// Counts, per recipient, how many subconditions returned that user. With 3 subconditions,
		/// a user returned by 2 of them ends with 2. A user listed in both To and Cc gets a single
		/// entry.
		/// </summary>
		Dictionary<MailUser, Int32> GetResults( IEnumerable<MailUser> mailUsers, PipelineSubmittedMessage message ) {
			Dictionary<MailUser, Int32> results = new Dictionary<MailUser, Int32>();

			// Initialise the result structure
			foreach ( MailUser mailUser in mailUsers ) {
				// Seeding every user with 0 keeps users that match nothing in the result and gives
				// the increment below an existing key. A condition that returns a user not in
				// mailUsers makes the indexer throw.
				results[mailUser] = 0;
			}

			// Loop through each condition striping the recipients
			foreach ( DirectoryCondition condition in ConditionImplementations ) {
				List<MailUser> directoryResults = condition.Test( mailUsers, message );
				foreach ( MailUser mailUser in directoryResults ) {
					results[mailUser]++;
				}
			}

			return results;
		}

		/// <summary>
		/// Because subconditions may change the sender type each must classify the sender
		/// before an evaluation can be done.
		/// </summary>
		/// <param name="message"></param>
		void CategorizeAllRecipients( PipelineSubmittedMessage message ) {
			foreach (DirectoryCondition condition in ConditionImplementations) {
				// NOTE:  The designer can only select a single invdividual
				//        users not all which means this will test one user
				//        at a time and  computation for 'AND' and 'OR'
				//        will compute the correct value for the bucket
				//
				//        The reason for the type here is to handle cases
				//        where people are sublisted to after to/cc
				//        grouping has been configured. The list on the 
				//        subcondition needs to computed the correct sender
				//        type
				if ( Configuration.AddressType == AddressType.ToOrCc ) {
					// Both flags are passed so nested conditions classify the envelope against
					// either recipient list.
					condition.CategorizeEnvelope( message.Envelope, CategorizeRequirement.To | CategorizeRequirement.Cc );
				}
				else if ( Configuration.AddressType == AddressType.Cc ) {
					condition.CategorizeEnvelope( message.Envelope, CategorizeRequirement.Cc );
				}
				else {
					condition.CategorizeEnvelope( message.Envelope, CategorizeRequirement.To );
				}
			}
		}

		List<MailUser> GetRecipients( IMessage message ) {
			List<MailUser> recipients = new List<MailUser>();

			// Add the Cc list users if Cc - include counts toward the total
			if ( (Configuration.AddressType & AddressType.Cc) == AddressType.Cc ) {
				foreach ( MailUser mailUser in message.Cc ) {
					recipients.Add( mailUser );
				}
			}

			// Add the To list users if To Cc - include counts toward the total
			if ( (Configuration.AddressType & AddressType.To) == AddressType.To ) {
				foreach ( MailUser mailUser in message.To ) {
					recipients.Add( mailUser );
				}
			}

			return recipients;
		}

		/// <summary>
		/// Or needs at least one matching subcondition. And needs every subcondition, e.g. 3 of 3.
		/// With no subconditions, And accepts every user and Or accepts none.
		/// </summary>
		List<MailUser> GetSuccessfulUsers( Dictionary<MailUser, Int32> results ) {
			List<MailUser> successful = new List<MailUser>();

			// Harvest the successful users from the total recipient list
			foreach ( KeyValuePair<MailUser, Int32> kvp in results ) {
				if ( kvp.Value > 0 && Configuration.Logic == Logic.Or ) {
					successful.Add( kvp.Key );
				}
				else if ( kvp.Value == ConditionImplementations.Count && Configuration.Logic == Logic.And ) {
					successful.Add( kvp.Key );
				}
			}

			return successful;
		}

		#endregion

		#region CONSTRUCTORS

		public Implementation() { }

		#endregion

		/// <summary>
		/// Like the sender condition, a parent collection whose children are tested instead.
		/// </summary>
		protected override bool TestUser( MailUser mailUser, PipelineSubmittedMessage message ) {
			throw new NotImplementedException( "This condition is intended to be a parent collection condition that is itself not tested" );
		}

		#region METHODS

		/// <summary>
		/// Categorizing must come first, because the subconditions test against the envelope
		/// classification. The outcomes are: no recipients or no matches is false; every recipient
		/// matching is true; a partial match is false under ApplyOnlyAllUsers and true otherwise.
		/// </summary>
		public override Boolean DoSubmittedEvaluation( PipelineSubmittedMessage message,
			SubmittedMessageEventArgs args, ref String summary ) {
			// Categorize the envelope for nested conditions
			CategorizeAllRecipients( message );

			// Get an 'unnormalized' list of recipients
			List<MailUser> recipients = GetRecipients( message.Envelope.Message );

			// Check that conditions are resolved for the user
			Dictionary<MailUser, Int32> results = GetResults( recipients, message );

			// Get the successful users
			List<MailUser> successful = GetSuccessfulUsers( results );

			// Handle success on no users
			if ( successful.Count == 0 ) {
				if ( Configuration.AddressType == AddressType.ToOrCc ) {
					summary = String.Format( "None of the people the message was To/Cc met the condition: {0}", Configuration.ToString());
				}
				else if ( Configuration.AddressType == AddressType.Cc ) {
					summary = String.Format( "None of the people the message was Cc to met the condition: {0}", Configuration.ToString() );
				}
				else {
					summary = String.Format("None of the people the message was To met the condition: {0}", Configuration.ToString());
				}
				return false;
			}

			// Handle when every recipient met the condition
			if ( successful.Count == results.Count ) {
				if ( Configuration.AddressType == AddressType.ToOrCc ) {
					summary = String.Format( "All of the people the message was To/Cc met the condition: {0}", Configuration.ToString());
				}
				else if ( Configuration.AddressType == AddressType.Cc ) {
					summary = String.Format( "All of the people the message was Cc to met the condition: {0}", Configuration.ToString() );
				}
				else {
					summary = String.Format("All of the people the message was To met the condition: {0}", Configuration.ToString());
				}
				return true;
			}

			// Handle condition type
			if ( Configuration.ApplyOnlyAllUsers ) {
				if ( Configuration.AddressType == AddressType.ToOrCc ) {
					summary = String.Format( "Not all of the people the message was To/Cc met the condition: {0}", Configuration.ToString());
				}
				else if ( Configuration.AddressType == AddressType.Cc ) {
					summary = String.Format( "Not all of the people the message was Cc to met the condition: {0}", Configuration.ToString() );
				}
				else {
					summary = String.Format("Not all of the people the message was To met the condition: {0}", Configuration.ToString());
				}
				return false;
			}

			if ( Configuration.AddressType == AddressType.ToOrCc ) {
				summary = String.Format( "At least one of the people the message was To/Cc met the condition: {0}", Configuration.ToString());
			}
			else if ( Configuration.AddressType == AddressType.Cc ) {
				summary = String.Format( "At least one of the people the message was Cc to met the condition: {0}", Configuration.ToString() );
			}
			else {
				summary = String.Format("At least one of the people the message was To met the condition: {0}", Configuration.ToString());
			}

			return true;
		}

		#endregion
	}
}
