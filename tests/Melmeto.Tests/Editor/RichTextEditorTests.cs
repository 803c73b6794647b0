/*
 * Tests the rich text editor inside a modal form, run through UiScript.ShowAndRun. A template
 * field fragment of an RtfPart shows as "{DisplayName}" while the editor's RTF carries it as an
 * #[Id]# token. Bolding the field reaches the fragment, raises FragmentChanged and marks the part
 * dirty. The Replace dialog replaces the word Find Next found. Deleting text before a field keeps
 * it. Opening a missing file ends in a cancelled command.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Melmeto.Common.UI.RichTextEditor;
using Melmeto.Data.Templates;
using Melmeto.Tests.UI;
using Xunit;

namespace Melmeto.Tests.Editor
{
	public class RichTextEditorTests
	{
		[Fact]
		public void RtfPart_OpensWithItsFieldsAsTokens_AndABoldFieldReachesThePart()
		{
			var template = new Template { RtfPart = new RtfPart() };
			// The designer is made over the template before the field is added. The test listens
			// to its FragmentChanged event.
			var designer = new TemplateDesigner(template);
			RtfPart part = template.RtfPart;
			var field = new FormatableStringFragment(new TemplateField("Sender", "DisplayName"), part);
			part.AddFragment(field);
			IFragment changed = null;
			designer.FragmentChanged += (s, e) => changed = e.Fragment;

			// The host hands the editor the part's RTF with each field as its #[Id]# token.
			string rtf = @"{\rtf1\ansi Dear #[" + field.Id + @"]#, thanks.}";
			string shown = null, saved = null;
			RunEditor((form, editor) =>
			{
				editor.RtfPart = part;
				editor.Rtf = rtf;
				shown = editor.Text;

				// In "Dear {DisplayName}, thanks." the '{' is at index 5, and the selection covers
				// the 13 characters of "{DisplayName}".
				editor.Select(shown.IndexOf('{'), "{DisplayName}".Length);
				editor.ExecuteCommand(Command.ToggleBold);

				// The replace comes before Rtf is read, so the saved RTF carries "regards".
				ReplaceOnce(form, editor, "thanks", "regards");

				saved = editor.Rtf;
			});

			Assert.Equal("Dear {DisplayName}, thanks.", shown);
			Assert.True(field.CharacterStyle.Bold);
			Assert.Same(field, changed);
			Assert.True(part.Dirty);
			Assert.Contains("Dear #[" + field.Id + "]#, regards.", saved);
		}

		[Fact]
		public void Replace_AfterFindNextFoundTheFirstWord_ReplacesThatWord()
		{
			string text = null;
			RunEditor((form, editor) =>
			{
				editor.Text = "thanks, and thanks again.";
				ReplaceOnce(form, editor, "thanks", "regards");
				text = editor.Text;
			});

			// Only the first "thanks", the one Find Next found, is replaced.
			Assert.Equal("regards, and thanks again.", text);
		}

		[Fact]
		public void DeletingTheOpeningWords_KeepsTheFieldAfterThem()
		{
			var template = new Template { RtfPart = new RtfPart() };
			// The designer is made for its effect on the template; the instance is not kept.
			new TemplateDesigner(template);
			RtfPart part = template.RtfPart;
			var field = new FormatableStringFragment(new TemplateField("Sender", "DisplayName"), part);
			part.AddFragment(field);

			string shown = null, saved = null;
			RunEditor((form, editor) =>
			{
				editor.RtfPart = part;
				editor.Rtf = @"{\rtf1\ansi Dear #[" + field.Id + @"]#, thanks.}";
				// Selects the five characters "Dear " from the start, up to the field.
				editor.Select(0, "Dear ".Length);
				editor.ReplaceSelectedRangeWith(string.Empty);
				shown = editor.Text;
				saved = editor.Rtf;
			});

			Assert.Equal("{DisplayName}, thanks.", shown);
			Assert.Contains("#[" + field.Id + "]#, thanks.", saved);
		}

		[Fact]
		public void OpeningAFileThatIsNotThere_IsReportedAsNotDone()
		{
			CommandExecutedEventArgs after = null;
			RunEditor((form, editor) =>
			{
				editor.AfterCommandExecuted += (s, e) => after = e;
				// The file is in a newly named folder under the temp path, so it does not exist.
				editor.ExecuteCommand(Command.Open, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "letter.rtf"));
			});

			// Cancel is true on the AfterCommandExecuted arguments when the command was not
			// carried out.
			Assert.True(after.Cancel);
		}

		/// <summary>Shows the editor alone in a form, runs the steps on it, then closes the form.</summary>
		private static void RunEditor(Action<Form, RichTextEditor> steps)
		{
			using (var form = new Form())
			{
				var editor = new RichTextEditor { Dock = DockStyle.Fill };
				form.Controls.Add(editor);
				// The steps run while the form is shown as a dialog. Closing the form then ends
				// ShowDialog.
				UiScript.ShowAndRun(form, form.ShowDialog, () =>
				{
					steps(form, editor);
					form.Close();
				});
			}
		}

		/// <summary>In the Replace dialog, as a user does: the words typed, Find Next, then Replace.</summary>
		private static void ReplaceOnce(Form form, RichTextEditor editor, string find, string with)
		{
			var replace = new ReplaceForm(editor);
			replace.Show(form);
			replace.searchTextBox.Text = find;
			replace.replaceTextBox.Text = with;
			// Find Next selects the first match; Replace then replaces that selection.
			replace.findNextButton.PerformClick();
			replace.replaceButton.PerformClick();
			replace.Close();
		}
	}
}
