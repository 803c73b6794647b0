using System;
using System.Windows.Forms;

namespace Melmeto.Common.Gallery.Feature
{
    /// <summary>Console helpers on the templates of a gallery.</summary>
    public static class TemplateLibraryHelper
    {
        /// <summary>Opens the template in its host's editor; true when it was changed and saved.</summary>
        public static bool Edit(TemplateHolder template, IWin32Window owner)
        {
            return template.Host.EditGalleryEntry(template, owner) == DialogResult.OK;
        }

        /// <summary>
        /// A name no other template of the category has: the given one, else the given one
        /// followed by " (n)" with the first free n from start + 1.
        /// </summary>
        public static string GenerateUniqueName(Category category, string name, int start)
        {
            string candidate = name;
            int number = start;
            while (IsNameTaken(category, candidate))
            {
                number++;
                candidate = string.Format("{0} ({1})", name, number);
            }
            return candidate;
        }

        public static string GenerateUniqueName(Category category, string name)
        {
            return GenerateUniqueName(category, name, 0);
        }

        private static bool IsNameTaken(Category category, string name)
        {
            foreach (TemplateHolder holder in category.Templates)
            {
                if (string.Equals(holder.Name, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Shows the name and category of a template for editing.</summary>
        public static bool ShowPropertiesDialog(TemplateHolder template, IWin32Window owner)
        {
            using (var form = new TemplatePropertiesForm(template))
            {
                return form.ShowDialog(owner) == DialogResult.OK;
            }
        }
    }
}
