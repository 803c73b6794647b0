using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

namespace Melmeto.Common
{
    /// <summary>
    /// Used to associate a friendly Text attribute with an Enumerated type.
    /// </summary>
    public sealed class EnumDescriptionAttribute : Attribute
    {
        private string m_Text;

        /// <summary>
		/// Gets the friendly Text associated with this method
		/// </summary>
		public String Text
		{
			get
			{
				return m_Text;
			}
		}

		///<summary>
		/// Creates a new EnumDescription attribute given the full descriptive Text
		///</summary>
        ///<param name="text">Descriptive Text</param>	
        public EnumDescriptionAttribute(string text)
        {
            m_Text = text;
        }

        /// <summary>
        /// Gets the description for an enumerated value.
        /// </summary>
        /// <param name="en">The enum to get the descriptions from.</param>
        /// <returns>
        /// The description of the enumeration or the 
        /// enumerated value if there is not attribute set.
        /// </returns>
        public static string GetDescription(System.Enum en)
        {
            Type type = en.GetType();
            // Combined flags or undefined values have no matching member, so they fall through to
            // ToString.
            MemberInfo[] memInfo = type.GetMember(en.ToString());

            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs
                    = memInfo[0].GetCustomAttributes(typeof(EnumDescriptionAttribute), false);

                // EnumDescriptionAttribute is checked before DescriptionAttribute.
                if (attrs != null && attrs.Length > 0)
                    return ((EnumDescriptionAttribute)attrs[0]).Text;

                else
                { //check for the description attribute
                    attrs
                    = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (attrs != null && attrs.Length > 0)
                        return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            return en.ToString();
        }

        /// <summary>
        /// Finds all the descriptions for all the enumerations in the given
        /// enumeration.
        /// </summary>
        /// <param name="enumType">The enumerated type to scan.</param>
        /// <returns>An list of Descriptions that covers all the enumerations.</returns>
        public static string[] GetDescriptions(Type enumType)
        {
            List<string> _descs = new List<String>();
            //Get array of values in enumeration
            Array _enums = System.Enum.GetValues(enumType);

            //Loop through all enumeration members getting descriptions
            foreach (Enum _enum in _enums)
                _descs.Add(GetDescription(_enum)); 

            // Descriptions are in the order of Enum.GetValues, so aliased members appear more than
            // once.
            return _descs.ToArray();
        }
    }
}
