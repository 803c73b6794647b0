/*
 * Covers templates moving through packages: a gallery export that TemplateReader reads and a new
 * template imports, a shipped package saved and reopened, a contact block layout round-tripped
 * through the part serializer, and an ADField render. Renders use a Disclaimer imprint for the
 * fixture's Alice with displayName, title and mail loaded. Package files go to unique temp paths
 * and are deleted in finally blocks, so a failing assertion still removes them.
 */
using System;
using System.IO;
using Melmeto.Common.Gallery;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Specialized;
using Melmeto.DirectoryServices;
using Melmeto.TemplateEditor.Templates;
using Melmeto.Tests.DirectoryServices;
using Xunit;

namespace Melmeto.Tests.Templates
{
	public class TemplatePackageTests : IClassFixture<DirectoryFixture>
	{
		private static string RenderHtml(Template template)
		{
			var imprint = (Disclaimer)template.CreateImprint();
			imprint.User = LocalDirectoryEntry.Create(DirectoryFixture.Alice, "displayName", "title", "mail");
			var writer = new HtmlTextWriter(new StringWriter());
			writer.Write(imprint);
			return writer.BaseWriter.ToString();
		}

		[Fact]
		public void ExportedGalleryEntryIsReadByTheTemplateLibraryAndImportsToTheSameRendering()
		{
			var template = new DisclaimerTemplate { Name = "Packaged" };
			template.HtmlPart = new HtmlPart();
			template.HtmlPart.AddFragment(new ConstantFragment("<P>"));
			template.HtmlPart.AddFragment(new FormatableStringFragment(new TemplateField("AD", "DisplayName"), template.HtmlPart) { Prefix = "By " });
			var text = new TextBlock(template.HtmlPart) { Content = " - thanks" };
			text.CharacterStyle.Bold = true;
			template.HtmlPart.AddFragment(text);
			template.HtmlPart.AddFragment(new ConstantFragment("</P>"));
			// A GUID file name keeps concurrent runs from sharing a package file.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
			try
			{
				((IGalleryEntry)template).Export(path, null);

				var reader = new TemplateReader(path);
				// TemplateReader reads the package's details without importing it into a template.
				Assert.True(reader.IsValid);
				Assert.Equal("Packaged", reader.Details.DisplayName);

				var imported = new DisclaimerTemplate();
				((IGalleryEntry)imported).Import(path, null);
				Assert.Equal("Packaged", imported.DisplayName);
				// "By " is the field's prefix before the display name, and only the text block
				// carries the bold style.
				Assert.Equal("<P>By Alice Green<font style='font-weight:bold;'> - thanks</font></P>", RenderHtml(imported));
				Assert.Equal(RenderHtml(template), RenderHtml(imported));
			}
			finally
			{
				File.Delete(path);
			}
		}

		/// <summary>
		/// Sample002 written back to its package (its parts' fragments into fields files, as the editor's Save &amp; Close does)
		/// and read again (as a console restart does): its plain text keeps the blank line and line break between its fields.
		/// </summary>
		[Fact]
		public void SavedAndReloadedPackageKeepsWhiteSpaceOnlyTextBetweenFields()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
			// The shipped package is copied to a temp path so that saving changes only the copy,
			// never the file in the build output.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template Library", "b474572d-a903-4158-a2d3-8340bae72e2a", "68370d36-e56f-5812-83fc-6805f25d6e6f.zip"), path);
			try
			{
				var template = new SignatureTemplate(null, new ItemMoniker(path));
				string shipped = template.PlainTextPart.Markup;
				Assert.Contains("{DisplayName}\n\n{JobTitle}\n{CompanyName}", shipped);
				// Writes the template back into the package file at the temp path.
				template.Serialize(true);

				// A fresh template opened on the same file must give the same plain-text markup as
				// before saving.
				Assert.Equal(shipped, new SignatureTemplate(null, new ItemMoniker(path)).PlainTextPart.Markup);
			}
			finally
			{
				File.Delete(path);
			}
		}

		/// <summary>A contact block set to the single-line layout keeps it when its part is written and read again.</summary>
		[Fact]
		public void ContactBlockKeepsItsSingleLineLayoutWhenItsPartIsSavedAndRead()
		{
			var template = new DisclaimerTemplate { Name = "Contact" };
			template.HtmlPart = new HtmlPart();
			template.HtmlPart.AddFragment(new ContactBlock(template.HtmlPart) { Layout = ContactBlockLayout.SingleLine });
			var xml = new StringWriter();
			template.Serializer.Serialize(xml, template.HtmlPart.Fragments);

			// The part's fragments come back as a new collection, so the layout read here comes
			// only from the XML.
			var fragments = (FragmentCollection<ReplaceableFragment>)template.Serializer.Deserialize(new StringReader(xml.ToString()));

			Assert.Equal(ContactBlockLayout.SingleLine, ((ContactBlock)fragments[0]).Layout);
		}

		[Fact]
		public void ComponentThatOnlyRendersItselfIsWrittenByTheCompiledTemplate()
		{
			var template = new DisclaimerTemplate { Name = "Render only" };
			template.HtmlPart = new HtmlPart();
			template.HtmlPart.AddFragment(new ConstantFragment("<P>"));
			// The "title" attribute loaded in the entry supplies the value after the "Job: "
			// prefix.
			template.HtmlPart.AddFragment(new ADField(template.HtmlPart) { Field = "title", Prefix = "Job: " });
			template.HtmlPart.AddFragment(new ConstantFragment("</P>"));

			Assert.Equal("<P>Job: Account Manager</P>", RenderHtml(template));
		}
	}
}
