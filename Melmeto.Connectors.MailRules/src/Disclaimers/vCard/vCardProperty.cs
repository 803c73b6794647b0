using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using Melmeto.Connectors.MailRules.Templates;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
    /// <summary>
    /// The most basic vCard property: it is rendered with string.Format("{0}:{1}", Name, Value).
    /// </summary>
    [Serializable]
    public class vCardProperty: vCardPropertyBase
    {
        /// <summary>
        /// Initializes a new instance of the <c>vCardProperty</c> class.
        /// </summary>
        /// <param name="category">The category to use in the grid control</param>
        /// <param name="displayName">The display name to use in the grid control</param>
        /// <param name="description">The description to use in the grid control</param>
        /// <param name="sortOrder">The display order in the grid control</param>
        /// <param name="name">The vCard property's name</param>
        public vCardProperty(string category, string displayName, string description, int sortOrder, string name)
            : base(category, displayName, description, sortOrder, name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>vCardProperty</c> class.
        /// </summary>
        /// <param name="category">The category to use in the grid control</param>
        /// <param name="displayName">The display name to use in the grid control</param>
        /// <param name="description">The description to use in the grid control</param>
        /// <param name="sortOrder">The display order in the grid control</param>
        /// <param name="name">The vCard property's name</param>
        /// <param name="value">The initial value. (Use one of the properties of the imprint with the appropriate alias: {someProperty}.)</param>
        public vCardProperty(string category, string displayName, string description, int sortOrder, string name, string value)
            : base(category, displayName, description, sortOrder, name, value)
        {
        }

        /// <summary>
        /// Adds the template-aware type converter and editor, so the grid can edit placeholder
        /// values.
        /// </summary>
        protected override void FillAttributes(IList<Attribute> attributes)
        {
            base.FillAttributes(attributes);
            // The converter is bound to MailRulesImprint, the same type whose properties
            // vCardContext resolves.
            attributes.Add(new TypeConverterAttribute(typeof(vCardPropertyTemplatePropertyConverter<MailRulesImprint>)));
            attributes.Add(new EditorAttribute(typeof(vCardPropertyEditor), typeof(UITypeEditor)));
        }

        /// <summary>
        /// With no sub-properties, Properties is empty and the XML never gets a "Properties"
        /// element for this type.
        /// </summary>
        protected override void DefineProperties(IDictionary<string, vCardPropertyBase> properties)
        {
            // A common vCardProperty has no sub-properties.
        }
    }
}
