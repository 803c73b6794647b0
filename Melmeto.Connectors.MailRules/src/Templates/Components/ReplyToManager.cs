using System;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;

using Melmeto.Common;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
	/// <summary>
	/// A hyperlink field containing the sender's manager's e-mail address with a mailto: Link
	/// </summary>
	
    [Serializable]
    [Obsolete("Use the newer class 'NewReplyToManager' (if it has been implemented) instead")]
    public class ReplyToManager : Hyperlink
	{
		/// <summary>
		/// The default display name used by the constructor.
		/// </summary>
		private const string DefaultDisplayName = "Manager's E-mail (as hyperlink)";

		/// <summary>
		/// Initializes a new instance of the <see cref="ReplyToManager"/> class.
		/// </summary>
		public ReplyToManager()
		{
			// Fix up 'Display name' default value
			DisplayName = DefaultDisplayName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReplyToManager"/> class.
		/// </summary>
		/// <param name="insertableObject">The <see cref="Melmeto.Data.Templates.IInsertableObject"/> that represents the new ReplyToManager component.</param>
		/// <param name="part">The <see cref="Melmeto.Data.Templates.PartBase"/> that the ReplyToManager will be added into.</param>
		public ReplyToManager(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
			// Fix up 'Display name' default value
			DisplayName = DefaultDisplayName;

			// GetProperty returns null when there is no public property of that name. Both strings
			// must therefore match members of MailRulesImprint exactly.
			PropertyInfo emailProp = typeof(MailRulesImprint).GetProperty("ManagerEmail");
			PropertyInfo displayNameProp = typeof(MailRulesImprint).GetProperty("ManagerDisplayName");

			// Set up data sources and connect controls
			Link.Content.Clear();
			// The link is built as "mailto:" followed by the manager's address, so an address
			// value x gives "mailto:x".
			Link.Content.AddFragment(new ConstantFragment("mailto:"));
			Link.Content.AddFragment(new FormatableStringFragment(new TemplateField(emailProp), part));
			// The visible text is the bare address without "mailto:". Unlike Link, LinkText is not
			// cleared first.
			LinkText.Content.AddFragment(new FormatableStringFragment(new TemplateField(emailProp), part));

			// The trailing space in the constant separates it from the manager's display name that
			// follows. Title is also not cleared first.
			Title.Content.AddFragment(new ConstantFragment("Click to send email to "));
			Title.Content.AddFragment(new FormatableStringFragment(new TemplateField(displayNameProp), part));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReplyToManager"/> class.
		/// </summary>
		/// <param name="other">The <see cref="ReplyToManager"/> to copy.</param>
		public ReplyToManager(ReplyToManager other) : base(other) {}


		/// <summary>
		/// Defines the name of the component displayed in the IDE.
		/// </summary>
		[DefaultValue("Manager's E-mail (as hyperlink)")]
		public override string DisplayName
		{
			get { return base.DisplayName; }
			set { base.DisplayName = value; }
		}

		/// <summary>
		/// The category of the component in the IDE's toolbox
		/// </summary>
		public override string Category
		{
			get { return "Message Sender.Organization"; }
		}
	
		/// <summary>
		/// Defines the way that the component is sorted in the displayed list.
		/// </summary>
		public override string CategorySort
		{
			get { return "004"; }
		}


		/// <summary>
		/// The sort order of the manager's E-mail hyperlink within the toolbox
		/// </summary>
		public override string Sort
		{
			get { return "0046"; }
		}

		/// <summary>
		/// The component's description, resented by widgets.
		/// </summary>
		public override string Description
		{
			get { return "The Manager's E-mail from the AD including a mailto: hyperlink"; }
		}

		/// <summary>
		/// The component's icon
		/// </summary>
		public override Icon Icon
		{
			get { return Resources.Icons.ReplyToSender; }
		}

		/// <summary>
		/// Returns a <see cref="Fragment"/> instance implemented by this component.
		/// </summary>
		public override IFragment CreateFragment(PartBase part)
		{
			return new ReplyToManager(this, part);
		}

		/// <summary>
		/// Creates a copy of the component.
		/// </summary>
		public override object Clone()
		{
			return new ReplyToManager(this);
		}
	}
}
