/*
 * Variant of the image-analysis template for correspondent warnings. It keeps the base serializer,
 * icon and copy behaviour, but swaps in its own designer and offers no insertable components. Its
 * copy constructor accepts any IATemplate, so a plain template can be converted, and the base
 * constructor marks the copy dirty.
 */
using System.Collections.Generic;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Common.Gallery;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Connectors.MailRules.Templates.Components;
using Melmeto.Data.Templates;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates
{
    /// <summary>
    /// Mail Rule Correspondent Template
    /// </summary>
    public class IACorrespondentTemplate : IATemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IACorrespondentTemplate"/> class.
        /// </summary>
        public IACorrespondentTemplate() { }

        /// <summary>
        /// Initialise a new instance of <see cref="IACorrespondentTemplate"/> class.
        /// </summary>
        public IACorrespondentTemplate(IATemplate other)
            : base(other)
        {

        }

        /// <summary>
        /// Initialise a new instance of <see cref="IACorrespondentTemplate"/> class.
        /// </summary>
        /// <param name="provider">The template provider</param>
        /// <param name="moniker">The moniker of the template item</param>
        public IACorrespondentTemplate(ITemplateMonikerProvider provider, ItemMoniker moniker)
            : base(provider, moniker)
        {
        }

        /// <summary>
        /// Initialise a new instance of <see cref="IACorrespondentTemplate"/> class.
        /// </summary>
        /// <param name="provider">The template provider</param>
        public IACorrespondentTemplate(ITemplateMonikerProvider provider)
            : base(provider)
        {
        }

        /// <summary>
        /// Designer::template
        /// </summary>
        public override TemplateDesigner Designer
        {
            // Each read creates a new correspondent designer for this template.
            get { return new IACorrespondentDesigner(this); }
        }

        /// <summary>
        /// Clone Method
        /// </summary>
        /// <returns>IACorrespondentTemplate object clone</returns>
        public override object Clone()
        {
            // Copying through this type's constructor keeps the clone an IACorrespondentTemplate
            // instead of an IATemplate.
            return new IACorrespondentTemplate(this);
        }

        /// <summary>
        /// A template made from text (no designer has set its code-behind) builds on IACorrespondentImprint.
        /// </summary>
        public override void PostCodeBehindDeserialize()
        {
            if (CodeBehind.Bases.Count == 0)
                CodeBehind.Bases.Add(typeof(IACorrespondentImprint).FullName);
            base.PostCodeBehindDeserialize();
        }

        /// <summary>
        /// InsertableComponents
        /// </summary>
        public override List<IInsertableObject> InsertableComponents
        {
            // An empty list removes the original-message component that IATemplate offers.
            get { return new List<IInsertableObject>{}; }
        }
    }

}
