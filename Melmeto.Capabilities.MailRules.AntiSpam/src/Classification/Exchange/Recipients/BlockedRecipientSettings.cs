/*
 * Holds recipient filter settings as three PowerShell-mapped properties: recipient validation, the
 * block list switch and the blocked recipient collection. Each typed property reads or writes the
 * underlying property bag under its long local name, while the PowerShell names are what those
 * values are mapped to.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Recipients
{
	/// <summary>
	/// Represents the blocked recipients settings.
	/// </summary>
	public class BlockedRecipientSettings : PPEPSObject
	{
		/// <summary>
		/// Defines the blocked recipients setting (PPEObject) powershell properties.
		/// </summary>
		public static class PSPropertyNames
		{
			/// <summary>
			/// Represents the BlockRecipientsOutsideAD property.
			/// </summary>
			public const string BlockRecipientsOutsideAD = "RecipientValidationEnabled";
			/// <summary>
			/// Represents the BlockListEnabled property.
			/// </summary>
			public const string BlockListEnabled = "BlockListEnabled";
			/// <summary>
			/// Represents the BlockedRecipients property.
			/// </summary>
			public const string BlockedRecipients = "BlockedRecipients";
		}

		/// <summary>
		/// Defines the blocked recipients setting (PPEObject) properties.
		/// </summary>
		public static class PropertyNames
		{
			/// <summary>
			/// Represents the BlockRecipientsOutsideAD property.
			/// </summary>
			public const string BlockRecipientsOutsideAD = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.RecipientFilter.BlockedRecipientsSettings.BlockRecipientsOutsideAD";
			/// <summary>
			/// Represents the BlockListEnabled property.
			/// </summary>
			public const string BlockListEnabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.RecipientFilter.BlockedRecipientsSettings.BlockListEnabled";
			/// <summary>
			/// Represents the BlockedRecipients property.
			/// </summary>
			public const string BlockedRecipients = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.RecipientFilter.BlockedRecipientsSettings.BlockedRecipients";
		}

		#region Methods

		/// <summary>
		/// A method used to initialize the blocked recipients powershell (PPEObject) properties.
		/// </summary>
		protected override void DefineProperties()
		{
			// The local name BlockRecipientsOutsideAD maps to the PowerShell property
			// RecipientValidationEnabled, while the other two properties keep the same name on
			// both sides; both switches default to false.
			base.DefinePSProperty( PropertyNames.BlockRecipientsOutsideAD, PSPropertyNames.BlockRecipientsOutsideAD, typeof( bool ), false );
			base.DefinePSProperty( PropertyNames.BlockListEnabled, PSPropertyNames.BlockListEnabled, typeof( bool ), false );
			// A new empty collection is made on each call, so instances do not share one default
			// list.
			base.DefinePSProperty( PropertyNames.BlockedRecipients, PSPropertyNames.BlockedRecipients, typeof( PPEObjectCollectionEx<BlockedRecipient> ), new PPEObjectCollectionEx<BlockedRecipient>() );
		}

		#endregion

		#region Commandlets

		/// <summary>
		/// Defines the (SetCmdlet) commandlet.
		/// </summary>
		public override PPEPSCmd SetCmdlet
		{
			// Both cmdlets are null, so this object names no get or set command of its own.
			get { return null; }
		}

		/// <summary>
		/// Defines the (GetCmdlet) commandlet.
		/// </summary>
		public override PPEPSCmd GetCmdlet
		{
			get { return null; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Represents the RecipientValidationEnabled (PPEObject) property.
		/// </summary>
		public bool BlockRecipientsOutsideAD
		{
			get
			{
				// The unboxing cast throws if the stored value is null or not a bool; the false
				// default keeps it a bool until something else is stored.
				return ( bool ) base.Properties[ PropertyNames.BlockRecipientsOutsideAD ].Value;
			}
			set
			{
				base.Properties[ PropertyNames.BlockRecipientsOutsideAD ].Value = value;
			}
		}

		/// <summary>
		/// Represents the BlockListEnabled (PPEObject) property.
		/// </summary>
		public bool BlockListEnabled
		{
			get
			{
				// The same cast rule applies as for BlockRecipientsOutsideAD.
				return ( bool ) base.Properties[ PropertyNames.BlockListEnabled ].Value;
			}
			set
			{
				base.Properties[ PropertyNames.BlockListEnabled ].Value = value;
			}
		}

		/// <summary>
		/// Represents the BlockedRecipients (PPEObject) property.
		/// </summary>
		public PPEObjectCollectionEx<BlockedRecipient> BlockedRecipients
		{
			get
			{
				// Returns the stored collection itself, so items added to it change these settings
				// directly; the setter swaps in a whole new collection.
				return ( PPEObjectCollectionEx<BlockedRecipient> ) base.Properties[ PropertyNames.BlockedRecipients ].Value;
			}
			set
			{
				base.Properties[ PropertyNames.BlockedRecipients ].Value = value;
			}
		}

		#endregion
	}
}
