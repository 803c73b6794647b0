/*
 * Opens the directory entry set editor holding one entry, types a name into its toolbar resolver
 * and waits until the name resolves. It then presses OK and checks the fixture's two entries are
 * both in the set.
 */
using System.Linq;
using System.Windows.Forms;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.Tests.DirectoryServices;
using Xunit;

namespace Melmeto.Tests.UI
{
	/// <summary>S5: the dialog the user and group conditions edit their directory entries in.</summary>
	public class DirectoryEntrySetEditorTests : IClassFixture<DirectoryFixture>
	{
		/// <summary>
		/// Polls the condition while running the message loop, so resolution callbacks posted to
		/// the UI thread can run. It gives up after 10 s, about 500 rounds of 20 ms, and returns
		/// the final check.
		/// </summary>
		private static bool PumpUntil(System.Func<bool> done)
		{
			var watch = System.Diagnostics.Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 10000)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			return done();
		}

		[Fact]
		public void Ok_AddsTheNameStillResolvedInTheBox_ToTheEntriesAlreadyThere()
		{
			using (var editor = new DirectoryEntrySetEditor())
			{
				editor.DirectoryEntrySet.Add(LocalDirectoryEntry.Create(DirectoryFixture.Alice));
				editor.Filter = StandardQueries.MailRulesUser;
				editor.SearchType = "Mail User:";
				editor.Show();

				ToolStripDirectoryEntryResolver resolver = editor.Controls.Find("editorPanel", true).Single()
					.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripDirectoryEntryResolver>()).Single();
				// Setting the text starts resolution; OK is pressed only once the status reads
				// Resolved.
				resolver.Text = "Carol";
				Assert.True(PumpUntil(() => resolver.DirectoryEntryResolution.ResolutionStatus == ResolutionStatus.Resolved));

				UiScript.Find<Button>(editor, "btnOK").PerformClick();

				Assert.Equal(DialogResult.OK, editor.DialogResult);
				// Sorting makes the comparison independent of the set's order; the expected array
				// is already in sorted order.
				Assert.Equal(new[] { DirectoryFixture.Alice, DirectoryFixture.Carol },
					editor.DirectoryEntrySet.Cast<LocalDirectoryEntry>().Select(e => e.DistinguishedName).OrderBy(n => n));
			}
		}
	}
}
