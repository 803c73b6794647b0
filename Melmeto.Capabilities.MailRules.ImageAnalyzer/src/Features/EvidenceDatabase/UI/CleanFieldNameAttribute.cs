/*
 * A FieldNameAttribute whose own GetFieldName reads only attributes of this type, so a member can
 * carry a clean name beside other field names.
 */
using System;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase.UI
{
    /// <remarks>
    /// This attribute is best suited to fixed enumerated types. Essentially, it attribute permits the display
    /// text used in the UI to be different to the value for that enum when saved to the database or 
    /// a config file.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Field)]
    public class CleanFieldNameAttribute : FieldNameAttribute
    {
        public CleanFieldNameAttribute(string fieldName)
            : base(fieldName)
        {
        }

        /// <summary>
        /// Falls back to ToString when the member has no CleanFieldNameAttribute, even if it has
        /// another FieldNameAttribute.
        /// </summary>
        public static string GetFieldName<T>(T value) where T : struct
        {
            return GetFieldName(value, typeof(CleanFieldNameAttribute));
        }
    }
}
