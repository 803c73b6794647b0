using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
	/// <summary>
	/// Represents a mail to Hyperlink
	/// </summary>
	[Serializable]
	[Obsolete("Use the newer class 'NewReplyToSender' (if it has been implemented) instead")]
	public class ReplyToSender : Hyperlink
	{
		#region Attributes

		#region Constants

		/// <summary>
		/// Default display name
		/// </summary>
		private const string DefaultDisplayName = "E-mail (as hyperlink)";

		#endregion

		#endregion

		#region Constructor

		/// <summary>
		/// Creates a new insertable Reply to Sender object.
		/// </summary>
		public ReplyToSender()
		{
			DisplayName = DefaultDisplayName; 
		}

		/// <summary>
		/// Creates a new Reply to Sender object
		/// </summary>
		/// <param name="insertableObject">The insertable.</param>
		/// <param name="part">The part where this Insertable Component is added.</param>
		/// <returns>Insertable component.</returns>
		public ReplyToSender(IInsertableObject insertableObject, PartBase part) :
			base(insertableObject, part)
		{
			// Kept equal to the DefaultValue on DisplayName so XmlSerializer omits it while
			// unchanged.
			DisplayName = DefaultDisplayName;

			// Adding more user friendly fragments that will replace the defaults.
			System.Reflection.PropertyInfo emailAddressInfo = typeof(MailRulesImprint).GetProperty("EmailAddress");
			// Properties are looked up by name, so these strings must match MailRulesImprint
			// property names; GetProperty returns null when no public property matches.
			System.Reflection.PropertyInfo displayNameInfo = typeof(MailRulesImprint).GetProperty("DisplayName");

			// Hyperlink to Sender
			Link.Content.Clear();
			// The base fragments are cleared first so the scheme opens the href, giving "mailto:"
			// followed by the sender's address. LinkText and Title are not cleared, so their
			// fragments are appended to whatever they already hold.
			Link.Content.AddFragment(new ConstantFragment("mailto:"));
			Link.Content.AddFragment(new FormatableStringFragment(new TemplateField(emailAddressInfo), part));

			// Hyperlink Text
			LinkText.Content.AddFragment(new FormatableStringFragment(new TemplateField(emailAddressInfo), part));

			// Hyperlink Title
			Title.Content.AddFragment(new ConstantFragment("Click to send email to "));
			// The trailing space in the constant above separates the text from the sender's
			// display name.
			Title.Content.AddFragment(new FormatableStringFragment(new TemplateField(displayNameInfo), part));
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="other">The ReplyToSender instance to copy.</param>
		public ReplyToSender(ReplyToSender other) :
			base(other)
		{ }

		#endregion

		#region Properties

		/// <summary>
		/// Gets and sets the name displayed for the component
		/// </summary>
		[DefaultValue(DefaultDisplayName)]
		public override string DisplayName
		{
			// Overridden only to carry the DefaultValue attribute; get and set defer to the base
			// property.
			get { return base.DisplayName; }
			set { base.DisplayName = value; }
		}

		/// <summary>
		/// The category name in the InsertablePool.
		/// </summary>
		public override string Category
		{ get { return "Message Sender.General"; } }

		/// <summary>
		/// Categort ordering for the InsertablePool.
		/// </summary>
		public override string CategorySort
		{ get { return "001"; } }

		/// <summary>
		/// Define your component order in the different user interfaces using this property.
		/// A string of any type containing an alphanumeric value.
		/// </summary>
		/// <remarks>
		/// Is the "displayName" short enough to be displayed in the visual editor? If it is longer than 10 letters:
		/// fix so that it displays the needed info within the size and give it a "sort"-value of "0080".
		/// If it is short enough to not be a problem give it a "sort"-value of "0097".
		/// </remarks>
		public override string Sort
		{ get { return "0085"; } }

		/// <summary>
		/// Description that is displayed beside the properties box when the component is highlighted.
		/// </summary>
		public override string Description
		{ get { return "The E-mail from the AD including a mailto: hyperlink"; } }

		/// <summary>
		/// The icon used in the InsertablePool.
		/// </summary>
		/// <remarks>A bitmap, should be 32x32 pixels</remarks>
		public override Icon Icon
		{ get { return Melmeto.Connectors.MailRules.Resources.Icons.ReplyToSender; } }

		#endregion

		#region Methods

		/// <summary>
		/// Generates a ReplyToSender object fragment
		/// </summary>
		/// <param name="part">The part in which we want to create a fragment.</param>
		/// <returns>A fragment that represents a ReplyToSender component.</returns>
		public override IFragment CreateFragment(PartBase part)
		{
			// Each call builds a new component whose template fields are bound to the given part.
			return new ReplyToSender(this, part);
		}

		/// <summary>
		/// Clones current insertable object ReplyToSender.
		/// </summary>
		/// <returns>Cloudned insertable object.</returns>
		public override object Clone()
		{
			// Copies through the copy constructor rather than rebuilding the link fragments.
			return new ReplyToSender(this);
		}

		#endregion
	}
}
