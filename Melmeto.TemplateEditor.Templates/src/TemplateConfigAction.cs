/*
 * Value holder describing one action on a template: its kind, its name, ID and category, and the
 * new name and category that it targets.
 */
using System;

namespace Melmeto.TemplateEditor.Templates
{
    public struct TemplateConfigAction
    {
        public string Action { get; set; }

        public string Name { get; set; }

        public Guid ID { get; set; }

        public string Category { get; set; }

        public string NewName { get; set; }

        public string NewCategory { get; set; }

        /// <summary>
        /// Only Action, Name, ID and Category are compared, with ordinal string equality, so two
        /// actions that differ only in NewName or NewCategory count as equal.
        /// </summary>
        public bool Equals(TemplateConfigAction configAction)
        {
            if (Action != configAction.Action)
            {
                return false;
            }

            if (Name != configAction.Name)
            {
                return false;
            }

            if (ID != configAction.ID)
            {
                return false;
            }

            if (Category != configAction.Category)
            {
                return false;
            }

            return true;
        }
    }
}
