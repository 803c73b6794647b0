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
	/// The part of the original message which appears below the reply, starting at the reply separator.
	/// </summary>
	/// <remarks>Whether the reply separator itself is written is controlled by <see cref="IncludeReplySeparator"/>.</remarks>
	[Serializable]
	public class MessageBelowSeparator : MessagePart
	{
		/// <summary>
		/// The default display name used by the constructor.
		/// </summary>
		private const string DefaultDisplayName = "Original Message Below Reply";

		/// <summary>
		/// The field itself defaults to false. Every constructor sets it, though: true for new
		/// components, and the source's value for copies.
		/// </summary>
		private bool _includeReplySeparator;

		/// <summary>
		/// Whether to include or exclude the reply separator from the content
		/// </summary>
		[DefaultValue(true),
		Description("Control whether the reply separator string should be included in the content or not"),
		Category("Appearance")]
		public bool IncludeReplySeparator
		{
			get
			{
				return _includeReplySeparator; 
			}
			set
			{
				_includeReplySeparator = value;
			}
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="MessageBelowSeparator"/> class.
		/// </summary>
		public MessageBelowSeparator()
		{
			// Fix up 'Display name' default value
			DisplayName = DefaultDisplayName;
			// True matches the DefaultValue(true) attribute, so the designer treats a new
			// component as unchanged.
			IncludeReplySeparator = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageBelowSeparator"/> class.
		/// </summary>
		/// <param name="insertableObject">The <see cref="Melmeto.Data.Templates.IInsertableObject"/> that represents the new MessageBelowSeparator component.</param>
		/// <param name="part">The <see cref="Melmeto.Data.Templates.PartBase"/> that the MessageBelowSeparator will be added into.</param>
		public MessageBelowSeparator(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
			// Fix up 'Display name' default value
			DisplayName = DefaultDisplayName;
			IncludeReplySeparator = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageBelowSeparator"/> class.
		/// </summary>
		/// <param name="other">The <see cref="MessageBelowSeparator"/> to copy.</param>
		public MessageBelowSeparator(MessageBelowSeparator other) : base(other) 
		{
			// The flag is copied explicitly here rather than being left to the base copy.
			IncludeReplySeparator = other.IncludeReplySeparator;
		}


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
			get { return "Content of the original message below reply"; }
		}

		/// <summary>
		/// The component's icon
		/// </summary>
		public override Icon Icon
		{
			get { return Resources.Icons.BelowSeparator; }
		}

		/// <summary>
		/// Returns a <see cref="Fragment"/> instance implemented by this component.
		/// </summary>
		public override IFragment CreateFragment(PartBase part)
		{
			return new MessageBelowSeparator(this, part);
		}

		/// <summary>
		/// Creates a copy of the component.
		/// </summary>
		public override object Clone()
		{
			return new MessageBelowSeparator(this);
		}

		/// <summary>
		/// Generates the code required to emit this object in the resultant customized email's
		/// rich text.
		/// </summary>
		/// <param name="compiler">The <see cref="Melmeto.Data.Templates.TemplateCompiler"/> to compile into.</param>
		public override void Compile(TemplateCompiler compiler)
		{
			if (IncludeReplySeparator)
			{
				compiler.Comment("Output the original message below the reply here");
			}
			else
			{
				compiler.Comment("Output the original message below the reply, including the separator here");
			}


			// Write the MessageBelowSeparator to the output
			CodeMethodInvokeExpression statement = new CodeMethodInvokeExpression(
				new CodeVariableReferenceExpression(compiler.OutputName), "Write");

			// True writes the generated class's "MessageBelowSeparatorWithReply" property and
			// false writes "MessageBelowSeparator". Both names are plain strings and must both
			// exist on the generated class.
			statement.Parameters.Add (
				new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), IncludeReplySeparator ? "MessageBelowSeparatorWithReply" : "MessageBelowSeparator")
				);

			// Appending keeps the write in template order, so the text appears where the component
			// is placed.
			compiler.Statements.Add(statement);
		}

	}
}
