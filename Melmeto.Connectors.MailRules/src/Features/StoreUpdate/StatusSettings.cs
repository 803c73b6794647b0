using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.StoreUpdate
{
    public class StatusSettings : PPEObject
    {
        #region Property Names

        public static class PropertyNames
        {
            /// <summary>
            /// Propertyname for the number of days to retain status records in the database.
            /// </summary>
            public const string RetentionPeriod = "Connectors.MailRules.Features.StoreUpdate.StatusSettings.StatusRetentionPeriod";

            /// <summary>
            /// Propertyname for the port number.
            /// </summary>
            public const string Port = "Connectors.MailRules.Features.StoreUpdate.StatusSettings.Port";
        }

        #endregion

        /// <summary>
        /// Define the SendStatus properties
        /// </summary>
        protected override void DefineProperties()
        {
            base.DefineProperty(PropertyNames.RetentionPeriod, typeof(uint), 7u, StatusRetentionPeriodValidator);
            base.DefineProperty(PropertyNames.Port, typeof(uint), 8147u);
        }

        /// <summary>
        /// The number of days to retain status records in the database.
        /// </summary>
        public uint RetentionPeriod
        {
            get
            {
                return (uint)this.Properties[PropertyNames.RetentionPeriod].Value;
            }
            set
            {
                this.Properties[PropertyNames.RetentionPeriod].Value = value;
            }
        }

        /// <summary>
        /// The port number.
        /// </summary>
        public uint Port
        {
            get
            {
                return (uint)this.Properties[PropertyNames.Port].Value;
            }
            set
            {
                this.Properties[PropertyNames.Port].Value = value;
            }
        }

        /// <summary>
        /// A validator for the status retention period property
        /// </summary>
        /// <param name="property">The property</param>
        /// <returns>The result of validation</returns>
        public ValidationResult StatusRetentionPeriodValidator(PPEProperty property)
        {
            if (this.RetentionPeriod > 30u)
                return property.CreateValidationResult(Validity.Warn);
            else
                return property.CreateValidationResult(Validity.Valid);
        }
    }
}
