/*
 * Names the dictionary culture (for example "en-US") of a LanguageType member; Spelling loads the
 * dictionary files named after it.
 */
using System;
using System.Reflection;

namespace Melmeto.Common.Spelling
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class DictionaryCultureAttribute : Attribute
    {
        public DictionaryCultureAttribute(string culture)
        {
            Culture = culture;
        }

        public string Culture { get; private set; }

        /// <summary>
        /// The culture named on a LanguageType member, or null when the member has none.
        /// </summary>
        public static string GetCulture(LanguageType language)
        {
            FieldInfo field = typeof(LanguageType).GetField(language.ToString());
            if (field == null)
                return null;
            DictionaryCultureAttribute attribute = (DictionaryCultureAttribute)GetCustomAttribute(field, typeof(DictionaryCultureAttribute));
            return attribute == null ? null : attribute.Culture;
        }
    }
}
