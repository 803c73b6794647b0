/*
 * Builds a hyperlink component that sends mail to an address read from an imprint type, with the
 * address as the visible text and a title that names the recipient.
 */
using System.ComponentModel;
using Melmeto.Data.Templates.Components;
using System.Drawing;
using System;
using Melmeto.Data.Templates;
using System.Reflection;

namespace Melmeto.Messaging.TemplateIntegration.Components
{
    [Serializable]
    public abstract class ReplyToSenderBase : Hyperlink
    {
        private const string DefaultDisplayName = "E-mail (as hyperlink)";

        public abstract override string Category { get; }

        public abstract override string CategorySort { get; }

        public abstract override string Sort { get; }

        public abstract override string Description { get; }

        public abstract override Icon Icon { get; }

        public abstract override IFragment CreateFragment(PartBase part);

        public abstract override object Clone();

        protected abstract Type ImprintType { get; }

        protected abstract string EmailAddressPropName { get; }

        protected abstract string DisplayNamePropName { get; }

        public ReplyToSenderBase()
        {
            this.DisplayName = "E-mail (as hyperlink)";
        }

        /// <summary>
        /// Both properties are looked up by name on ImprintType through reflection, so the
        /// subclass's name strings must match public properties of that type. The link target is
        /// cleared and rebuilt as "mailto:" plus the address, while the link text and title are
        /// appended to without clearing. ContactBlockBase expects the address field to be the first
        /// link-text fragment.
        /// </summary>
        public ReplyToSenderBase(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            this.DisplayName = "E-mail (as hyperlink)";

            PropertyInfo emailProperty = this.ImprintType.GetProperty(this.EmailAddressPropName);
            PropertyInfo displayNameProperty = this.ImprintType.GetProperty(this.DisplayNamePropName);

            this.Link.Content.Clear();
            this.Link.Content.AddFragment(new ConstantFragment("mailto:"));
            this.Link.Content.AddFragment(new FormatableStringFragment(new TemplateField(emailProperty), part));

            this.LinkText.Content.AddFragment(new FormatableStringFragment(new TemplateField(emailProperty), part));

            this.Title.Content.AddFragment(new ConstantFragment("Click to send email to "));
            this.Title.Content.AddFragment(new FormatableStringFragment(new TemplateField(displayNameProperty), part));
        }

        public ReplyToSenderBase(ReplyToSenderBase other)
            : base(other)
        {
        }

        /// <summary>
        /// Overridden only to attach a DefaultValue that matches the name the constructors assign.
        /// </summary>
        [DefaultValue("E-mail (as hyperlink)")]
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
