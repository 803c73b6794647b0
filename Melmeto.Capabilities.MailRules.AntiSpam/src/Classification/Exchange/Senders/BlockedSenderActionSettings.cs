/*
 * Holds the action taken on a matching blocked sender as one string property, which defaults to
 * BlockedSenderAction.Reject. The property is defined under an internal name and a PowerShell
 * name, and neither a get nor a set cmdlet is given. The text form this class writes and reads
 * back is just the action value.
 */
using System;
using Melmeto.Common;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders
{
	public class BlockedSenderActionSettings : PPEPSObject
	{
		/// <summary>
		/// The default cmdlet to get the action.
		/// </summary>
		public override PPEPSCmd GetCmdlet
		{
			get { return null;}
		}

		/// <summary>
		/// The default cmdlet to set the action.
		/// </summary>
		public override PPEPSCmd SetCmdlet
		{
			get { return null; }
		}

		/// <summary>
		/// Defines the action's properties.
		/// </summary>
		protected override void DefineProperties()
		{
			// Defines Action as a string under both name constants, with Reject as its default, so
			// Action returns "Reject" until something is assigned.
			base.DefinePSProperty(
				PropertyNames.Action,
				PSPropertyNames.Action, typeof(string),
				BlockedSenderAction.Reject);
		}

		/// <summary>
		/// Gets or sets the action of this Blocked Sender.
		/// One of;
		/// BlockedSenderAction.Reject
		/// BlockedSenderAction.StampStatus
		/// </summary>
		public string Action
		{
			get
			{
				// The property bag keeps the value as an object, so it is turned back into a
				// string on each read.
				return Properties[PropertyNames.Action].Value.ToString();
			}
			set
			{
				Properties[PropertyNames.Action].Value = value;
			}
		}

		/// <summary>
		/// ToString() - gets the parameter list representation of the action
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Together with InitializeFromString this round-trips, so "StampStatus" is written out
			// and read back unchanged.
			return Action;
		}		

		/// <summary>
		/// InitializeFromString()
		/// </summary>
		/// <param name="s"></param>
		public override void InitializeFromString(string s)
		{
			// Assigns the text as given, with no check against the values in BlockedSenderAction.
			Action = s;	
		}

		/// <summary>
		/// The PowerShell property name constants.
		/// </summary>
		public static class PSPropertyNames
		{
			/// <summary>
			/// The action to take when the sender matches.
			/// </summary>
			public const string Action = "Action";
		}

		/// <summary>
		/// The property name constants.
		/// </summary>
		public static class PropertyNames
		{
			/// <summary>
			/// The action to take when the sender matches.
			/// </summary>
			public const string Action = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.ActionSettings.Action";
		}
	}
}
