/*
 * Holds a template's editable details, and Equals treats two details as equal when only the name
 * and category match.
 */
using System;

namespace Melmeto.TemplateEditor.Templates
{
    public class TemplateDetails
    {
        public string DisplayName { get; set; }
        public string Category { get; set; }
        public DateTime DateModified { get; set; }
        public bool Local { get; set; }
        public Products Product { get; set; }

        /// <summary>
        /// DateModified, Local and Product are ignored, strings are compared ordinally, and a null
        /// argument throws.
        /// </summary>
        public bool Equals(TemplateDetails details)
        {
            // A null DisplayName or Category on this instance is compared without throwing.
            if (!string.Equals(DisplayName, details.DisplayName))
            {
                return false;
            }

            if (!string.Equals(Category, details.Category))
            {
                return false;
            }

            return true;
        }
    }
}
