/*
 * Exercises the template library on a temporary share folder. Templates are zip archives holding
 * versioned files. TemplatePublisher publishes, re-versions, clones, moves and deletes them, and
 * TemplateConfigWriter reads back the actions they log and the configuration files it writes.
 * xUnit makes a new instance for each test, so each test gets its own share folder, created in the
 * constructor and deleted with all its contents in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Zip;
using Melmeto.TemplateEditor.Templates;
using Xunit;

namespace Melmeto.Tests.TemplateLibrary
{
	public class TemplateLibraryTests : IDisposable
	{
		/// <summary>
		/// The folder name ends in a GUID in "N" format, 32 hex digits without hyphens, so
		/// concurrent instances do not share a folder.
		/// </summary>
		private readonly string _share = Path.Combine(Path.GetTempPath(), "TemplateLibrary" + Guid.NewGuid().ToString("N"));

		public TemplateLibraryTests()
		{
			Directory.CreateDirectory(_share);
		}

		public void Dispose()
		{
			Directory.Delete(_share, true);
		}

		// A new template as the editor makes one: a first version holding the markup and the manifest.
		private string CreateTemplate(string html, string name, string category)
		{
			return CreateTemplate(_share, html, name, category);
		}

		/// <summary>
		/// Creates a zip named by a new GUID. A version controller adds one version holding the
		/// markup as UTF-8 bytes in Html.htm; then a reader on the same path saves the display name
		/// and category.
		/// </summary>
		internal static string CreateTemplate(string folder, string html, string name, string category)
		{
			var path = Path.Combine(folder, Guid.NewGuid() + ".zip");
			var archive = new ZipArchive(new DiskFile(path));
			// The controller's using block ends before the reader below opens the same archive.
			using (var controller = new VersionController(archive))
			{
				var version = controller.CreateNewVersion();
				TemplateReader.WriteArchiveBytes(archive, TemplateReader.CreateNewVersionedFile(archive, version, "Html.htm"), Encoding.UTF8.GetBytes(html));
			}
			new ServerTemplateReader(path) { Details = { DisplayName = name, Category = category } }.SaveDetails();
			return path;
		}

		[Fact]
		public void TemplateIsPublishedVersionedClonedMovedAndDeleted()
		{
			var path = CreateTemplate("<p>One</p>", "Standard", "Sales");
			var publisher = new TemplatePublisher(_share);
			var reader = new ServerTemplateReader(path);
			// A new template starts as a draft and is not published.
			Assert.True(reader.IsDraft);
			Assert.False(reader.IsPublished);

			Assert.True(publisher.Publish(path, false, reader));
			// A new reader is opened so the published state is read back from the file.
			reader = new ServerTemplateReader(path);
			Assert.True(reader.IsPublished);
			Assert.False(reader.IsDraft);
			Assert.Equal("<p>One</p>", reader.HtmlMarkup);
			Assert.Equal("Standard", reader.Details.DisplayName);

			// An edit goes into a new draft version; removing unpublished versions goes back to the live one.
			var archive = new ZipArchive(new DiskFile(path));
			using (var controller = new VersionController(archive))
			{
				var version = controller.CreateNewVersion();
				TemplateReader.WriteArchiveBytes(archive, TemplateReader.CreateNewVersionedFile(archive, version, "Html.htm"), Encoding.UTF8.GetBytes("<p>Two</p>"));
			}
			// The new version is only shown as a draft once the reader is marked edited, its
			// details saved and refreshed.
			reader.MarkAsEdited();
			reader.SaveDetails();
			reader.Refresh();
			Assert.True(reader.IsDraft);
			Assert.Equal("<p>Two</p>", reader.HtmlMarkup);
			Assert.Equal(3, reader.CurrentVersion);
			// Removing unpublished versions drops the draft, and the markup goes back to the
			// published "<p>One</p>".
			Assert.True(publisher.RemoveUnPublishedVersions(path));
			reader.Refresh();
			Assert.False(reader.IsDraft);
			Assert.Equal("<p>One</p>", reader.HtmlMarkup);

			var clonePath = Path.Combine(_share, Guid.NewGuid() + ".zip");
			// The clone takes the new name and category but keeps the published markup.
			var clone = publisher.CloneTemplate(path, clonePath, "Standard copy", "Support", false);
			Assert.Equal("Standard copy", clone.Details.DisplayName);
			Assert.Equal("Support", clone.Details.Category);
			Assert.Equal("<p>One</p>", clone.HtmlMarkup);

			Assert.True(publisher.MoveTemplate(reader, "Sales", "Standard", reader.ID, "Support"));
			Assert.True(publisher.Delete(path, false, reader));
			Assert.False(File.Exists(path));

			var configWriter = new TemplateConfigWriter { TemplatePath = _share };
			// The share's log holds the add, move and delete in that order, each with the
			// template's ID.
			Assert.Equal(new[] { "Template.Add", "Template.Move", "Template.Delete" }, configWriter.LoadTemplateActions().Select(a => a.Action));
			Assert.All(configWriter.LoadTemplateActions(), a => Assert.Equal(reader.ID, a.ID));
			Assert.NotNull(configWriter.TemplateActionsLastUpdated());
		}

		[Fact]
		public void PublishByAnotherPublisherKeepsTheLoggedActions()
		{
			// The category is added by one publisher and the template published by a second
			// instance.
			Assert.True(new TemplatePublisher(_share).AddCategory("Sales"));
			var path = CreateTemplate("<p>One</p>", "Standard", "Sales");

			Assert.True(new TemplatePublisher(_share).Publish(path, false));

			var configWriter = new TemplateConfigWriter { TemplatePath = _share };
			// After the second publisher's Publish, the log holds only the category entry: the
			// publish neither adds an entry nor removes the earlier one.
			Assert.Equal(new[] { "Category.Add" }, configWriter.LoadTemplateActions().Select(a => a.Action));
		}

		[Fact]
		public void ConfigFilesAreWrittenAndReadBack()
		{
			var writer = new TemplateConfigWriter { TemplatePath = _share };
			var templateId = Guid.NewGuid();
			var policy = new TemplateConfigPolicy { Name = "Everyone" };
			policy.AddTemplate(templateId);

			writer.SaveCategories(new List<string> { "Sales", "Support" });
			writer.SavePolicies(new List<TemplateConfigPolicy> { policy });
			// Categories and policies alone do not count as existing config files; the check
			// passes only after the payload and product type are also saved.
			Assert.False(writer.ConfigFilesExist());
			writer.SavePayload(new Dictionary<string, string> { { "logo.png", "1234.png" } });
			writer.SaveProductType(global::Melmeto.TemplateEditor.Templates.Products.SMEE);

			Assert.True(writer.ConfigFilesExist());
			Assert.Equal(new[] { "Sales", "Support" }, writer.LoadCategories().Select(c => c.Name));
			Assert.Equal("Everyone", writer.LoadPolicies().Single().Name);
			Assert.Equal(templateId, writer.LoadPolicies().Single().Templates.Single());
			// A payload entry maps its name to a file under the share's Payload folder, here
			// Payload/1234.png.
			Assert.Equal(Path.Combine(Path.Combine(_share, "Payload"), "1234.png"), writer.LoadPayload()["logo.png"]);
			Assert.Equal(global::Melmeto.TemplateEditor.Templates.Products.SMEE, writer.LoadProductType());
		}
	}
}
