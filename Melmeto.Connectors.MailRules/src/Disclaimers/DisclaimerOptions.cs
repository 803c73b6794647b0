/*
 * Holds the disclaimer settings in a property bag inherited from PPEObject. DefineProperties
 * registers each string key with its type and default, and each typed property casts or stores the
 * bag's Value under that key. The defaults add the disclaimer to normal messages, attach the
 * original to encrypted and signed ones, and use UTF-8 for both encodings. The vCard definition
 * also has a private snapshot that OnDeserialize and Save refresh and Cancel copies back, so edits
 * to that object are undone alongside the base class's own cancel.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Disclaimers.vCard;

using C = Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Disclaimers
{
	[Serializable]
	public class DisclaimerOptions : PPEObject
	{
		/// <summary>
		/// Snapshot of vCardDefinition from the last load or save; Cancel applies it into the
		/// current instance rather than replacing that instance.
		/// </summary>
		private vCardDefinition _vCardDefinitionRevert;

		/// <summary>
		/// Keys into Properties; each must be registered in DefineProperties with a matching type,
		/// because the getters cast the stored Value directly.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string DontAddIfPresent = "Connectors.MailRules.Disclaimers.Options.DontAddIfPresent";

			public static readonly string HtmlEncoding = "Connectors.MailRules.Disclaimers.Options.HtmlEncoding";
			public static readonly string TextEncoding = "Connectors.MailRules.Disclaimers.Options.TextEncoding";

			public static readonly string NormalMessageAction = "Connectors.MailRules.Disclaimers.Options.MessageActions";
			public static readonly string NormalMessageMessageText = "Connectors.MailRules.Disclaimers.Options.NormalMessageMessageText";
			public static readonly string NormalMessageAttachmentName = "Connectors.MailRules.Disclaimers.Options.NormalMessageAttachmentName";
			public static readonly string EncryptedMessageAction = "Connectors.MailRules.Disclaimers.Options.EncryptedMessageActions";
			public static readonly string EncryptedMessageMessageText = "Connectors.MailRules.Disclaimers.Options.EncryptedMessageMessageText";
			public static readonly string SignedMessageAction = "Connectors.MailRules.Disclaimers.Options.SignedMessageActions";
			public static readonly string SignedMessageMessageText = "Connectors.MailRules.Disclaimers.Options.SignedMessageMessageText";
			public static readonly string AttachvCard = "Connectors.MailRules.Disclaimers.Options.AttachvCard";
			public static readonly string vCardDefinition = "Connectors.MailRules.Disclaimers.Options.vCardDefinition";
		};

		/// <summary>
		/// The snapshot starts as an empty definition so Cancel has something to apply before any
		/// OnDeserialize or Save.
		/// </summary>
		public DisclaimerOptions()
			: base()
		{
			_vCardDefinitionRevert = new vCardDefinition();
		}

		public bool DontAddIfPresent
		{
			get { return ( bool )Properties[ PropertyNames.DontAddIfPresent ].Value; }
			set { Properties[ PropertyNames.DontAddIfPresent ].Value = value; }
		}

		/// <summary>
		/// Holds a code page number rather than an Encoding object; the default is UTF-8's, 65001.
		/// </summary>
		public int HtmlEncoding
		{
			get { return ( int )Properties[ PropertyNames.HtmlEncoding ].Value; }
			set { Properties[ PropertyNames.HtmlEncoding ].Value = value; }
		}

		public int TextEncoding
		{
			get { return ( int )Properties[ PropertyNames.TextEncoding ].Value; }
			set { Properties[ PropertyNames.TextEncoding ].Value = value; }
		}

		/// <summary>
		/// Each message kind has its own action and text; only normal messages also carry an
		/// attachment name.
		/// </summary>
		public MessageAction NormalMessageAction
		{
			get { return ( MessageAction )Properties[ PropertyNames.NormalMessageAction ].Value; }
			set { Properties[ PropertyNames.NormalMessageAction ].Value = value; }
		}

		public string NormalMessageMessageText
		{
			get { return ( string )Properties[ PropertyNames.NormalMessageMessageText ].Value; }
			set { Properties[ PropertyNames.NormalMessageMessageText ].Value = value; }
		}

		public string NormalMessageAttachmentName
		{
			get { return ( string )Properties[ PropertyNames.NormalMessageAttachmentName ].Value; }
			set { Properties[ PropertyNames.NormalMessageAttachmentName ].Value = value; }
		}

		public MessageAction EncryptedMessageAction
		{
			get { return ( MessageAction )Properties[ PropertyNames.EncryptedMessageAction ].Value; }
			set { Properties[ PropertyNames.EncryptedMessageAction ].Value = value; }
		}

		public string EncryptedMessageMessageText
		{
			get { return ( string )Properties[ PropertyNames.EncryptedMessageMessageText ].Value; }
			set { Properties[ PropertyNames.EncryptedMessageMessageText ].Value = value; }
		}

		public MessageAction SignedMessageAction
		{
			get { return ( MessageAction )Properties[ PropertyNames.SignedMessageAction ].Value; }
			set { Properties[ PropertyNames.SignedMessageAction ].Value = value; }
		}

		public string SignedMessageMessageText
		{
			get { return ( string )Properties[ PropertyNames.SignedMessageMessageText ].Value; }
			set { Properties[ PropertyNames.SignedMessageMessageText ].Value = value; }
		}
		
		public bool AttachvCard
		{
			get { return ( bool )Properties[ PropertyNames.AttachvCard ].Value; }
			set { Properties[ PropertyNames.AttachvCard ].Value = value; }
		}

		/// <summary>
		/// The getter hands out the stored object itself, so changes made through it show up in the
		/// bag, and these are what the snapshot can revert.
		/// </summary>
		public vCardDefinition vCardDefinition
		{
			get { return ( vCardDefinition )Properties[ PropertyNames.vCardDefinition ].Value; }
			set { Properties[ PropertyNames.vCardDefinition ].Value = value; }
		}

		/// <summary>
		/// A new vCardDefinition and a UTF8Encoding are built each time this runs; only the
		/// encoding's code page number is kept as the default.
		/// </summary>
		protected override void DefineProperties()
		{
			DefineProperty( PropertyNames.DontAddIfPresent, typeof( bool ), false );
			DefineProperty( PropertyNames.AttachvCard, typeof( bool ), false );
			DefineProperty( PropertyNames.vCardDefinition, typeof( vCardDefinition ), new vCardDefinition() );
			DefineProperty( PropertyNames.HtmlEncoding, typeof( int ), ( new System.Text.UTF8Encoding() ).CodePage );
			DefineProperty( PropertyNames.TextEncoding, typeof( int ), ( new System.Text.UTF8Encoding() ).CodePage );
			DefineProperty( PropertyNames.NormalMessageAction, typeof( MessageAction ), MessageAction.AddDisclaimer );
			DefineProperty( PropertyNames.NormalMessageMessageText, typeof( string ), C.Strings.DefaultNormalMessageText  );
			DefineProperty( PropertyNames.NormalMessageAttachmentName, typeof( string ), C.Strings.DefaultNormalMessageAttachmentName );
			DefineProperty( PropertyNames.EncryptedMessageAction, typeof( MessageAction ), MessageAction.AddOriginalMessageAsAttachment );
			DefineProperty( PropertyNames.EncryptedMessageMessageText, typeof( string ), C.Strings.DefaultEncryptedMessageText );
			DefineProperty( PropertyNames.SignedMessageAction, typeof( MessageAction ), MessageAction.AddOriginalMessageAsAttachment );
			DefineProperty( PropertyNames.SignedMessageMessageText, typeof( string ), C.Strings.DefaultSignedMessageText );
		}

		/// <summary>
		/// The clone is taken after the base step, from the definition the bag holds at that point.
		/// </summary>
		public override void OnDeserialize()
		{
			base.OnDeserialize();
			_vCardDefinitionRevert = vCardDefinition.Clone();
		}

		/// <summary>
		/// The base cancel runs first; the snapshot is then applied to whichever definition the bag
		/// holds afterwards.
		/// </summary>
		public override void Cancel()
		{
			base.Cancel();
			_vCardDefinitionRevert.ApplyTo( vCardDefinition );
		}

		/// <summary>
		/// Re-cloning after the save makes a later Cancel return to the saved state rather than the
		/// one before it.
		/// </summary>
		public override void Save()
		{
			base.Save();
			_vCardDefinitionRevert = vCardDefinition.Clone();
		}
	}
}
