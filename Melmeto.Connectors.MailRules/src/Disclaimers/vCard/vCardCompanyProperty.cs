using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
    /// <summary>
    /// This vCard's property represent a vCard's company.
    /// </summary>
    /// <example>
    ///     ORG:English Diplomatic Service
    /// </example>
    [Serializable]
    public sealed class vCardCompanyProperty : vCardProperty
    {
        /// <summary>
        /// Key of the department sub-property. It is used to define the sub-property, to decide
        /// whether to render, and to look the value up, so all three must agree.
        /// </summary>
        internal static class CompanyProperties
        {
            public const string Department = "Department";            
        }
       /// <summary>
       /// Initializes a new instance of the <see cref="vCardCompanyProperty"/> class.
       /// </summary>
       /// <param name="category">The category to use in the grid control</param>
       /// <param name="displayName">The display name to use in the grid control</param>
       /// <param name="description">The description to use in the grid control</param>
       /// <param name="sortOrder">The display order in the grid control</param>
        public vCardCompanyProperty(string category, string displayName, string description, int sortOrder) 
            : this(category, displayName, description, sortOrder, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="vCardCompanyProperty"/> class.
        /// </summary>
        /// <param name="category">The category to use in the grid control</param>
        /// <param name="displayName">The display name to use in the grid control</param>
        /// <param name="description">The description to use in the grid control</param>
        /// <param name="sortOrder">The display order in the grid control</param>
        /// <param name="value">The initial value. (Use one of the properties of the imprint with the appropriate alias: {someProperty}.)</param>
        public vCardCompanyProperty(string category, string displayName, string description, int sortOrder, string value)
            : base(category, displayName, description, sortOrder, "ORG", value)
        {
        }

        protected override void DefineProperties(IDictionary<string, vCardPropertyBase> properties)
        {
            // The department is a sub-property, not a separate vCard line. It reaches the output
            // only through RendervCardValue below.
            properties.Add(CompanyProperties.Department, new vCardHiddenProperty(Strings.vCardCategoryDetails, 1, CompanyProperties.Department));
        }

        protected override bool ShouldRenderValue(IvCardContext context)
        {
            // The ORG line renders when either the company or the department resolves to text. An
            // empty company with a "Sales" department still writes ORG.
            return !string.IsNullOrEmpty(context.ResolveValue(Value)) || !string.IsNullOrEmpty(ResolveValue(CompanyProperties.Department, context));
        }

        protected override void RendervCardValue(IvCardContext context)
        {
            string value;

            // The company is always written first, even when empty, so the department stays in
            // second place.
            base.RendervCardValue(context);
            //remark: we want to hide this property from the grid as we are not aware of a vCard property, which otherwise supports multiple comma separated values in the same line and an additional property to specify company and department.
            value = ResolveValue(CompanyProperties.Department, context);
            // An empty department writes nothing, leaving only the company value.
            if (!string.IsNullOrEmpty(value))
            {
                context.Writer.WriteValue(value);
            }
        }
    }
}
