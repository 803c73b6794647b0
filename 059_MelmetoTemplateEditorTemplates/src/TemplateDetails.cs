using System;

namespace Melmeto.TemplateEditor.Templates
{
    /// <summary>
    /// Editable details of a template; Equals compares only DisplayName and Category.
    /// </summary>
    public class TemplateDetails
    {
        public string DisplayName { get; set; }
        public string Category { get; set; }
        public DateTime DateModified { get; set; }
        public bool Local { get; set; }
        public Products Product { get; set; }

        public bool Equals(TemplateDetails details)
        {
            // Throws when DisplayName or Category is null on this instance.
            if (!DisplayName.Equals(details.DisplayName))
            {
                return false;
            }

            if (!Category.Equals(details.Category))
            {
                return false;
            }

            return true;
        }
    }
}
