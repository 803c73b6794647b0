/*
 * Drives the directory WinForms controls against the local test directory and saves screenshots of
 * the shown forms. The attribute query builder's filter is run as a user search. The resolver
 * controls are typed into, and the test waits for them to resolve. The picker dialog is scripted
 * through UiScript.OnModal. The OU picker returns the chosen container. PumpUntil pumps messages
 * while a test waits for a result.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Xunit;
using Melmeto.Tests.Shared;
using Melmeto.Tests.UI;

namespace Melmeto.Tests.DirectoryServices
{
	public class DirectoryUITests : IClassFixture<DirectoryFixture>
	{
		[Fact]
		public void AttributeQueryBuilderBuildsAFilterThatFindsTheUsers()
		{
			// Field "department", comparator "({0}={1})" and operand "Sales" give
			// "(department=Sales)".
			WithOneRow("({0}={1})", "Sales", (form, control) =>
			{
				Application.DoEvents();
				Screenshots.Save(form, Screenshots.Folder, "AttributeQueryBuilder");

				string filter = control.Builder.Filter;
				Assert.Equal("(department=Sales)", filter);
				Assert.Equal(new[] { "Alice Green", "Bob Brown" }, UsersFound(filter));
			});
		}

		/// <summary>Directory filters have no strict "&lt;": the saved comparison goes out as "&lt;=" without equality.</summary>
		[Fact]
		public void AttributeQueryBuilderIsLessThanFindsTheUsersBelowTheOperand()
		{
			// The expected result leaves out Carol White, the one user under OU=Support.
			WithOneRow("({0}<{1})", "Support", (form, control) =>
				Assert.Equal(new[] { "Alice Green", "Bob Brown" }, UsersFound(control.Builder.Filter)));
		}

		/// <summary>Shows the query builder with one department row and hands it to the check.</summary>
		private static void WithOneRow(string comparator, string operand, System.Action<Form, AttributeQueryControl> check)
		{
			using (var form = new Form { Width = 640, Height = 240 })
			{
				var control = new AttributeQueryControl { Dock = DockStyle.Fill };
				form.Controls.Add(control);
				form.Show();
				// Uses the first row if the builder already shows one; otherwise adds one.
				var row = control.Builder.Rows.Count > 0 ? control.Builder.Rows[0] : control.Builder.AddRow();
				row.Field = "department";
				row.Comparator = comparator;
				row.Operand = operand;
				check(form, control);
			}
		}

		private static string[] UsersFound(string filter)
		{
			// The filter is ANDed with the user query, so only user objects count. Their names are
			// sorted for the comparison.
			var found = LocalDirectoryEntrySet.Create(StandardQueries.AND(StandardQueries.Users, filter), null, null);
			return found.Cast<LocalDirectoryEntry>().Select(e => e.CN).OrderBy(n => n).ToArray();
		}

		/// <summary>
		/// Pumps messages every 20 ms until done returns true or 10 seconds pass. The final call
		/// decides the result.
		/// </summary>
		internal static bool PumpUntil(System.Func<bool> done)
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
		public void DirectoryEntryResolverResolvesATypedName()
		{
			using (var form = new Form { Width = 320, Height = 80 })
			{
				var resolver = new DirectoryEntryResolver { Width = 280, Left = 10, Top = 10 };
				form.Controls.Add(resolver);
				form.Show();
				// Setting Text starts the resolution that the next line waits for.
				resolver.Text = "Carol";

				Assert.True(PumpUntil(() => resolver.DirectoryEntryResolution.ResolutionStatus == ResolutionStatus.Resolved));
				Screenshots.Save(form, Screenshots.Folder, "DirectoryEntryResolver");
				Assert.Equal(DirectoryFixture.Carol, resolver.DirectoryEntryResolution.SelectedItem.DistinguishedName);
			}
		}

		[Fact]
		public void LightweightEditorWithDirectoryResolverResolvesWhatIsTyped()
		{
			using (var form = new Form { Width = 320, Height = 80 })
			{
				var editor = new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorWithDirectoryResolver<object> { Width = 280, Left = 10, Top = 10 };
				int changes = 0;
				// Counts ContentChange raises; the test expects at least one once the name has
				// resolved.
				editor.ContentChange += delegate { changes++; };
				form.Controls.Add(editor);
				form.Show();
				// The filter is set before the text, so the search for "Carol" is limited to
				// mail-enabled entries.
				editor.DirectoryEntryResolution.Filter = StandardQueries.MailEnabled;
				editor.Text = "Carol";

				Assert.True(PumpUntil(() => editor.DirectoryEntryResolution.ResolutionStatus == ResolutionStatus.Resolved));
				Screenshots.Save(form, Screenshots.Folder, "LightweightEditorWithDirectoryResolver");
				Assert.Equal(DirectoryFixture.Carol, editor.DirectoryEntryResolution.SelectedItem.DistinguishedName);
				Assert.True(changes > 0);
			}
		}

		[Fact]
		public void DirectoryEntryPickerFormFindsTheTypedName_AndReturnsTheChosenAddress()
		{
			LocalDirectoryEntry searchRoot = null;
			string address = null;
			// BrowseForMailEnabledUser shows the dialog titled "Choose Item(s)", and the lambda
			// scripts it. The chosen address is stored in address.
			UiScript.OnModal("Choose Item(s)", () => address = DirectoryEntryPickerForm.BrowseForMailEnabledUser(ref searchRoot), form =>
			{
				var picker = ((DirectoryEntryPickerForm)form).PickerPanel.DirectoryEntryPicker;
				// The search strip is the one ToolStrip that holds a text box.
				ToolStrip strip = ((DirectoryEntryPickerForm)form).PickerPanel.Controls.OfType<ToolStrip>().Single(t => t.Items.OfType<ToolStripTextBox>().Any());
				ToolStripTextBox box = strip.Items.OfType<ToolStripTextBox>().Single();
				int searches = 0;
				picker.SearchStopped += delegate { searches++; };
				// Clicks a toolbar button by its text, mnemonic "&" included, and waits until
				// SearchStopped has fired once more. It then checks that the search box is still
				// at least 100 wide.
				System.Action<string> find = (name) =>
				{
					int before = searches;
					strip.Items.Cast<ToolStripItem>().Single(i => i.Text == name).PerformClick();
					Assert.True(PumpUntil(() => searches > before));
					Assert.True(box.Width >= 100, "search box " + box.Width + " wide");
				};
				// The picker's first listing must show at least six items before any search is
				// typed.
				Assert.True(PumpUntil(() => picker.Items.Count >= 6));

				box.Text = "Bob";
				find("Fi&nd Now");
				Assert.Equal(new[] { "Bob Brown" }, picker.Items.Cast<ListViewItem>().Select(i => i.Text));
				find("Cl&ear");
				Assert.True(picker.Items.Count >= 6);
				box.Text = "Carol";
				find("Fi&nd Now");
				picker.Items.Cast<ListViewItem>().Single(i => i.Text == "Carol White").Selected = true;
				Screenshots.Save(form, Screenshots.Folder, "DirectoryEntryPickerForm");
				UiScript.Find<Button>(form, "btnOK").PerformClick();
			});

			Assert.Equal("carol.white@melmeto.test", address);
		}

		[Fact]
		public void OUPickerFormReturnsTheChosenContainer()
		{
			using (var picker = new OUPickerForm())
			{
				picker.Show();
				var tree = picker.Controls.OfType<TreeView>().Single();
				var domain = tree.Nodes[0];
				Assert.Equal(new[] { "Sales", "Support", "Users" }, domain.Nodes.Cast<TreeNode>().Select(n => n.Text));
				tree.SelectedNode = domain.Nodes[0];
				Screenshots.Save(picker, Screenshots.Folder, "OUPickerForm");
				// Clicks the first button whose DialogResult is None; the test expects it to close
				// the dialog with OK.
				picker.Controls.OfType<Button>().First(b => b.DialogResult == DialogResult.None).PerformClick();

				Assert.Equal(DialogResult.OK, picker.DialogResult);
				Assert.Equal("OU=Sales,DC=melmeto,DC=test", picker.SelectedDirectoryEntry.DistinguishedName);
			}
		}
	}
}
