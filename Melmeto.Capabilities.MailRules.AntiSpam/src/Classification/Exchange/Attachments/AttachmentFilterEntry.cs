/*
 * Base for an attachment filter entry that is read and written through the Exchange attachment
 * filter cmdlets. A subclass supplies only DefaultType. This class defines the Type, Identity and
 * Confirm properties, seeds Type from that default, and builds the add and remove commands from
 * the PowerShell parameter names. IsValid ties an entry to its kind by comparing Type with
 * DefaultType, while CheckValid only requires a non-empty record.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments
{
	/// <summary>
	/// Represents a base class for an attachment filter entry.
	/// </summary>
	public abstract class AttachmentFilterEntry : DataRecord
	{
		/// <summary>
		/// Defines an attachment filter entry (PPEObject) property.
		/// </summary>
		public static class PropertyNames
		{
			/// <summary>
			/// Unique string that maps to the PPEObject Name property.
			/// </summary>
			public const string Name = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterSettings.Name";
			/// <summary>
			/// Unique string that maps to the PPEObject Type property.
			/// </summary>
			public const string Type = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterSettings.Type";
			/// <summary>
			/// Unique string that maps to the PPEObject Identity property.
			/// </summary>
			public const string Identity = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterSettings.Identity";
			/// <summary>
			/// Unique string that maps to the PPEObject Confirm property.
			/// </summary>
			public const string Confirm = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Attachments.AttachmentFilterSettings.Confirm";
		}

		/// <summary>
		/// Defines an attachment filter entry (PPEPSObject) 'Add-AttachmentFilterEntry' / 'Remove-AttachmentFilterEntry' commandlet PowerShell parameter.
		/// </summary>
		public static class PSPropertyNames
		{
			/// <summary>
			/// Represents a value required for use with the 'Add-AttachmentFilterEntry' commandlet.
			/// </summary>
			public const string Name = "Name";
			/// <summary>
			/// Represents a value required for use with the 'Add-AttachmentFilterEntry' commandlet.
			/// </summary>
			public const string Type = "Type";
			/// <summary>
			/// Represents a value required for use with the 'Remove-AttachmentFilterEntry' commandlet.
			/// </summary>
			public const string Identity = "Identity";
			/// <summary>
			/// Represents a value required for use with the 'Remove-AttachmentFilterEntry' commandlet.
			/// </summary>
			public const string Confirm = "Confirm";
		}

		#region Constants

		/// <summary>
		/// The value for a content type filter entry type.
		/// </summary>
		public const string ContentType = "ContentType";
		/// <summary>
		/// The value for a file name filter entry type.
		/// </summary>
		public const string FileName = "FileName";

		#endregion

		#region Properties

		/// <summary>
		/// The default type for the inherited attachment filter entry.
		/// </summary>
		public abstract string DefaultType
		{
			get;
		}
		/// <summary>
		/// The Type property for the current attachment filter entry.
		/// </summary>
		public string Type
		{
			get
			{
				// ToString on the stored value throws if the value is null; the default set in
				// DefineProperties keeps it a string until something stores null.
				return base.Properties[ PropertyNames.Type ].Value.ToString();
			}
			set
			{
				base.Properties[ PropertyNames.Type ].Value = value;
			}
		}
		/// <summary>
		/// The Identity property for the current attachment filter entry.
		/// </summary>
		public string Identity
		{
			get
			{
				// Defaults to an empty string and is one of the two values the remove command
				// passes.
				return base.Properties[ PropertyNames.Identity ].Value.ToString();
			}
			set
			{
				base.Properties[ PropertyNames.Identity ].Value = value;
			}
		}
		/// <summary>
		/// Returns boolean value indicating if the Attachment Filter Entry Type matches the valid entry type.
		/// </summary>
		public override bool IsValid
		{
			get
			{
				// Uses ordinal, case-sensitive string equality. For example, a
				// ContentTypeAttachmentFilterEntry whose Type reads FileName, or contenttype, is
				// not valid, while one whose Type reads ContentType is.
				return Type == DefaultType;
			}
		}
		/// <summary>
		/// The cmdlet property for the current attachment filter entry.
		/// </summary>
		public override string PropertyName
		{
			get
			{
				// Name is not defined in DefineProperties here; this class refers to it only
				// through this key and the Name parameter below.
				return PropertyNames.Name;
			}
		}
		/// <summary>
		/// Maps to the 'Name' property required to perform the 'Add-AttachmentFilterEntry' commandlet.
		/// </summary>
		public override string PSPropertyName
		{
			get
			{
				return PSPropertyNames.Name;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Defines the 'Add-AttachmentFilterEntry' / 'Remove-AttachmentFilterEntry' commandlet PowerShell parameters.
		/// </summary>
		protected override void DefineProperties()
		{
			base.DefineProperties();
			// Type starts at the subclass's DefaultType, so a newly made entry passes IsValid
			// until Type is changed; Identity starts empty and Confirm starts false.
			base.DefinePSProperty( PropertyNames.Type, PSPropertyNames.Type, typeof( string ), DefaultType );
			base.DefinePSProperty( PropertyNames.Identity, PSPropertyNames.Identity, typeof( string ), string.Empty );
			base.DefinePSProperty( PropertyNames.Confirm, PSPropertyNames.Confirm, typeof( bool ), false ); 
		}

		/// <summary>
		/// Defines the commandlet that runs when the attachment filter entry is added.
		/// </summary>
		public override PPEPSCmd AddCmdlet
		{
			// Adding passes only Name and Type; Identity and Confirm are not sent.
			get { return new PPEPSCmd( "Add-AttachmentFilterEntry", PSPropertyNames.Name, PSPropertyNames.Type ); }
		}
		/// <summary>
		/// Defines the commandlet that runs when the attachment filter entry is removed.
		/// </summary>
		public override PPEPSCmd RemoveCmdlet
		{
			// Removal sends Identity and Confirm rather than Name and Type.
			get { return new PPEPSCmd( "Remove-AttachmentFilterEntry", PSPropertyNames.Identity, PSPropertyNames.Confirm ); }
		}

		/// <summary>
		/// Checks that the record is not empty.
		/// </summary>
		/// <returns></returns>
		protected override bool CheckValid()
		{
			// Separate from IsValid: this only rejects a null or empty Record and does not look at
			// Type.
			return !string.IsNullOrEmpty( Record );
		}

		#endregion
	}
}
