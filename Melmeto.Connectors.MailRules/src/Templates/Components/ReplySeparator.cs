using System;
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
	/// The separator string that defines the point in the email (usually) after which the incoming message is ignored and the message is deemed to have finished
	/// </summary>
    
    [Serializable]
    [Obsolete("There is no reply separator field")]
    public class ReplySeparator :  InsertableComponent
	{
		/// <summary>
		/// The default display name used by the constructor.
		/// </summary>
		private const string DefaultDisplayName = "Reply Separator";

		/// <summary>
		/// Initializes a new instance of the <see cref="ReplySeparator"/> class.
		/// </summary>
		public ReplySeparator()
		{
			// Fix up 'Display name' default value
			DisplayName = DefaultDisplayName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReplySeparator"/> class.
		/// </summary>
		/// <param name="insertableObject">The <see cref="Melmeto.Data.Templates.IInsertableObject"/> that represents the new ReplySeparator component.</param>
		/// <param name="part">The <see cref="Melmeto.Data.Templates.PartBase"/> that the ReplySeparator will be added into.</param>
		public ReplySeparator(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
			// Fix up 'Display name' default value
			DisplayName = DefaultDisplayName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReplySeparator"/> class.
		/// </summary>
		/// <param name="other">The <see cref="ReplySeparator"/> to copy.</param>
		public ReplySeparator(ReplySeparator other) : base(other) {}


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
		/// The category of the component in the IDE's toolbox
		/// </summary>
		public override string Category
		{
			// This category is "Message", unlike the "Message Sender" categories of the sender
			// components.
			get { return "Message"; }
		}
	
		/// <summary>
		/// Defines the way that the component is sorted in the displayed list.
		/// </summary>
		public override string CategorySort
		{
			get { return "000"; }
		}

		/// <summary>
		/// The component's description, resented by widgets.
		/// </summary>
		public override string Description
		{
			get { return "Specifies location of the reply separator in the text of the email"; }
		}

		/// <summary>
		/// The component's icon
		/// </summary>
		public override Icon Icon
		{
			get { return Resources.Icons.Separator; }
		}

		/// <summary>
		/// Returns a <see cref="Fragment"/> instance implemented by this component.
		/// </summary>
		public override IFragment CreateFragment(PartBase part)
		{
			// Each placed instance is a new object bound to the given part. The toolbox instance
			// is only its source.
			return new ReplySeparator(this, part);
		}
		
		/// <summary>
		/// Creates a copy of the component.
		/// </summary>
		public override object Clone()
		{
			return new ReplySeparator(this);
		}

		
		/// <summary>
		/// code generation routine
		/// </summary>
		public override void Compile(TemplateCompiler compiler)
		{
			// This text is emitted as a comment into the generated code, not into the email.
			compiler.Comment("Output the reply separator here");

			// Write the ReplySeparator to the output
			System.CodeDom.CodeMethodInvokeExpression statement = new System.CodeDom.CodeMethodInvokeExpression(
				new System.CodeDom.CodeVariableReferenceExpression(compiler.OutputName), "Write");

			// This produces Output.Write(this.ReplySeparator). The name is a plain string that
			// must match a property on the generated class, and nothing here checks it.
			statement.Parameters.Add (
				new System.CodeDom.CodePropertyReferenceExpression(new System.CodeDom.CodeThisReferenceExpression(), "ReplySeparator")
				
				);

			// The write is appended in template order, so the output appears where the component
			// is placed.
			compiler.Statements.Add(statement);
		}
	}
}
