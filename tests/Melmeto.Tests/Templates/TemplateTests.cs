/*
 * Compiles disclaimer templates into imprint classes and renders them in HTML, RTF and plain text
 * for the fixture's Alice, whose entry has displayName, title and mail loaded. Render also
 * requires each writer to report its document as complete. A second test points the manifest at a
 * class that is already compiled instead of compiling parts. The last checks that FileLocker fails
 * with UnauthorizedAccessException when its lock file cannot be created.
 */
using System;
using System.IO;
using System.Linq;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Custom;
using Melmeto.Data.Templates.Specialized;
using Melmeto.DirectoryServices;
using Melmeto.Tests.DirectoryServices;
using Xunit;

namespace Melmeto.Tests.Templates
{
	public class TemplateTests : IClassFixture<DirectoryFixture>
	{
		private static LocalDirectoryEntry Alice()
		{
			return LocalDirectoryEntry.Create(DirectoryFixture.Alice, "displayName", "title", "mail");
		}

		private static string Render(Imprint imprint, BaseTextWriter writer)
		{
			writer.Write(imprint);
			// Each render must leave the writer with DocumentComplete set, or the test fails
			// before returning the text.
			Assert.True(writer.DocumentComplete);
			return writer.BaseWriter.ToString();
		}

		[Fact]
		public void TemplateFromPartsCompilesAndRendersDirectoryFieldsInEachFormat()
		{
			var template = new DisclaimerTemplate { Name = "Sales disclaimer" };
			template.HtmlPart = new HtmlPart();
			template.HtmlPart.AddFragment(new ConstantFragment("<HTML><BODY><P>Sent by "));
			template.HtmlPart.AddFragment(new FormatableStringFragment(new TemplateField("AD", "DisplayName"), template.HtmlPart));
			template.HtmlPart.AddFragment(new ConstantFragment(", "));
			template.HtmlPart.AddFragment(new FormatableStringFragment(new TemplateField("AD", "JobTitle"), template.HtmlPart));
			template.HtmlPart.AddFragment(new ConstantFragment("</P></BODY></HTML>"));
			template.RtfPart = new RtfPart();
			template.RtfPart.AddFragment(new ConstantFragment("{\\rtf1\\ansi Sent by "));
			template.RtfPart.AddFragment(new FormatableStringFragment(new TemplateField("AD", "DisplayName"), template.RtfPart));
			template.RtfPart.AddFragment(new ConstantFragment("\\par}"));
			template.PlainTextPart = new PlainTextPart();
			template.PlainTextPart.AddFragment(new ConstantFragment("Sent by "));
			template.PlainTextPart.AddFragment(new FormatableStringFragment(new TemplateField("AD", "EmailAddress"), template.PlainTextPart));

			var imprint = (Disclaimer)template.CreateImprint();
			imprint.User = Alice();

			// The compiled class takes its name from the template's, with the space replaced:
			// "Sales disclaimer" becomes "Class_Sales_disclaimer".
			Assert.Equal("Class_Sales_disclaimer", imprint.GetType().Name);
			// The compiled class adds the fields it reads to the base list of the disclaimer's directory fields.
			Assert.Equal(new[] { "displayName", "title", "displayName", "mail" }, imprint.UsedProperties.Select(imprint.GetADFieldFrom).Skip(imprint.UsedProperties.Count - 4));
			Assert.Contains("<P>Sent by Alice Green, Account Manager</P>", Render(imprint, new HtmlTextWriter(new StringWriter())));
			Assert.Contains("{\\rtf1\\ansi Sent by Alice Green\\par}", Render(imprint, new RtfTextWriter(new StringWriter())));
			Assert.Equal("Sent by alice.green@melmeto.test", Render(imprint, new PlainTextWriter(new StringWriter())));
		}

		[Fact]
		public void ShippedCompiledTemplateRendersItsDocumentForAUser()
		{
			var template = new DisclaimerTemplate { Name = "Breach of Confidentiality" };
			// The manifest names an existing compiled type by its assembly-qualified name, and the
			// Same assertion checks the imprint links back to this template.
			template.TemplateManifest.CompiledTypeName = typeof(Class_Breach_of_Confidentiality).AssemblyQualifiedName;

			var imprint = (Disclaimer)template.CreateImprint();
			imprint.User = Alice();

			Assert.Same(template, imprint.Template);
			Assert.Contains("mailto:alice.green@melmeto.test", Render(imprint, new HtmlTextWriter(new StringWriter())));
			Assert.Contains("alice.green@melmeto.test", Render(imprint, new RtfTextWriter(new StringWriter())));
			Assert.Contains("alice.green@melmeto.test", Render(imprint, new PlainTextWriter(new StringWriter())));
		}

		/// <summary>A lock file that access is denied to on every try (here a folder of that name) fails the lock, not taken as held.</summary>
		[Fact]
		public void LockFileDeniedOnEveryTryFailsTheLock()
		{
			string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
			try
			{
				Directory.CreateDirectory(Path.Combine(folder, "signature.lock"));
				// The using block disposes the locker before the finally block deletes the folder.
				using (var locker = new FileLocker(Path.Combine(folder, "signature.htm")))
					Assert.Throws<UnauthorizedAccessException>(() => locker.CreateLockFile());
			}
			finally
			{
				// Recursive deletion also removes the directory standing in the lock file's place.
				Directory.Delete(folder, true);
			}
		}
	}
}
