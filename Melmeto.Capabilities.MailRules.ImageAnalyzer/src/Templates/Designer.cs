/*
 * Designs notification templates for the image-screening capability and renders their previews.
 * Before each preview, the designer attaches a reusable preview envelope to the imprint, gives it
 * a fixed sender, and prepares a categorizer that caches the directory fields the template uses.
 * Only then does it call the base renderer. The code-behind names the referenced assemblies and a
 * base imprint class; the correspondent subclass changes only that class name. Validation first
 * regenerates the HTML and RTF parts.
 */
using System.IO;
using System.Reflection;
using Melmeto.Connectors.MailRules.Features.TestPolicy;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Templates;
using Melmeto.Messaging;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates
{
	public class IADesigner : TemplateDesigner
	{
		public IADesigner(Template template) : base(template) { }

		internal IEnvelope PreviewEnvelope
		{
			get;
			set;
		}

		/// <summary>
		/// The stream is disposed when parsing ends; MessageProperties reads the bytes, and the
		/// test-policy converter turns them into an envelope.
		/// </summary>
		IEnvelope LoadEnvelope(byte[] messageData)
		{
			using (MemoryStream stream = new MemoryStream(messageData))
			{
				MessageProperties properties = MessageProperties.Load(stream);
				return TestPolicyImplementation.ConvertToEnvelope(properties);
			}
		}

		void CreateStandardPreviewEnvelopes()
		{
			PreviewEnvelope = LoadEnvelope(Connectors.MailRules.Resources.TextFiles.PreviewDataPlainText);
		}

		internal PreviewCategorizer Categorizer
		{
			get;
			set;
		}

		/// <summary>
		/// Loads default standard messages into designer
		/// </summary>
		internal void LoadDefaultPreviewMessages()
		{
			// Clearing the categorizer makes the next preview build a new one, which drops any
			// cached properties.
			Categorizer = null;

			CreateStandardPreviewEnvelopes();
		}


		protected override void UpdateImprintForPreview(Imprint i, string previewMimeType)
		{
			// Precondition: the imprint must be an IAImprint; otherwise `as` yields null and the
			// assignment to Envelope throws.
			IAImprint imprint = i as IAImprint;

			// The envelope is created only once and then reused, so later previews keep changes
			// made to it.
			if (PreviewEnvelope == null)
			{
				CreateStandardPreviewEnvelopes();
			}

			imprint.Envelope = PreviewEnvelope;

			// Sender and Message.From are both set to the same fixed preview address on every
			// preview.
			imprint.Envelope.Sender = imprint.Envelope.Message.From = MailUser.Create(SmtpMailAddress.Create("preview.sender@mail.example"));

			if (Categorizer == null)
			{
				Categorizer = new PreviewCategorizer();
			}

			imprint.Categorizer = Categorizer;

			// Every field the template uses is requested before Categorize runs, so
			// EnsurePropertiesAvailable can then load them all for the sender.
			foreach (PropertyInfo property in imprint.UsedProperties)
			{
				imprint.Categorizer.RequestCachedProperty(imprint.GetADFieldFrom(property));
			}

			imprint.Categorizer.Categorize(imprint.Envelope.Message.From);
			imprint.Categorizer.EnsurePropertiesAvailable(imprint.Envelope.Message.From);

			// The base render runs last, after the envelope and categorizer are attached.
			base.UpdateImprintForPreview(i, previewMimeType);
		}

		/// <summary>
		/// The returned string must name a type inside one of the assemblies referenced in
		/// CreateCodeBehind.
		/// </summary>
		protected virtual string CodeBehindBaseClass
		{
			get
			{
				IAImprint dummyImprint = new IAImprint();
				return "Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates.IAImprint";
			}
		}

		protected override CodeBehind CreateCodeBehind()
		{
			CodeBehind behind = new CodeBehind();
			behind.ReferencedAssemblies.Add("Melmeto.DirectoryServices.Dll");
			behind.ReferencedAssemblies.Add("Melmeto.Capabilities.MailRules.ImageAnalyzer.dll");
			behind.ReferencedAssemblies.Add("Melmeto.Messaging.TemplateIntegration.dll");

			behind.Bases.Add(CodeBehindBaseClass);
			return behind;
		}

		/// <summary>
		/// Regenerates the HTML and RTF parts from the plain text, then validates the template
		/// </summary>
		/// <returns>True if the template validates OK, otherwise false</returns>
		public override bool Validate()
		{
			// Make sure all rules are up to date
			GenerateHtmlFromPlainText();
			GenerateRtfFromPlainText();

			return base.Validate();
		}

		protected override PlainTextPart CreatePlainTextPart()
		{
			return new PlainTextPart();
		}

		protected override RtfPart CreateRtfPart()
		{
			return new RtfPart();
		}

		protected override HtmlPart CreateHtmlPart()
		{
			return new HtmlPart();
		}
	}

	/// <summary>
	/// Differs from IADesigner only in the code-behind base class.
	/// </summary>
	public class IACorrespondentDesigner : IADesigner
	{
		public IACorrespondentDesigner(Template template) : base(template)
		{
		}

		protected override string CodeBehindBaseClass
		{
			get { return "Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates.IACorrespondentImprint"; }
		}
	}
}
