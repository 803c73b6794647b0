/*
 * Defines a template component that hands its base class one property to read, "WebPage" from the
 * "AD" source, for a web page value in the template. It declares no fields of its own. Every
 * constructor, Clone and both copy methods simply forward to the base, and the remaining overrides
 * return fixed picker text, an icon and sort keys.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components
{
    [Serializable]
    [InsertableComponent("HomePage", "Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components.HomePage")]
    [Obsolete]
    [SupportedProducts(SupportedProductFlags.None)]
    public class LegacyARHomePage : HomePageBase, ICopy<LegacyARHomePage>
    {
        public LegacyARHomePage()
        {
        }

        public LegacyARHomePage(PartBase part)
            : base(part)
        {
        }

        public LegacyARHomePage(LegacyARHomePage other)
            : base(other)
        {
        }

        /// <summary>
        /// Together with WebPagePropSource this name picks the value the base class works with, so
        /// changing either string changes what the component reads.
        /// </summary>
        protected override string WebPagePropName
        {
            get { return "WebPage"; }
        }

        protected override string WebPagePropSource
        {
            get { return "AD"; }
        }

        public override string Category
        {
            get { return "Message Sender.General"; }
        }

        /// <summary>
        /// Sort keys are zero-padded strings, so if they are compared as text "001" still comes
        /// before "004", and "0095" after "0046".
        /// </summary>
        public override string CategorySort
        {
            get { return "001"; }
        }


        public override string Description
        {
            get { return Localize.HomePage_Description_The_Web_page_from_the_AD_including_a_hyperlink; }
        }

        public override Icon Icon
        {
            get { return Icons.HomePage; }
        }

        public override string Sort
        {
            get { return "0095"; }
        }

        public override object Clone()
        {
            return new LegacyARHomePage(this);
        }

        public void CopyFrom(LegacyARHomePage other)
        {
            base.CopyFrom(other);
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new LegacyARHomePage(part);
        }

        /// <summary>
        /// The as-cast turns any object that is not a LegacyARHomePage into null, and that null is
        /// passed through CopyFrom to base.CopyFrom unchanged.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as LegacyARHomePage);
        }
    }
}
