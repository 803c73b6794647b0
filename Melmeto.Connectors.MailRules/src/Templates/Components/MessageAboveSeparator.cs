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
	/// The part containing the original message which appears above the body of the reply as far as the reply separator (if this exists).
	/// </summary>
	/// <remarks>Most recent replies by Outlook place the originating message above the response.</remarks>
	[System.Serializable]
	public class MessageAboveSeparator : MessagePart
	{
		/// <summary>
		/// The default display name used by the constructor.
		/// </summary>
		private const string DefaultDisplayName = "Original Message Above Reply Separator";

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageAboveSeparator"/> class.
		/// </summary>
		public MessageAboveSeparator()
		{
			// Fix up 'Display name' default value
			DisplayName = DefaultDisplayName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageAboveSeparator"/> class.
		/// </summary>
		/// <param name="insertableObject">The <see cref="Melmeto.Data.Templates.IInsertableObject"/> that represents the new MessageAboveSeparator component.</param>
		/// <param name="part">The <see cref="Melmeto.Data.Templates.PartBase"/> that the MessageAboveSeparator will be added into.</param>
		public MessageAboveSeparator(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
			// Fix up 'Display name' default value
			DisplayName = DefaultDisplayName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageAboveSeparator"/> class.
		/// </summary>
		/// <param name="other">The <see cref="MessageAboveSeparator"/> to copy.</param>
		public MessageAboveSeparator(MessageAboveSeparator other) : base(other) {}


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
			get { return "Content of the original message above reply"; }
		}

		/// <summary>
		/// The component's icon
		/// </summary>
		public override Icon Icon
		{
			get { return Resources.Icons.AboveSeparator; }
		}

		/// <summary>
		/// Returns a <see cref="Fragment"/> instance implemented by this component.
		/// </summary>
		public override IFragment CreateFragment(PartBase part)
		{
			return new MessageAboveSeparator(this, part);
		}
		
		/// <summary>
		/// Creates a copy of the component.
		/// </summary>
		public override object Clone()
		{
			return new MessageAboveSeparator(this);
		}

		/// <summary>
		/// Generates the code required to emit this object in the resultant customized email's rich content.
		/// </summary>
		/// <param name="compiler">The <see cref="Melmeto.Data.Templates.TemplateCompiler"/> to compile into.</param>
		public override void Compile(TemplateCompiler compiler)
		{
			// This text is emitted as a comment into the generated code, not into the email.
			compiler.Comment("Output the original message above the reply here");

			// Write the MessageAboveSeparator to the output
			CodeMethodInvokeExpression statement = new CodeMethodInvokeExpression(
				new CodeVariableReferenceExpression(compiler.OutputName), "Write");

			// This produces a call of the form Output.Write(this.MessageAboveSeparator). The
			// property is named by a string, so it must match a property on the generated class
			// exactly, and nothing here checks that.
			statement.Parameters.Add (
				new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "MessageAboveSeparator")
				
				);

			// Appending keeps the write in template order, so this part appears wherever the
			// component sits among the other statements.
			compiler.Statements.Add(statement);
		}
	}
}
