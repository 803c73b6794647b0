/*
 * Names a policy and lists the IDs of the templates it covers, in order; LoadPolicies and
 * SavePolicies read and write the list.
 */
using System;
using System.Collections.Generic;

namespace Melmeto.TemplateEditor.Templates
{
    public class TemplateConfigPolicy
    {
        private List<Guid> _templates = new List<Guid>();

        public string Name { get; set; }

        public Guid Id { get; set; }

        public List<Guid> Templates
        {
            get { return _templates; }
            // The setter replaces the list itself, and a null value makes AddTemplate, Equals and
            // SavePolicies throw.
            set { _templates = value; }
        }

        public void AddTemplate(Guid id)
        {
            _templates.Add(id);
        }

        /// <summary>
        /// The template lists must match element by element in the same order, so the same IDs in a
        /// different order are unequal; a null policy throws.
        /// </summary>
        public bool Equals(TemplateConfigPolicy policy)
        {
            if (Id != policy.Id)
            {
                return false;
            }

            if (Name != policy.Name)
            {
                return false;
            }

            if (Templates.Count != policy.Templates.Count)
            {
                return false;
            }

            for (int i = 0; i < Templates.Count; i++)
            {
                if (!Templates[i].Equals(policy.Templates[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
