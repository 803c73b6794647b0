/*
 * Defines the General-category palette item for the web page with a hyperlink. ImprintType and
 * WebPagePropName tell the base class to read the "WebPage" member of Signature. CreateFragment
 * binds a new copy to a part, and Clone uses the copy constructor.
 */
using System;
using System.Drawing;
using Melmeto.Data.Templates.Specialized.BaseComponents;
using Melmeto.Data.Templates.Specialized.Resources;

namespace Melmeto.Data.Templates.Specialized.Components
{
    [Serializable]
    public class NewHomePage : HomePageBase, ICopy<NewHomePage>
    {
        public NewHomePage()
        {
        }

        public NewHomePage(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            
        }

        public NewHomePage(NewHomePage other)
            : base(other)
        {
        }

        protected override void InternalCopyFrom(object other)
        {
            // The direct cast throws InvalidCastException for a wrong type, while null passes
            // through.
            CopyFrom((NewHomePage)other);
        }

        public void CopyFrom(NewHomePage other)
        {
            base.CopyFrom(other);
        }

        public override string Category
        {
            get { return "General"; }
        }

        public override string CategorySort
        {
            get { return "001"; }
        }

        public override string Sort
        {
            // Fixed-width zero padding keeps text order equal to numeric order, so "0095" follows
            // the sender e-mail item's "0085" in category "001".
            get { return "0095"; }
        }
        public override string Description
        {
            get { return "The Web page from the AD including a hyperlink"; }
        }

        public override Icon Icon
        {
            get { return Icons.HomePage; }
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new NewHomePage(this,part);
        }

        public override object Clone()
        {
            return new NewHomePage(this);
        }

        protected override Type ImprintType
        {
            get { return typeof(Signature); }
        }

        protected override string WebPagePropName
        {
            get { return "WebPage"; }
        }
    }
}
