/*
 * Builds a hyperlink component whose target and visible text both come from one web-page property
 * on an imprint type supplied by a subclass.
 */
using System.ComponentModel;
using Melmeto.Data.Templates.Components;
using System.Drawing;
using System;
using Melmeto.Data.Templates;

namespace Melmeto.Messaging.TemplateIntegration.Components
{
    [Serializable]
    public abstract class HomePageBase : Hyperlink
    {
        private const string DefaultDisplayName = "Web page (as hyperlink)";

        public abstract override string Category { get; }

        public abstract override string CategorySort { get; }

        public abstract override string Sort { get; }

        public abstract override string Description { get; }

        public abstract override System.Drawing.Icon Icon { get; }

        public abstract override IFragment CreateFragment(PartBase part);

        public abstract override object Clone();

        protected abstract System.Type ImprintType { get; }

        protected abstract string WebPagePropName { get; }

        public HomePageBase()
        {
            this.DisplayName = "Web page (as hyperlink)";
        }

        public HomePageBase(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            this.DisplayName = "Web page (as hyperlink)";
            this.Link.Clear();
            this.Link.AddConstant("http://");
            this.Link.AddField(this.ImprintType, this.WebPagePropName);
            this.LinkText.AddField(this.ImprintType, this.WebPagePropName);
        }

        public HomePageBase(HomePageBase other)
            : base(other)
        {
        }

        /// <summary>
        /// Overridden only to attach a DefaultValue that matches the name the constructors assign.
        /// </summary>
        [DefaultValue("Web page (as hyperlink)")]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            set
            {
                base.DisplayName = value;
            }
        }
    }
}
