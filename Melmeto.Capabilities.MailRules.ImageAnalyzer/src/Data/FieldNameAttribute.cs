/*
 * Lets enum members carry a display name that differs from the member name, and looks that name up
 * by reflection. The lookup finds the member named by the value's ToString, reads the first
 * attribute of the requested type (FieldNameAttribute or a subclass) declared on it, and falls
 * back to ToString when there is none.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Data
{

    /// <remarks>
    /// This attribute is best suited to fixed enumerated types. Essentially, it attribute permits the display
    /// text used in the UI to be different to the value for that enum when saved to the database or 
    /// a config file.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Field)]
    public class FieldNameAttribute : Attribute
    {
        public FieldNameAttribute(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; private set; }

        public static string GetFieldName<T>(T en) where T : struct
        {
            // With the base type, a CleanFieldNameAttribute or SuspectFieldNameAttribute on the
            // member also matches, because attributes are matched by assignability.
            return GetFieldName(en, typeof(FieldNameAttribute));
        }
        ///<summary>
        /// Retrieves the string entry for a value of an enum marked with a FieldName attribute
        ///</summary>
        ///<typeparam name="T">The enum type</typeparam>
        ///<param name="en">An instance of the enum</param>
        ///<param name="attType">The attribute type (must be <see cref="FieldNameAttribute"/> or a sub-class of it)</param>
        ///<returns>The field name, or en.ToString() if no attribute is defined.</returns>
        public static string GetFieldName<T>(T en, Type attType) where T : struct
        {
            if (attType == null)
            {
                throw new ArgumentNullException("attType");
            }

            // Types outside the hierarchy are rejected because the match is cast to
            // FieldNameAttribute below.
            if (!typeof(FieldNameAttribute).IsAssignableFrom(attType))
            {
                throw new ArgumentException("Type must be a subclass of FieldNameAttribute", "attType");
            }

            Type type = en.GetType();
            // ToString gives the member name for a defined value; an undefined value such as 5
            // gives "5", which names no member, so ToString is returned.
            System.Reflection.MemberInfo[] info = type.GetMember(en.ToString());
            if (info != null && info.Length > 0)
            {
                object[] atts = info[0].GetCustomAttributes(attType, false);
                if (atts != null && atts.Length > 0)
                {
                    // Only the first matching attribute is used when several are present.
                    FieldNameAttribute fna = (FieldNameAttribute)atts[0];
                    return fna.FieldName;
                }
            }
            return en.ToString();
        }
    }
}
