/*
 * Represents one accepted mail domain of the Exchange organization as a property-bag object whose
 * four values come from PowerShell output. DefineProperties registers each value under a long
 * internal key, paired with its PowerShell property name, a type and a default. The typed
 * accessors read and write the same Properties entries by that internal key. Both cmdlet
 * properties return null, so an instance is never fetched or saved by itself: AcceptedDomainList
 * names the retrieval cmdlet and creates the instances.
 */
using System.Linq;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList
{
    /// <summary>
    /// Defines an Accepted Domain - a domain used by an Exchange implementation.
    /// </summary>
    public class AcceptedDomain : PPEPSObject
    {
        /// <summary>
        /// This object is only constructed from other, as opposed to Created, Read, Updated, Deleted.
        /// </summary>
        /// <returns>Null.</returns>
        public override PPEPSCmd GetCmdlet
        {
            get { return null; }
        }

        /// <summary>
        /// This object is only constructed from other, as opposed to Created, Read, Updated, Deleted.
        /// </summary>
        /// <returns>Null.</returns>
        public override PPEPSCmd SetCmdlet
        {
            get { return null; }
        }

        /// <summary>
        /// Defines the properties of this class.
        /// </summary>
        protected override void DefineProperties()
        {
            // The PropertyNames key given here is the same key every accessor below uses to index
            // Properties, so renaming one side alone would break the lookup; the second argument
            // is the name the value carries on PowerShell.
            this.DefinePSProperty(AcceptedDomain.PropertyNames.Name, AcceptedDomain.PSPropertyNames.Name, typeof(string), string.Empty);
            this.DefinePSProperty(AcceptedDomain.PropertyNames.Identity, AcceptedDomain.PSPropertyNames.Identity, typeof(string), string.Empty);
            this.DefinePSProperty(AcceptedDomain.PropertyNames.DomainType, AcceptedDomain.PSPropertyNames.DomainType, typeof(string), string.Empty);
            // Default is the only non-string value. It is registered as bool with false as its
            // default, and the Default accessor unboxes it on that basis.
            this.DefinePSProperty(AcceptedDomain.PropertyNames.Default, AcceptedDomain.PSPropertyNames.Default, typeof(bool), false);
        }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        public string Name
        {
            // The stored value is returned through ToString, so whatever object the property holds
            // comes back as its text form.
            get{ return this.Properties[AcceptedDomain.PropertyNames.Name].Value.ToString();}
            set
            { this.Properties[AcceptedDomain.PropertyNames.Name].Value = value;}
        }

        /// <summary>
        /// Gets or sets the Identity.
        /// </summary>
        public string Identity
        {
            get { return this.Properties[AcceptedDomain.PropertyNames.Identity].Value.ToString(); }
            set
            { this.Properties[AcceptedDomain.PropertyNames.Identity].Value = value; }
        }

        /// <summary>
        /// Gets or sets the DomainType.
        /// </summary>
        public string DomainType
        {
            // The text can be compared with the values in AcceptedDomainType, which are also plain
            // strings.
            get { return this.Properties[AcceptedDomain.PropertyNames.DomainType].Value.ToString(); }
            set
            { this.Properties[AcceptedDomain.PropertyNames.DomainType].Value = value; }
        }

        /// <summary>
        /// Gets or sets the property that checks if this is a default domain.
        /// </summary>
        public bool Default
        {
            // Unboxes the stored value directly, so it must hold a real bool; a string such as
            // "True" would raise an InvalidCastException instead of being converted.
            get { return (bool)this.Properties[AcceptedDomain.PropertyNames.Default].Value; }
            set { this.Properties[AcceptedDomain.PropertyNames.Default].Value = value;}
        }

        /// <summary>
        /// Defines the Accepted Domain property names on PowerShell.
        /// </summary>
        public static class PSPropertyNames
        {
            /// <summary>The name of the Name property on PowerShell.</summary>
            public const string Name = "Name";

            /// <summary>The name of the Identity property on PowerShell.</summary>
            public const string Identity = "Identity";

            /// <summary>The name of the DomainType property on PowerShell.</summary>
            public const string DomainType = "DomainType";

            /// <summary>The name of the Default property on PowerShell.</summary>
            public const string Default = "Default";
        }

        /// <summary>
        /// Defines the Accepted Domain property names.
        /// </summary>
        public static class PropertyNames
        {
            /// <summary>The name of the Name property.</summary>
            public const string Name = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList.Name";

            /// <summary>The name of the Identity property.</summary>
            public const string Identity = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList.Identity";

            /// <summary>The name of the DomainType property.</summary>
            public const string DomainType = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList.DomainType";

            /// <summary>The name of the Default property.</summary>
            public const string Default = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList.Default";
        }
    }
}
