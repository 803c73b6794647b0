using System;
using System.ComponentModel;
using System.Drawing;

using Melmeto.Common;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
	/// <summary>
	/// A hyperlink field containing the sender's Web page with an http:// Link
	/// </summary>
    
    [Serializable]
    [Obsolete("Use the newer class 'NewHomePage' (if it has been implemented) instead")]
    public class HomePage : Hyperlink
	{
		/// <summary>
		/// The default display name used by the constructor.
		/// </summary>
		private const string DefaultDisplayName = "Web page (as hyperlink)";

		/// <summary>
		/// Initializes a new instance of the <see cref="HomePage"/> class.
		/// </summary>
		public HomePage()
		{
			// Fix up 'Display name' default value
			DisplayName = DefaultDisplayName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HomePage"/> class.
		/// </summary>
		/// <param name="insertableObject">The <see cref="Melmeto.Data.Templates.IInsertableObject"/> that represents the new Homepage component.</param>
		/// <param name="part">The <see cref="Melmeto.Data.Templates.PartBase"/> that the Homepage will be added into.</param>
		public HomePage(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
			// Fix up 'Display name' default value
			DisplayName = DefaultDisplayName;
			
			Link.Clear();
			Link.AddConstant("http://");
			Link.AddField(typeof(MailRulesImprint), "WebPage");
			LinkText.AddField(typeof(MailRulesImprint), "WebPage");
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HomePage"/> class.
		/// </summary>
		/// <param name="other">The <see cref="HomePage"/> to copy.</param>
		public HomePage(HomePage other) : base(other) {}


		/// <summary>
		/// Defines the name of the component displayed in the IDE.
		/// </summary>
		[DefaultValue("Web page (as hyperlink)")]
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
			get { return "Message Sender.General"; }
		}
	
		/// <summary>
		/// Defines the way that the component is sorted in the displayed list.
		/// </summary>
		public override string CategorySort
		{
			get { return "001"; }
		}


		/// <summary>
		/// The sort order of the Web page hyperlink within the toolbox
		/// </summary>
		public override string Sort
		{
			// Kept as four digits, like the other Sort values, for example "0000" for the contact
			// block.
			get { return "0095"; }
		}

		/// <summary>
		/// The component's description, resented by widgets.
		/// </summary>
		public override string Description
		{
			get { return "The Web page from the AD including a hyperlink"; }
		}

		/// <summary>
		/// The component's icon
		/// </summary>
		public override Icon Icon
		{
			get { return Resources.Icons.HomePage; }
		}

		/// <summary>
		/// Returns a <see cref="Fragment"/> instance implemented by this component.
		/// </summary>
		public override IFragment CreateFragment(PartBase part)
		{
			// Each placed instance is a new object bound to the given part. The toolbox instance
			// is only its source.
			return new HomePage(this, part);
		}

		/// <summary>
		/// Creates a copy of the component.
		/// </summary>
		public override object Clone()
		{
			return new HomePage(this);
		}
	}
}
