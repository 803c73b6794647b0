/*
 * Adds a positive entry cap to the common classification switches; AutoWhiteListFilter reads it
 * when it creates the address database.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList
{
    public class AutoWhiteListSettings : GeneralSettings
    {
        public static class ExtraPropertyNames
        {
            public const string MaximumEntries = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList.AutoWhiteListSettings.MaximumEntries";
        }

        protected override void DefineProperties()
        {
            // Base switches are registered first, then MaximumEntries with default 50000 and the
            // validator below.
            base.DefineProperties();

            DefineProperty(
                ExtraPropertyNames.MaximumEntries,
                typeof(int), 50000, this.ValidateMaximumEntries);
        }

        public int MaximumEntries
        {
            get { return (int)Properties[ExtraPropertyNames.MaximumEntries].Value; }
            set { Properties[ExtraPropertyNames.MaximumEntries].Value = value; }
        }

        /// <summary>
        /// Reads the stored value through the MaximumEntries accessor, which uses the same key as
        /// the property passed in. A value of 1 or more is valid; 0 or any negative number is
        /// invalid.
        /// </summary>
        private ValidationResult ValidateMaximumEntries(PPEProperty property)
        {
            if (this.MaximumEntries > 0)
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            return property.CreateValidationResult(Validity.Invalid);
        }
    }
}
