/*
 * Tests the template gallery Configuration over a temporary library folder. The test LibraryHost
 * hands entry creation, opening, saving, export and import to GalleryHelper, with LibraryEntry as
 * the entry type. LibraryEntry reads its HTML and display name from the package file. The tests
 * list packages by category, load one by moniker, clone templates into packages of their own with
 * unique names, bring in a package from outside the library, and rename a template through its
 * Properties dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Melmeto.Common.Gallery;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Zip;
using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.TemplateEditor.Templates;
using Xunit;

namespace Melmeto.Tests.Gallery
{
	public class GalleryTests : IDisposable
	{
		/// <summary>
		/// A new GUID per test instance keeps each test's library apart; it is deleted in Dispose.
		/// </summary>
		private readonly string _library = Path.Combine(Path.GetTempPath(), "Gallery" + Guid.NewGuid().ToString("N"));

		public GalleryTests()
		{
			Directory.CreateDirectory(_library);
		}

		public void Dispose()
		{
			Directory.Delete(_library, true);
		}

		// A package of the template library as the template editor writes one.
		private string CreatePackage(string html, string name, string category)
		{
			// Returns the package path, whose file name is the template's GUID, as the lookup by
			// Id relies on.
			return TemplateLibrary.TemplateLibraryTests.CreateTemplate(_library, html, name, category);
		}

		[Fact]
		public void GalleryListsLibraryTemplatesAndLoadsOneByMoniker()
		{
			var standard = CreatePackage("<p>Standard</p>", "Standard", "Sales");
			CreatePackage("<p>Offer</p>", "Offer", "Sales");
			CreatePackage("<p>Help</p>", "Help", "Support");
			var gallery = new Configuration { Host = new LibraryHost(_library) };

			// The gallery is installed before the library packages are added to it.
			gallery.DoInstall();
			gallery.AddLibraryTemplates();

			Assert.Equal(new[] { "Sales", "Support" }, gallery.Categories.Select(c => c.Name).OrderBy(n => n));
			var sales = gallery.FindCategory("Sales");
			Assert.Equal(new[] { "Offer", "Standard" }, sales.Templates.Select(t => t.Name).OrderBy(n => n));

			var holder = gallery.FindTemplate(new Guid(Path.GetFileNameWithoutExtension(standard)));
			Assert.Same(sales, holder.Category);
			// A CompareTo of 0 means the holder's moniker and one built from the package path name
			// the same item.
			Assert.Equal(0, holder.Moniker.CompareTo(new ItemMoniker(standard)));
			var entry = (LibraryEntry)holder.GalleryEntry;
			Assert.Equal("<p>Standard</p>", entry.Html);
			Assert.Same(holder, entry.TemplateMonikerProvider);
			// A legacy moniker that already points into the library finds the existing holder.
			Assert.Same(holder, gallery.FindTemplateFromLegacyMoniker(new ItemMoniker(standard)));
		}

		[Fact]
		public void ClonedTemplateGetsOwnPackageAndUniqueName()
		{
			CreatePackage("<p>Standard</p>", "Standard", "Sales");
			var gallery = new Configuration { Host = new LibraryHost(_library) };
			gallery.AddLibraryTemplates();
			var template = gallery.FindCategory("Sales").Templates[0];

			// On the first pass the clone, named "Standard", becomes "Copy of Standard". On the
			// second that name is taken, so it becomes "Copy of Standard (1)".
			for (int i = 0; i < 2; i++)
			{
				// As a policy's CompleteClone does it.
				var clone = (TemplateHolder)template.Clone();
				template.Category.Templates.Add(clone);
				clone.Name = TemplateLibraryHelper.GenerateUniqueName(template.Category, string.Format("Copy of {0}", clone.Name), 0);
				Assert.NotEqual(template.Id, clone.Id);
				// Each clone gets a package file of its own, with the same HTML as the original.
				Assert.True(File.Exists(clone.Moniker.Location));
				Assert.Equal("<p>Standard</p>", ((LibraryEntry)clone.GalleryEntry).Html);
			}

			Assert.Equal(new[] { "Copy of Standard", "Copy of Standard (1)", "Standard" },
				gallery.FindCategory("Sales").Templates.Select(t => t.Name).OrderBy(n => n));
		}

		[Fact]
		public void LegacyMonikerOutsideLibraryBringsPackageIn()
		{
			var gallery = new Configuration { Host = new LibraryHost(_library) };
			var legacy = CreatePackage("<p>Old</p>", "Old design", "Legacy");
			// The package is moved out to the temp folder under the same file name, so the library
			// no longer holds it.
			var outside = Path.Combine(Path.GetTempPath(), Path.GetFileName(legacy));
			File.Move(legacy, outside);
			try
			{
				var holder = gallery.FindTemplateFromLegacyMoniker(new ItemMoniker(outside));

				Assert.Equal("Old design", holder.Name);
				Assert.Same(gallery.FindCategory("Legacy"), holder.Category);
				// The package is brought into the library folder, and the holder's moniker points
				// there.
				Assert.Equal(_library, Path.GetDirectoryName(holder.Moniker.Location));
				Assert.Equal("<p>Old</p>", ((LibraryEntry)holder.GalleryEntry).Html);
				// Looking up the holder's new moniker returns the same holder.
				Assert.Same(holder, gallery.FindTemplateFromLegacyMoniker(holder.Moniker));
			}
			finally
			{
				File.Delete(outside);
			}
		}

		/// <summary>
		/// A template's Properties dialog: OK with the name cleared says that a name is needed and the dialog stays open, so
		/// the name can be put right in place; OK with a name then takes it.
		/// </summary>
		[Fact]
		public void PropertiesDialogStaysOpenWithoutAName_AndTakesTheNameGivenThen()
		{
			var category = new Category("Sales");
			new Configuration { Host = new LibraryHost(_library) }.Categories.Add(category);
			var holder = new TemplateHolder("Offer");
			category.Templates.Add(holder);
			int clicks = 0;
			bool accepted;
			// ShowPropertiesDialog blocks in a modal loop, so two WinForms timers at 100 ms act as
			// the user. Their ticks run in that loop.
			using (var properties = new Timer { Interval = 100 })
			using (var messages = new Timer { Interval = 100 })
			{
				// The user's steps: OK with no name, the message closed, OK with a name.
				properties.Tick += delegate
				{
					// The Properties dialog is told apart from the message box by its TextBox.
					Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Controls.OfType<TextBox>().Any());
					if (form == null) return;
					// The first OK goes with an empty name and the second with "Offer 2". clicks
					// counts the ticks that found the dialog.
					form.Controls.OfType<TextBox>().Single().Text = clicks++ == 0 ? "" : "Offer 2";
					((Button)form.AcceptButton).PerformClick();
				};
				messages.Tick += delegate
				{
					// The form with no TextBox is the message about the missing name; closing it
					// returns to the Properties dialog.
					Form message = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !f.Controls.OfType<TextBox>().Any());
					if (message != null) message.Close();
				};
				properties.Start();
				messages.Start();
				accepted = TemplateLibraryHelper.ShowPropertiesDialog(holder, null);
			}
			// Two OK clicks show that the empty name was refused and the dialog stayed open.
			Assert.Equal(2, clicks);
			Assert.True(accepted);
			Assert.Equal("Offer 2", holder.Name);
		}

		// The gallery host of a connector, over one library folder.
		private class LibraryHost : ITemplateGalleryHost
		{
			public LibraryHost(string folder) { GalleryFolder = folder; }
			public string GalleryFolder { get; private set; }
			/// <summary>
			/// This host reports an empty GUID as its item type.
			/// </summary>
			public Guid ItemType { get { return Guid.Empty; } }
			public string ItemDescription { get { return "Test Template"; } }
			public IGalleryEntry CreateNewGalleryEntry(ITemplateMonikerProvider provider) { return GalleryHelper.CreateNewGalleryEntry(provider, this, typeof(LibraryEntry)); }
			public IGalleryEntry OpenGalleryEntry(ITemplateMonikerProvider provider, ItemMoniker moniker) { return GalleryHelper.OpenGalleryEntry(provider, moniker, this, typeof(LibraryEntry)); }
			/// <summary>
			/// Editing is not supported in this test host.
			/// </summary>
			public DialogResult EditGalleryEntry(TemplateHolder templateHolder, IWin32Window parentWindow) { throw new NotSupportedException(); }
			public void Serialize(TemplateHolder templateHolder, bool fUpdateIcon) { GalleryHelper.Serialize(templateHolder, this, fUpdateIcon); }
			public void Export(TemplateHolder holder, string fileName) { GalleryHelper.Export(holder, fileName, null); }
			public void Export(TemplateHolder holder, string fileName, IPayloadHandlerFactory factory) { GalleryHelper.Export(holder, fileName, factory); }
			public bool Import(TemplateHolder holder, string importLocation) { return GalleryHelper.Import(holder, importLocation, null); }
			public bool Import(TemplateHolder holder, string importLocation, IPayloadHandlerFactory factory) { return GalleryHelper.Import(holder, importLocation, factory); }
		}

		// A template entry read from its package.
		public class LibraryEntry : IGalleryEntry
		{
			/// <summary>
			/// The moniker is taken from the provider.
			/// </summary>
			public LibraryEntry(ITemplateMonikerProvider provider) : this(provider, provider.Moniker) { }
			public LibraryEntry(ITemplateMonikerProvider provider, ItemMoniker moniker)
			{
				TemplateMonikerProvider = provider;
				Moniker = moniker;
				// When the moniker is null or its file is missing, Html and DisplayName stay null.
				if (moniker != null && File.Exists(moniker.Location))
				{
					var reader = new TemplateReader(moniker.Location);
					Html = reader.HtmlMarkup;
					DisplayName = reader.Details.DisplayName;
				}
			}
			public string Html { get; private set; }
			public ItemMoniker Moniker { get; private set; }
			/// <summary>
			/// The Id is the package file name read as a GUID.
			/// </summary>
			public Guid Id { get { return new Guid(Path.GetFileNameWithoutExtension(Moniker.Location)); } }
			public string DisplayName { get; set; }
			public bool ReadOnly { get { return false; } }
			public ITemplateMonikerProvider TemplateMonikerProvider { get; set; }
			public void Serialize(bool updateIcon) { throw new NotSupportedException(); }
			public void Export(string fileName, IPayloadHandlerFactory factory) { throw new NotSupportedException(); }
			public void Import(string fileName, IPayloadHandlerFactory factory) { throw new NotSupportedException(); }
			/// <summary>
			/// MemberwiseClone is a shallow copy, so the clone shares its provider and moniker with
			/// the original.
			/// </summary>
			public object Clone() { return MemberwiseClone(); }
		}
	}
}
