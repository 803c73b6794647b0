/*
 * Drives the Outlook Photos browser against the local test directory, calling its non-public
 * members by reflection. Each test builds a browser through NewBrowser, which first sets the
 * static search root and attribute settings. Tests put photos in place with SetPhoto and always
 * take them out again with RemovePhoto in a finally block. Modal dialogs raised during a call are
 * answered by a Windows Forms timer, which ticks through the dialog's own message loop. Scans are
 * awaited by polling Busy while pumping messages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Melmeto.DirectoryServices;
using Melmeto.Products.OutlookPictures;
using Melmeto.Products.OutlookPictures.UI;
using Melmeto.Tests.DirectoryServices;
using Xunit;

namespace Melmeto.Tests.OutlookPhotos
{
	/// <summary>
	/// Outlook Photos (016) against the local test directory: the browser window's scan, photo import
	/// and delete, driven through its own methods as its ribbon buttons call them.
	/// </summary>
	public class OutlookPhotosTests : IClassFixture<DirectoryFixture>
	{
		/// <summary>
		/// Both entries sit in the Support container that NewBrowser makes the search root.
		/// </summary>
		private const string Carol = "CN=Carol White,OU=Support,DC=melmeto,DC=test";
		private const string Dave = "CN=Dave Black,OU=Support,DC=melmeto,DC=test";

		[Fact]
		public void ScanListsTheUsersWithPhotos()
		{
			SetPhoto(Dave);
			try
			{
				// WithPhoto limits the list to users holding a photo, so Carol, who has none, must
				// be absent.
				using (var browser = NewBrowser(DisplayUsersWithOrWithoutPhotoOptions.WithPhoto))
				{
					browser.SearchADForPictures();
					// The scan's progress shows only through Busy, so the test pumps messages
					// until it returns to Idle.
					WaitIdle(browser);

					var names = Items(browser).Select(i => i.Text).ToList();
					Assert.Contains("Dave Black", names);
					Assert.DoesNotContain("Carol White", names);
					var dave = (UserWrapper)Items(browser).First(i => i.Text == "Dave Black").Tag;
					Assert.False(dave.Picture.IsDefaultImage);
				}
			}
			finally
			{
				RemovePhoto(Dave);
			}
		}

		[Fact]
		public void ImportedPictureIsResizedAndWrittenToThumbnailPhoto()
		{
			// The file is named after the user's display name.
			string file = Path.Combine(Path.GetTempPath(), "Dave Black.png");
			using (var picture = new Bitmap(200, 100))
			{
				picture.Save(file, ImageFormat.Png);
			}
			using (var browser = NewBrowser(DisplayUsersWithOrWithoutPhotoOptions.Both))
			{
				// Fitting the 200 by 100 source into 64 by 64 must produce an image of exactly 64
				// by 64 in PNG format; the asserts read thumbnailPhoto back to check this.
				browser.Parms.Size = new Size(64, 64);
				browser.Parms.LandscapeMode = LandscapeMode.Fit;
				browser.Parms.ImageFormat = ImageFormatsAvailiable.PNG;
				var lde = LocalDirectoryEntry.Create(Dave, new[] { "thumbnailPhoto" });
				var user = new UserWrapper(lde, new PictureWrapper(file), "thumbnailPhoto", string.Empty) { LDEResolved = lde };
				try
				{
					// UICommit is not public, so Call finds it by name and passes the arguments
					// through unchanged.
					var result = Call(browser, "UICommit", new List<FileWrapper> { new FileWrapper(user) }, 0, MessageBoxButtons.OK);

					Assert.Equal(DialogResult.OK, result);
					// A fresh entry is read so the check sees what the directory now stores, not
					// the wrapper's copy.
					var written = (byte[])LocalDirectoryEntry.Create(Dave, new[] { "thumbnailPhoto" }).PropertyValues["thumbnailPhoto"][0];
					using (var image = Image.FromStream(new MemoryStream(written)))
					{
						Assert.Equal(new Size(64, 64), image.Size);
						Assert.Equal(ImageFormat.Png, image.RawFormat);
					}
					Assert.Contains(Items(browser), i => i.Text == "Dave Black");
				}
				finally
				{
					RemovePhoto(Dave);
				}
			}
		}

		[Fact]
		public void DeleteSelectedRemovesThePhoto()
		{
			SetPhoto(Carol);
			try
			{
				using (var browser = NewBrowser(DisplayUsersWithOrWithoutPhotoOptions.WithPhoto))
				{
					browser.SearchADForPictures();
					WaitIdle(browser);
					var list = (ListView)typeof(ADBrowser).GetField("lvUsers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(browser);
					// Reading Handle creates the list's native window if it does not exist yet,
					// before any selection is made.
					Assert.NotEqual(IntPtr.Zero, list.Handle);
					Items(browser).First(i => i.Text == "Carol White").Selected = true;
					Assert.Equal(1, list.SelectedItems.Count);

					// The delete asks first; answer Yes.
					var answer = new Timer { Interval = 100 };
					answer.Tick += (s, e) =>
					{
						var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MelmetoMessageBox");
						if (box != null)
						{
							answer.Stop();
							box.DialogResult = DialogResult.Yes;
						}
					};
					answer.Start();
					Call(browser, "DeleteSelected");
					// Disposal waits until DeleteSelected has returned, which happens only once
					// the box has been answered.
					answer.Dispose();

					Assert.Empty(LocalDirectoryEntry.Create(Carol, new[] { "thumbnailPhoto" }).PropertyValues["thumbnailPhoto"]);
					// The user stays listed but falls back to the default image.
					Assert.True(((UserWrapper)Items(browser).First(i => i.Text == "Carol White").Tag).Picture.IsDefaultImage);
				}
			}
			finally
			{
				RemovePhoto(Carol);
			}
		}

		[Fact]
		public void FolderImportMatchesFilesByNameAndReportsAFileMatchingNobody()
		{
			string folder = Path.Combine(Path.GetTempPath(), "OutlookPhotosFolderImport");
			Directory.CreateDirectory(folder);
			// One file names a Support user and one names nobody, so exactly one ResolveName
			// dialog is expected.
			foreach (var name in new[] { "Dave Black", "Nobody Known" })
			{
				using (var picture = new Bitmap(50, 50))
				{
					picture.Save(Path.Combine(folder, name + ".png"), ImageFormat.Png);
				}
			}
			using (var browser = NewBrowser(DisplayUsersWithOrWithoutPhotoOptions.Both))
			{
				// The unmatched file's dialog is answered with Ignore.
				var reported = new List<string>();
				var answer = new Timer { Interval = 100 };
				answer.Tick += (s, e) =>
				{
					// The filter skips a dialog that has already been answered, because the timer
					// keeps running and would otherwise report it twice.
					var box = Application.OpenForms.OfType<ResolveName>().FirstOrDefault(f => f.Visible && f.DialogResult == DialogResult.None);
					if (box != null)
					{
						reported.Add(box.Text + ": " + Path.GetFileName(box.UnresolvedUser.FileName));
						box.DialogResult = DialogResult.Ignore;
					}
				};
				answer.Start();
				try
				{
					// The overload taking string[] is chosen explicitly. Because the call goes
					// through Invoke directly rather than Call, a failure surfaces wrapped in
					// TargetInvocationException.
					typeof(ADBrowser).GetMethod("CopyFilesIn", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string[]) }, null).Invoke(browser, new object[] { new[] { folder } });

					Assert.Equal(new[] { "Unmatched User: Nobody Known.png" }, reported);
					Assert.NotEmpty(LocalDirectoryEntry.Create(Dave, new[] { "thumbnailPhoto" }).PropertyValues["thumbnailPhoto"]);
				}
				finally
				{
					answer.Dispose();
					RemovePhoto(Dave);
					// The folder and both files are deleted recursively.
					Directory.Delete(folder, true);
				}
			}
		}

		/// <summary>
		/// The settings are static, so they carry over between tests; every test resets them here
		/// before building its browser.
		/// </summary>
		private static ADBrowser NewBrowser(DisplayUsersWithOrWithoutPhotoOptions show)
		{
			// As Program.Main sets them before the browser runs.
			typeof(Program).GetProperty("DirectResources").SetValue(null, new ResourceManager("Melmeto.Products.OutlookPhotos.g", typeof(Program).Assembly));
			// The Support container (Carol and Dave), as the OU picker sets it.
			ADBrowser.LDESearchRoot = LocalDirectoryEntry.Create("OU=Support,DC=melmeto,DC=test");
			ADBrowser.ImportToAttribute = "thumbnailPhoto";
			ADBrowser.ExtraMatchingAttribute = string.Empty;
			ADBrowser.GroupByOrganizationalUnit = true;
			var browser = new ADBrowser();
			// The form is never shown, so the assert's read of Handle also forces the native
			// window into existence.
			browser.CreateControl();
			Assert.NotEqual(IntPtr.Zero, browser.Handle);
			browser.IncludeSubfolders = true;
			browser.ShowDisabled = true;
			browser.DisplayUsersWithOrWithoutPhoto = show;
			// The default output size; the import test overrides it.
			browser.Parms.Size = new Size(96, 96);
			return browser;
		}

		private static void WaitIdle(ADBrowser browser)
		{
			// The 30-second limit bounds the wait. If Busy has not reached Idle by then, the
			// assert below fails the test.
			DateTime end = DateTime.Now.AddSeconds(30);
			while (browser.Busy != ADBrowser.BusyState.Idle && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			Assert.Equal(ADBrowser.BusyState.Idle, browser.Busy);
		}

		private static List<ListViewItem> Items(ADBrowser browser)
		{
			var list = (ListView)typeof(ADBrowser).GetField("lvUsers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(browser);
			return list.Items.Cast<ListViewItem>().ToList();
		}

		private static object Call(ADBrowser browser, string method, params object[] args)
		{
			return Call(browser, typeof(ADBrowser), method, args);
		}

		private static object Call(object target, Type type, string method, params object[] args)
		{
			try
			{
				// GetMethod throws AmbiguousMatchException when a name has several overloads, so
				// this helper suits only single-overload names.
				return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				// Rethrows the inner exception with its original stack trace. The throw below only
				// satisfies the compiler, which cannot tell that Throw never returns.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		private static void SetPhoto(string dn)
		{
			var photo = new MemoryStream();
			using (var picture = new Bitmap(8, 8))
			{
				picture.Save(photo, ImageFormat.Png);
			}
			var entry = new System.DirectoryServices.DirectoryEntry(LocalDirectoryEntry.Create(dn).LDAPPath);
			// Add appends to any existing values; the new value is a small PNG.
			entry.Properties["thumbnailPhoto"].Add(photo.ToArray());
			// The commit goes through the product's own internal
			// DirectoryEntryCommit.CommitChanges, looked up by name in the product's assembly.
			Call(null, typeof(PictureWrapper).Assembly.GetType("Melmeto.Products.OutlookPictures.DirectoryEntryCommit"), "CommitChanges", entry, "thumbnailPhoto", null);
		}

		private static void RemovePhoto(string dn)
		{
			var entry = new System.DirectoryServices.DirectoryEntry(LocalDirectoryEntry.Create(dn).LDAPPath);
			// Clear removes every thumbnailPhoto value, so a photo set by an earlier test run is
			// removed too.
			entry.Properties["thumbnailPhoto"].Clear();
			Call(null, typeof(PictureWrapper).Assembly.GetType("Melmeto.Products.OutlookPictures.DirectoryEntryCommit"), "CommitChanges", entry, "thumbnailPhoto", null);
		}
	}
}
