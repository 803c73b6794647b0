/*
 * Tags an imprint property with the directory attribute it reads;
 * IACorrespondentImprint.GetADFieldFrom reads it back to map a field to its attribute name.
 */
using System;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates
{
    /// <summary>
    /// attribute class for holding AD Field Names
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ADFieldNameAttribute : Attribute
    {
        /// <summary>
        /// Fixed at construction and exposed unchanged through ADFieldName.
        /// </summary>
        private readonly string _adFieldName;

        /// <summary>
        /// Initialise instance of ADFieldNameAttribute
        /// </summary>
        /// <param name="adFieldName">AD Field Name</param>
        public ADFieldNameAttribute(string adFieldName)
        {
            _adFieldName = adFieldName;
        }

        /// <summary>
        /// Returns the Name of the AD Field
        /// </summary>
        public string ADFieldName
        {
            get { return _adFieldName; }
        }
    }
}
