/*
 * Two enums: spell-checker languages, each tagged with a dictionary culture code, and suggestion
 * modes.
 */
using Melmeto.Common.UI;
using Melmeto.Common;

namespace Melmeto.Common.Spelling
{
    public enum LanguageType
    {
        /// <summary>
        /// EnglishGB is the first member, so it is the value of an uninitialised LanguageType.
        /// </summary>
        [DictionaryCulture("en-GB")]
        EnglishGB,
        [DictionaryCulture("en-US")]
        EnglishUS,
        [DictionaryCulture("en-AU")]
        EnglishAU,
        [DictionaryCulture("en-CA")]
        EnglishCA,
        [DictionaryCulture("fr-FR")]
        French,
        [DictionaryCulture("de-DE")]
        German,
        [DictionaryCulture("it-IT")]
        Italian,
        [DictionaryCulture("es-ES")]
        SpanishES,
        [DictionaryCulture("es-MX")]
        SpanishMX


    }

    public enum SuggestionMode
    {
        /// <summary>
        /// Being first, PhoneticNearMiss is the default SuggestionMode.
        /// </summary>
        PhoneticNearMiss,
        Phonetic,
        NearMiss
    }
}
