/*
 * Builds the fragment content of a disclaimer field. OnLayout clears the current fragments and
 * re-adds text blocks and directory fields for the chosen DisclaimerType. The registration block
 * from LayoutRegisteredDetails goes before the text, after it, or nowhere. Derived classes supply
 * the directory type and property names that fields bind to, and the component that names whom to
 * notify. Changing Type or ShowRegisteredDetails sets NeedsLayout and fires a change, while
 * CustomLayout switches the generator off and exposes Content for editing instead; the designer
 * reaches these settings through LayoutProperties, DynamicProperties and PermutedDesignVariants.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Data.Converters.FormatWriters;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Interfaces;
using Melmeto.DirectoryServices;
using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates.Specialized.BaseComponents
{
	[Serializable]
	public abstract class DisclaimerBase : ExpandableField, ICanHandleCorporateAssets, ICopy<DisclaimerBase>, IProvidePermutedDesignVariants, ICanAdoptDesignVariant, IProvideDynamicProperties
	{
		/// <summary>
		/// Each member needs a matching case in OnLayout's switch, otherwise laying out that value
		/// throws NotImplementedException. The Description texts are handed to
		/// PermutedDesignVariants as the labels of the Text variants.
		/// </summary>
		public enum DisclaimerType
		{
			[Description("Companies Act 1985")]
			CompaniesAct1985,

			[Description("Breach of Confidentiality")]
			BreachOfConfidentiality,

			[Description("Employer's Liability")]
			EmployersLiability,

			[Description("Negligent Misstatement")]
			NegligentMisstatement,

			[Description("Legal Disclaimer 1")]
			LegalDisclaimer1,

			[Description("Legal Disclaimer 2")]
			LegalDisclaimer2,

			[Description("Legal Disclaimer 3")]
			LegalDisclaimer3,

			[Description("Legal Disclaimer 4")]
			LegalDisclaimer4,

			[Description("Legal Disclaimer 5")]
			LegalDisclaimer5,

			[Description("Legal Disclaimer 6")]
			LegalDisclaimer6,

			[Description("Legal Disclaimer 7")]
			LegalDisclaimer7,

			[Description("Legal Disclaimer 8")]
			LegalDisclaimer8,

			[Description("Virus Disclaimer")]
			VirusDisclaimer
		}

		/// <summary>
		/// Above is the first member and so the default value of the field, which means new
		/// instances start at Above before any constructor runs. None skips both the registration
		/// block and its blank-line separator.
		/// </summary>
		public enum RegisteredDetailsPosition
		{
			[Description("Above legal text")]
			Above,

			[Description("Below legal text")]
			Below,

			[Description("Not shown")]
			None
		}

		private DisclaimerType _type;
		private RegisteredDetailsPosition _showRegisteredDetails;

		/// <summary>
		/// Shared by both constructors and by the DefaultValue attribute on DisplayName, so the
		/// initial name and the declared default stay in agreement.
		/// </summary>
		private const string DefaultDisplayName = "Disclaimer";

		public DisclaimerBase()
		{
			DisplayName = DefaultDisplayName;
			CustomLayout = false;
			// _showRegisteredDetails already holds Above by default, so on a fresh instance this
			// assignment meets the setter's equality check and neither sets NeedsLayout nor fires
			// a change.
			ShowRegisteredDetails = RegisteredDetailsPosition.Above;
		}

		public DisclaimerBase(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
			DisplayName = DefaultDisplayName;
			CustomLayout = false;
			ShowRegisteredDetails = RegisteredDetailsPosition.Above;
		}

		public DisclaimerBase(DisclaimerBase other)
			: base(other)
		{ }

		/// <summary>
		/// Copies base state first, then the two disclaimer settings through their setters. As a
		/// result, NeedsLayout is set and a change fired only for a value that differs from this
		/// instance's current one.
		/// </summary>
		public void CopyFrom(DisclaimerBase other)
		{
			base.CopyFrom(other);

			Type = other.Type;
			ShowRegisteredDetails = other.ShowRegisteredDetails;
		}

		protected abstract override void InternalCopyFrom(object other);

		public abstract override string Category { get; }

		public abstract override string CategorySort { get; }

		public abstract override string Sort { get; }

		public abstract override string Description { get; }

		public abstract override Icon Icon { get; }

		public abstract override IFragment CreateFragment(PartBase part);

		public abstract override object Clone();

		/// <summary>
		/// Hidden from the property grid by Browsable(false), it reaches the designer only through
		/// LayoutProperties, and only while CustomLayout is off. RefreshProperties.All makes the
		/// grid requery every property after an edit.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Type")]
		[Browsable(false)]
		[Description("Which predefined disclaimer is used")]
		[Category("Content")]
		[TypeConverter(typeof(Common.EnumConverter<DisclaimerType>))]
		public DisclaimerType Type
		{
			get { return this._type; }
			set
			{
				// Assigning the current value is ignored, so re-selecting the same type neither
				// marks the field for layout nor raises a change.
				if (value != this._type)
				{
					this._type = value;
					// NeedsLayout is set before FireChanged, so anything reacting to the change
					// already sees the field flagged for layout.
					NeedsLayout = true;
					FireChanged();
				}
			}
		}

		[Category("Content")]
		[DefaultValue(RegisteredDetailsPosition.Above)]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(Common.EnumConverter<RegisteredDetailsPosition>))]
		[DisplayName("Show Registered Details")]
		[Browsable(false)]
		[Description("Set to true to show the company registration number and address")]
		public RegisteredDetailsPosition ShowRegisteredDetails
		{
			get { return this._showRegisteredDetails; }
			set
			{
				// Same guard as Type: only a different position flags layout and raises a change;
				// setting None still counts as a change and rebuilds without registration details.
				if (value != this._showRegisteredDetails)
				{
					this._showRegisteredDetails = value;
					NeedsLayout = true;
					FireChanged();
				}
			}
		}

		[DefaultValue(DefaultDisplayName)]
		public override string DisplayName
		{
			get { return base.DisplayName; }
			set { base.DisplayName = value; }
		}

		/// <summary>
		/// Left out of XML serialization. While CustomLayout is off, OnLayout regenerates Content
		/// from Type and ShowRegisteredDetails; while it is on, LayoutProperties offers Content for
		/// editing.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public override ExpandableFieldPart Content
		{
			get { return base.Content; }
			set { base.Content = value; }
		}

		[DisplayName("Disclaimer Font")]
		[Category("Appearance")]
		[Description("Control the font and appearance of the disclaimer field")]
		public override FragmentStyle CharacterStyle
		{
			get { return base.CharacterStyle; }
			set { base.CharacterStyle = value; }
		}

		/// <summary>
		/// Always false, so inserting a new disclaimer never opens its smart tag; the attributes
		/// keep this fixed value out of the grid, designer code and XML.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool ShowSmartTagOnNew
		{
			get { return false; }
		}

		/// <summary>
		/// Directory type that every AddField call in OnLayout and LayoutRegisteredDetails is
		/// given, paired with one of the property-name members below.
		/// </summary>
		protected abstract Type ImprintType { get; }

		protected abstract string CompanyNameProp { get; }

		protected abstract string DisplayNameProp { get; }

		protected abstract string ManagerDisplayNameProp { get; }

		/// <summary>
		/// OnLayout checks this for null. LegalDisclaimer4 and 8 then write fixed wording instead
		/// of a recipients field, and LegalDisclaimer7 drops its 'and is intended for' clause.
		/// </summary>
		protected abstract string MessageRecipientsProp { get; }

		/// <summary>
		/// OnLayout checks this for null; LegalDisclaimer8 then writes 'the sender' in its place.
		/// </summary>
		protected abstract string MessageSenderProp { get; }

		/// <summary>
		/// Component type added by type alone wherever a disclaimer tells the reader whom to
		/// notify; OnLayout sets no content on it.
		/// </summary>
		protected abstract Type ReplyToSenderType { get; }

		public override void ImportAssets(CorporateAssets theAssets)
		{
			base.ImportAssets(theAssets);

			// Runs after the base import, so the corporate disclaimer font is merged into
			// CharacterStyle on top of whatever the base import applied.
			CharacterStyle.Merge(theAssets.DisclaimerFont);
		}

		/// <summary>
		/// Appends five components: the company name field, fixed registration wording, and two
		/// placeholder text blocks linked to the registered number and registered address corporate
		/// assets. Each placeholder is reached as the last entry of SerializableFragments right
		/// after it is added, so this relies on AddComponent appending there. The DisplayName set
		/// on each placeholder labels it as a component.
		/// </summary>
		private void LayoutRegisteredDetails(FragmentCollection<Fragment> previousFragments)
		{
			AddField(previousFragments, ImprintType, CompanyNameProp);
			((TextBlock)AddComponent(previousFragments, typeof(TextBlock))).Content = " is a limited company registered in England and Wales.\r\n\r\nRegistered number: ";
			((TextBlock)AddComponent(previousFragments, typeof(TextBlock))).Content = "## Registered Number ##";
			((TextBlock)SerializableFragments[SerializableFragments.Count - 1]).LinkToCorporateAsset = CorporateAssets.PropertyNames.RegisteredNumber;
			((InsertableComponent)(TextBlock)SerializableFragments[SerializableFragments.Count - 1]).DisplayName = "Registered Number";
			((TextBlock)AddComponent(previousFragments, typeof(TextBlock))).Content = " Registered office: ";
			((TextBlock)AddComponent(previousFragments, typeof(TextBlock))).Content = "## Registered Office ##";
			((TextBlock)SerializableFragments[SerializableFragments.Count - 1]).LinkToCorporateAsset = CorporateAssets.PropertyNames.RegisteredAddress;
			((InsertableComponent)(TextBlock)SerializableFragments[SerializableFragments.Count - 1]).DisplayName = "Registered Office";
		}

		/// <summary>
		/// Rebuilds Content in a fixed order: optional registration block and separator, the text
		/// for Type, then the optional separator and registration block. Example: Above with
		/// NegligentMisstatement gives five registration components, one blank-line block, the
		/// company name field and one text block, eight in all. Below with the same type gives the
		/// same eight, ordered field, text, separator, registration.
		/// </summary>
		protected override void OnLayout()
		{
			// Layout is skipped without a part or its designer, and with CustomLayout on the
			// existing Content is kept untouched.
			if (Part == null) return;
			if (Part.Designer == null) return;
			if (CustomLayout) return;

			// The additions below run with change notifications suspended. The finally block
			// resumes them even if the switch throws for an unknown type.
			SuspendChangeNotifications();
			try
			{
				// The old fragments are copied before Clear, and the copy is passed to every
				// AddComponent and AddField call, so the previous set stays available to those
				// calls after Content is emptied.
				FragmentCollection<Fragment> duplicatedFragments = Content.Fragments.Duplicate();
				Content.Fragments.Clear();

				if (ShowRegisteredDetails == RegisteredDetailsPosition.Above)
				{
					LayoutRegisteredDetails(duplicatedFragments);
					((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "\r\n\r\n";
				}

				switch (Type)
				{
					// Non-breaking spaces on both sides of the company name field keep it joined
					// to the neighbouring words when the text wraps.
					case DisclaimerType.CompaniesAct1985:
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "Please note that\u00A0";
						AddField(duplicatedFragments, ImprintType, CompanyNameProp);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "\u00A0may monitor email traffic data and also the content of email for the purposes of security and staff training.\r\n\r\nThis message contains confidential information and is intended only for the intended recipients. If you are not an intended recipient you should not disseminate, distribute or copy this e-mail. Please notify\u00A0";
						AddComponent(duplicatedFragments, ReplyToSenderType);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = " immediately by e-mail if you have received this e-mail by mistake and delete this e-mail from your system. E-mail transmission cannot be guaranteed to be secure or error-free as information could be intercepted, corrupted, lost, destroyed, arrive late or incomplete, or contain viruses. ";
						AddField(duplicatedFragments, ImprintType, DisplayNameProp);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = " therefore does not accept liability for any errors or omissions in the contents of this message, which arise as a result of e-mail transmission. If verification is required please request a hard-copy version.";
						break;

					// The reply-to-sender component is inserted twice, once after each request to
					// notify.
					case DisclaimerType.BreachOfConfidentiality:
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "This email and any files transmitted with it are confidential and intended solely for the use of the individual or entity to whom they are addressed. If you have received this email in error please notify ";
						AddComponent(duplicatedFragments, ReplyToSenderType);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = ". This message contains confidential information and is intended only for the individuals named. If you are not the named addressee you should not disseminate, distribute or copy this e-mail. Please notify the ";
						AddComponent(duplicatedFragments, ReplyToSenderType);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = " immediately by e-mail if you have received this e-mail by mistake and delete this e-mail from your system. If you are not the intended recipient you are notified that disclosing, copying, distributing or taking any action in reliance on the contents of this information is strictly prohibited.";
						break;

					// The company name field is added four times, so one directory value fills
					// every mention of the company.
					case DisclaimerType.EmployersLiability:
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "Any views or opinions presented in this email are solely those of ";
						AddField(duplicatedFragments, ImprintType, DisplayNameProp);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "\u00A0and do not necessarily represent those of ";
						AddField(duplicatedFragments, ImprintType, CompanyNameProp);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = ". Employees of ";
						AddField(duplicatedFragments, ImprintType, CompanyNameProp);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = " are expressly required not to make defamatory statements and not to infringe or authorize any infringement of copyright or any other legal right by email communications. Any such communication is contrary to company policy and outside the scope of the employment of the individual concerned. ";
						AddField(duplicatedFragments, ImprintType, CompanyNameProp);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = " will not accept any liability in respect of such communication, and the employee responsible will be personally liable for any damages or other liability arising.";
						break;

					case DisclaimerType.NegligentMisstatement:
						AddField(duplicatedFragments, ImprintType, CompanyNameProp);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = " accepts no liability for the content of this email, or for the consequences of any actions taken on the basis of the information provided, unless that information is subsequently confirmed in writing. If you are not the intended recipient you are notified that disclosing, copying, distributing or taking any action in reliance on the contents of this information is strictly prohibited.";
						break;

					// LegalDisclaimer1 to 3 and 6 are each one fixed text block with no directory
					// fields, so they read the same for every sender.
					case DisclaimerType.LegalDisclaimer1:
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "This message contains confidential information and is intended only for the individual named. If you are not the named addressee you should not disseminate, distribute or copy this e-mail. Please notify the sender immediately by e-mail if you have received this e-mail by mistake and delete this e-mail from your system. E-mail transmission cannot be guaranteed to be secure or error-free as information could be intercepted, corrupted, lost, destroyed, arrive late or incomplete, or contain viruses. The sender therefore does not accept liability for any errors or omissions in the contents of this message, which arise as a result of e-mail transmission. If verification is required please request a hard-copy version.";
						break;

					case DisclaimerType.LegalDisclaimer2:
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "This message is confidential. It may also be privileged or otherwise protected by work product immunity or other legal rules. If you have received it by mistake, please let us know by e-mail reply and delete it from your system, you may not copy this message or disclose its contents to anyone. Please send us by fax any message containing deadlines as incoming e-mails are not screened for response deadlines. The integrity and security of this message cannot be guaranteed on the Internet.";
						break;

					case DisclaimerType.LegalDisclaimer3:
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "This email and any files transmitted with it are confidential and intended solely for the use of the individual or entity to whom they are addressed. If you have received this email in error please notify the system manager. Please note that any views or opinions presented in this email are solely those of the author and do not necessarily represent those of the company. Finally, the recipient should check this email and any attachments for the presence of viruses. The company accepts no liability for any damage caused by any virus transmitted by this email.";
						break;

					case DisclaimerType.LegalDisclaimer4:
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "This message contains confidential information and is intended only for ";
						// Without a recipients property, the fixed phrase stands in so the
						// sentence still reads whole.
						if (MessageRecipientsProp != null)
						{
							AddField(duplicatedFragments, ImprintType, MessageRecipientsProp);
						}
						else
						{
							((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "the message recipients";
						}
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = ". If you are not the named addressee you should not disseminate, distribute or copy this e-mail. Please notify the sender immediately if you have received this e-mail by mistake and delete this e-mail from your system. Finally, the recipient should check this email and any attachments for the presence of viruses. The company accepts no liability for any damage caused by any virus transmitted by this email.";
						break;

					case DisclaimerType.LegalDisclaimer5:
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "All quotes from ";
						AddField(duplicatedFragments, ImprintType, CompanyNameProp);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = " are valid for 30 days following the date of email transmission. Our company accepts no liability for the content of this email, or for the consequences of any actions taken on the basis of the information provided, unless that information is subsequently confirmed in writing. Any views or opinions presented in this email are solely those of the author and do not necessarily represent those of the company. Finally, the recipient should check this email and any attachments for the presence of viruses. The company accepts no liability for any damage caused by any virus transmitted by this email.";
						break;

					case DisclaimerType.LegalDisclaimer6:
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "Our company accepts no liability for the content of this email, or for the consequences of any actions taken on the basis of the information provided, unless that information is subsequently confirmed in writing. Any views or opinions presented in this email are solely those of the author and do not necessarily represent those of the company. WARNING: Computer viruses can be transmitted via email. The recipient should check this email and any attachments for the presence of viruses. The company accepts no liability for any damage caused by any virus transmitted by this email.";
						break;

					case DisclaimerType.LegalDisclaimer7:
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "This message is sent of behalf of ";
						AddField(duplicatedFragments, ImprintType, ManagerDisplayNameProp);
						// When MessageRecipientsProp is null, the whole ' and is intended for'
						// clause is left out, and the manager name runs straight into the
						// following full stop.
						if (MessageRecipientsProp != null)
						{
							((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = " and is intended for ";
							AddField(duplicatedFragments, ImprintType, MessageRecipientsProp);
						}
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = ". If you are not the intended recipient you are notified that disclosing, copying, distributing or taking any action in reliance on the contents of this information is strictly prohibited. ";
						AddField(duplicatedFragments, ImprintType, CompanyNameProp);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = " accepts no liability for the content of this email, or for the consequences of any actions taken on the basis of the information provided, unless that information is subsequently confirmed in writing by ";
						AddField(duplicatedFragments, ImprintType, ManagerDisplayNameProp);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = ".";
						break;

					case DisclaimerType.LegalDisclaimer8:
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "This message contains confidential information and is intended only for ";
						// The two optional properties are checked separately, each with its own
						// fallback wording. With both null, the only directory field left is
						// DisplayNameProp near the end.
						if (MessageRecipientsProp != null)
						{
							AddField(duplicatedFragments, ImprintType, MessageRecipientsProp);
						}
						else
						{
							((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "the addressed recipients";
						}
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = ". If you are not ";
						if (MessageRecipientsProp != null)
						{
							AddField(duplicatedFragments, ImprintType, MessageRecipientsProp);
						}
						else
						{
							((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "one of the addressed recipients";
						}
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = " you should not disseminate, distribute or copy this e-mail. Please notify ";
						if (MessageSenderProp != null)
						{
							AddField(duplicatedFragments, ImprintType, MessageSenderProp);
						}
						else
						{
							((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "the sender";
						}
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = " immediately by e-mail if you have received this e-mail by mistake and delete this e-mail from your system. E-mail transmission cannot be guaranteed to be secure or error-free as information could be intercepted, corrupted, lost, destroyed, arrive late or incomplete, or contain viruses. ";
						AddField(duplicatedFragments, ImprintType, DisplayNameProp);
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = " therefore does not accept liability for any errors or omissions in the contents of this message, which arise as a result of e-mail transmission. If verification is required please request a hard-copy version.";
						break;

					case DisclaimerType.VirusDisclaimer:
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "WARNING: ";
						((ReplaceableFragment)(TextBlock)SerializableFragments[SerializableFragments.Count - 1]).CharacterStyle.Bold = true;
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "Computer viruses can be transmitted via email. The recipient should check this email and any attachments for the presence of viruses. The company accepts no liability for any damage caused by any virus transmitted by this email. E-mail transmission cannot be guaranteed to be secure or error-free as information could be intercepted, corrupted, lost, destroyed, arrive late or incomplete, or contain viruses. The sender therefore does not accept liability for any errors or omissions in the contents of this message, which arise as a result of e-mail transmission. ";
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "WARNING: ";
						((ReplaceableFragment)(TextBlock)SerializableFragments[SerializableFragments.Count - 1]).CharacterStyle.Bold = true;
						((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "Although the company has taken reasonable precautions to ensure no viruses are present in this email, the company cannot accept responsibility for any loss or damage arising from the use of this email or attachments.";
						break;

					// Reached only for a value outside the declared members, such as an integer
					// cast to DisclaimerType.
					default:
						throw new NotImplementedException();
				}

				// Mirrors the Above branch, with the separator placed before the registration
				// block instead of after it; None matches neither branch.
				if (ShowRegisteredDetails == RegisteredDetailsPosition.Below)
				{
					((TextBlock)AddComponent(duplicatedFragments, typeof(TextBlock))).Content = "\r\n\r\n";
					LayoutRegisteredDetails(duplicatedFragments);
				}
			}
			finally
			{
				// Runs on every exit from the try, including the NotImplementedException from the
				// default case.
				ResumeChangeNotifications();
			}
		}

		/// <summary>
		/// Only a variant built as DesignVariant&lt;DisclaimerBase&gt; is adopted, by copying its
		/// typed design clone. Any other variant is ignored without error.
		/// </summary>
		public void AdoptVariant(IDesignVariant variantToAdopt)
		{
			DesignVariant<DisclaimerBase> dv = variantToAdopt as DesignVariant<DisclaimerBase>;
			if (dv != null) CopyFrom(dv.TypedDesignClone);
		}

		/// <summary>
		/// Offers either Content or the two generator settings, never both. This matches OnLayout,
		/// which ignores Type and ShowRegisteredDetails while CustomLayout is on.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public DesignPropertyCollection LayoutProperties
		{
			get
			{
				DesignPropertyCollection dpc = new DesignPropertyCollection();
				if (CustomLayout)
				{
					dpc.AddProperty(this, "Content");
				}
				else
				{
					dpc.AddProperty(this, "Type");
					dpc.AddProperty(this, "ShowRegisteredDetails");
				}
				return dpc;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[XmlIgnore]
		public DesignVariantCollection PermutedDesignVariants
		{
			get
			{
				DesignVariantCollection dvc = new DesignVariantCollection();
				dvc.IterateProperty<DisclaimerBase>(this, Part.Designer, "ShowRegisteredDetails", Enum.GetValues(typeof(RegisteredDetailsPosition)), Common.EnumDescriptionAttribute.GetDescriptions(typeof(RegisteredDetailsPosition)), "Registered details");
				// Adds one variant per DisclaimerType value under the 'Text' heading, labelled
				// with the Description texts. Part.Designer is read without the null checks
				// OnLayout makes, so a part must be set.
				dvc.IterateProperty<DisclaimerBase>(this, Part.Designer, "Type", Enum.GetValues(typeof(DisclaimerType)), Common.EnumDescriptionAttribute.GetDescriptions(typeof(DisclaimerType)), "Text");
				return dvc;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public override DesignPropertyCollection DynamicProperties
		{
			get
			{
				// Starts from the base collection and appends LayoutProperties. This is how the
				// Browsable(false) Type and ShowRegisteredDetails still reach the designer.
				DesignPropertyCollection dpc = base.DynamicProperties;
				dpc.AddRange(LayoutProperties);
				return dpc;
			}
		}
	}
}
