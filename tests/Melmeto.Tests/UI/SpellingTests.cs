/*
 * Checks a US English spell checker end to end. A misspelt word and an unknown name are reported
 * with their position and suggestions, and the name is then added as a user word. The options
 * dialog is driven to list that word and to turn on ignoring words with digits. A second check
 * then reports only the misspelling.
 */
using System.Linq;
using System.Windows.Forms;
using Melmeto.Common.Spelling;
using Xunit;

namespace Melmeto.Tests.UI
{
	public class SpellingTests
	{
		[Fact]
		public void MisspeltWord_IsFound_WithSuggestions_AndAUserWordKeptThroughTheOptionDialog()
		{
			var speller = new Spelling(LanguageType.EnglishUS);

			var errors = speller.SpellCheck("Melmeto checks this sentense.");
			Assert.Equal(new[] { "Melmeto", "sentense" }, errors.Select(e => e.Word));
			// Index is the word's character offset: Melmeto plus a space is 8, checks plus a space
			// brings it to 15, and this plus a space brings it to 20.
			Assert.Equal(20, errors[1].Index);
			Assert.Contains("sentence", errors[1].Suggestions);

			speller.AddUserWord("Melmeto");
			using (var form = new OptionForm(speller))
			{
				int listed = 0;
				DialogResult result = UiScript.ShowAndRun(form, form.ShowDialog, () =>
				{
					listed = UiScript.Find<ListBox>(form, "userWordListBox").Items.Count;
					UiScript.Find<CheckBox>(form, "IgnoreDigitsCheck").Checked = true;
					UiScript.Find<Button>(form, "OkButton").PerformClick();
				});

				Assert.Equal(DialogResult.OK, result);
				Assert.Equal(1, listed);
			}

			Assert.True(speller.Configuration.IgnoreWordsWithDigits);
			Assert.Equal(new[] { "Melmeto" }, speller.Dictionary.UserWords);
			// R2D2 is not reported because the dialog turned on IgnoreDigits, and Melmeto now
			// passes as a user word.
			Assert.Equal(new[] { "sentense" }, speller.SpellCheck("Melmeto checks this sentense, R2D2 too.").Select(e => e.Word));
		}
	}
}
