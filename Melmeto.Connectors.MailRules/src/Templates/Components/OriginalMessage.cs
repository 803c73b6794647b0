using System;
using System.CodeDom;
using System.ComponentModel;
using System.Drawing;

using Melmeto.Common;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Common.Framework35Compatibility;

using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Templates.Components
{
	/// <summary>
	/// The body of the original message (whether this is a reply or an originating message drafted by the user)
	/// </summary>
	/// <remarks>If you just want the original email in the heirarchy you should use this parameter since it will show the rewply or the original as required. However if for example you are implementing an Outlook reply template (which will show the originating text beneath the reply) then you may want to have some more control over the output in which case use the parameters that split this into 2 separate message-based fields</remarks>
	[System.Serializable]
	public class OriginalMessage : MessagePart
	{
		/// <summary>
		/// The default display name used by the constructor.
		/// </summary>
		private const string DefaultDisplayName = "Original Message";

		/// <summary>
		/// Initializes a new instance of the <see cref="OriginalMessage"/> class.
		/// </summary>
		public OriginalMessage()
		{
			// Fix up 'Display name' default value
			DisplayName = DefaultDisplayName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OriginalMessage"/> class.
		/// </summary>
		/// <param name="insertableObject">The <see cref="Melmeto.Data.Templates.IInsertableObject"/> that represents the new OriginalMessage component.</param>
		/// <param name="part">The <see cref="Melmeto.Data.Templates.PartBase"/> that the OriginalMessage will be added into.</param>
		public OriginalMessage(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
			// Fix up 'Display name' default value
			DisplayName = DefaultDisplayName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OriginalMessage"/> class.
		/// </summary>
		/// <param name="other">The <see cref="OriginalMessage"/> to copy.</param>
		public OriginalMessage(OriginalMessage other) : base(other) {}


		/// <summary>
		/// Defines the name of the component displayed in the IDE.
		/// </summary>
		[DefaultValue(DefaultDisplayName)]
		public override string DisplayName
		{
			get { return base.DisplayName; }
			set { base.DisplayName = value; }
		}

		/// <summary>
		/// The component's description, resented by widgets.
		/// </summary>
		public override string Description
		{
			get { return "Content of the original message"; }
		}

		/// <summary>
		/// The component's icon
		/// </summary>
		public override Icon Icon
		{
			get { return Resources.Icons.OriginalText; }
		}

		/// <summary>
		/// Returns a <see cref="Fragment"/> instance implemented by this component.
		/// </summary>
		public override IFragment CreateFragment(PartBase part)
		{
			// Each placed instance is a new object bound to the given part. The toolbox instance
			// is only its source.
			return new OriginalMessage(this, part);
		}
		
		/// <summary>
		/// Creates a copy of the component.
		/// </summary>
		public override object Clone()
		{
			return new OriginalMessage(this);
		}

		/// <summary>
		/// Generates the code required to emit this object in the resultant customized email's rich text
		/// </summary>
		/// <param name="compiler">The <see cref="Melmeto.Data.Templates.TemplateCompiler"/> to compile into.</param>
		public override void Compile(TemplateCompiler compiler)
		{
			// This text is emitted as a comment into the generated code, not into the email.
			compiler.Comment("Output the original message body here");

			// Write the original message to the output
			CodeMethodInvokeExpression statement = new CodeMethodInvokeExpression(
				new CodeVariableReferenceExpression(compiler.OutputName), "Write");

			// This produces Output.Write(this.OriginalMessage). The property name is a string that
			// must match a property on the generated class, and a mismatch is not detected here.
			statement.Parameters.Add(
				new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "OriginalMessage")
				);

			// The write is appended in template order, so the body appears at the component's
			// position among the other statements.
			compiler.Statements.Add(statement);
		}
	}
}
