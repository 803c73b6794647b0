/*
 * The spell checker: checks words and texts against the Hunspell dictionary of its language (files
 * named after the language's dictionary culture, for example en_US.dic and en_US.aff, found beside
 * the program or in the system dictionary folder) and the user's own words, and offers
 * suggestions. The Configuration decides which words are skipped and how many errors and
 * suggestions are reported; ShowOptions edits it in the options dialog.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WeCantSpell.Hunspell;

namespace Melmeto.Common.Spelling
{
    public class Spelling
    {
        /// <summary>
        /// Folders searched for dictionaries, in order: beside the program, then the system's.
        /// </summary>
        public static readonly IList<string> DictionaryFolders = new List<string>
        {
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dictionaries"),
            AppDomain.CurrentDomain.BaseDirectory,
            "/usr/share/hunspell",
            "/usr/share/myspell/dicts"
        };

        private static readonly Regex WordPattern = new Regex(@"[\p{L}\p{N}]+(?:['’][\p{L}]+)*", RegexOptions.Compiled);
        private static readonly Regex HtmlTagPattern = new Regex(@"<[^>]*>|&[#\w]+;", RegexOptions.Compiled);

        private readonly SpellingConfiguration configuration = new SpellingConfiguration();
        private readonly SpellingDictionary dictionary;
        private readonly LanguageType language;

        public Spelling(LanguageType language)
        {
            this.language = language;
            dictionary = SpellingDictionary.Load(DictionaryCultureAttribute.GetCulture(language));
        }

        public LanguageType Language
        {
            get { return language; }
        }

        public SpellingConfiguration Configuration
        {
            get { return configuration; }
        }

        public SpellingDictionary Dictionary
        {
            get { return dictionary; }
        }

        /// <summary>
        /// The culture of the dictionary's language.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get { return CultureInfo.GetCultureInfo(dictionary.Culture); }
        }

        /// <summary>
        /// Adds a word the checker then accepts; empty words and words already held are ignored.
        /// </summary>
        public void AddUserWord(string word)
        {
            if (string.IsNullOrEmpty(word))
                return;
            word = word.Trim();
            if (word.Length > 0 && !dictionary.UserWords.Contains(word))
                dictionary.UserWords.Add(word);
        }

        /// <summary>
        /// Whether a single word is spelt correctly, or is skipped by the configuration.
        /// </summary>
        public bool TestWord(string word)
        {
            if (string.IsNullOrEmpty(word) || IsIgnored(word))
                return true;
            if (dictionary.UserWords.Contains(word, StringComparer.CurrentCultureIgnoreCase))
                return true;
            return dictionary.WordList.Check(word);
        }

        /// <summary>
        /// Up to Configuration.MaxSuggestions replacements for a word.
        /// </summary>
        public string[] Suggest(string word)
        {
            if (string.IsNullOrEmpty(word))
                return new string[0];
            return dictionary.WordList.Suggest(word).Take(Math.Max(0, configuration.MaxSuggestions)).ToArray();
        }

        /// <summary>
        /// The misspelt words of a text, in order, at most Configuration.MaxErrors of them; with
        /// IgnoreHtml, tags and entities are not checked.
        /// </summary>
        public IList<MisspelledWord> SpellCheck(string text)
        {
            List<MisspelledWord> errors = new List<MisspelledWord>();
            if (string.IsNullOrEmpty(text))
                return errors;

            string checkedText = configuration.IgnoreHtml ? HtmlTagPattern.Replace(text, m => new string(' ', m.Length)) : text;
            foreach (Match match in WordPattern.Matches(checkedText))
            {
                if (errors.Count >= configuration.MaxErrors)
                    break;
                if (!TestWord(match.Value))
                    errors.Add(new MisspelledWord(match.Value, match.Index, Suggest(match.Value)));
            }
            return errors;
        }

        /// <summary>
        /// Shows the options dialog; OK stores the options and user words.
        /// </summary>
        public DialogResult ShowOptions(IWin32Window owner)
        {
            using (OptionForm form = new OptionForm(this))
            {
                return form.ShowDialog(owner);
            }
        }

        private bool IsIgnored(string word)
        {
            if (configuration.IgnoreWordsWithDigits && word.Any(char.IsDigit))
                return true;
            if (configuration.IgnoreAllCapsWords && word.Length > 1 && word.Any(char.IsLetter) && word.Where(char.IsLetter).All(char.IsUpper))
                return true;
            return false;
        }
    }

    /// <summary>
    /// What the checker skips and how much it reports.
    /// </summary>
    public class SpellingConfiguration
    {
        public SpellingConfiguration()
        {
            IgnoreAllCapsWords = true;
            IgnoreHtml = true;
            MaxSuggestions = 10;
            MaxErrors = 3;
        }

        public bool IgnoreWordsWithDigits { get; set; }
        public bool IgnoreAllCapsWords { get; set; }
        public bool IgnoreHtml { get; set; }
        public int MaxSuggestions { get; set; }
        public int MaxErrors { get; set; }
    }

    /// <summary>
    /// The Hunspell word list of one culture, with the user's own words.
    /// </summary>
    public class SpellingDictionary
    {
        private readonly List<string> userWords = new List<string>();

        private SpellingDictionary(string culture, WordList wordList, string copyright)
        {
            Culture = culture;
            WordList = wordList;
            Copyright = copyright;
        }

        public string Culture { get; private set; }

        public IList<string> UserWords
        {
            get { return userWords; }
        }

        /// <summary>
        /// The dictionary's licence text: its README beside the files, or the comment lines at the
        /// top of its affix file.
        /// </summary>
        public string Copyright { get; private set; }

        internal WordList WordList { get; private set; }

        internal static SpellingDictionary Load(string culture)
        {
            if (string.IsNullOrEmpty(culture))
                throw new ArgumentException("The language has no dictionary culture", "culture");

            string name = culture.Replace('-', '_');
            foreach (string folder in Spelling.DictionaryFolders)
            {
                string dic = Path.Combine(folder, name + ".dic");
                string aff = Path.Combine(folder, name + ".aff");
                if (File.Exists(dic) && File.Exists(aff))
                    return new SpellingDictionary(culture, WordList.CreateFromFiles(dic, aff), ReadCopyright(folder, name, aff));
            }
            throw new FileNotFoundException("No dictionary for " + culture + " in " + string.Join(", ", Spelling.DictionaryFolders), name + ".dic");
        }

        private static string ReadCopyright(string folder, string name, string aff)
        {
            string readme = Path.Combine(folder, "README_" + name + ".txt");
            if (File.Exists(readme))
                return File.ReadAllText(readme);

            StringBuilder comments = new StringBuilder();
            foreach (string line in File.ReadLines(aff))
            {
                if (!line.StartsWith("#"))
                    break;
                comments.AppendLine(line.TrimStart('#', ' '));
            }
            return comments.ToString();
        }
    }

    /// <summary>
    /// A misspelt word in a text, with its position and suggested replacements.
    /// </summary>
    public class MisspelledWord
    {
        public MisspelledWord(string word, int index, string[] suggestions)
        {
            Word = word;
            Index = index;
            Suggestions = suggestions;
        }

        public string Word { get; private set; }
        public int Index { get; private set; }
        public string[] Suggestions { get; private set; }
    }
}
