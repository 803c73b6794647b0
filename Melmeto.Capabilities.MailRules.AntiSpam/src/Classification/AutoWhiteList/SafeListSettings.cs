/*
 * Stores one Enabled switch, defaulting to true, together with a reference to an
 * AutoWhiteListFilter that is kept out of serialization.
 */
using Melmeto.PolicyProcessingEngine;
using System.Xml.Serialization;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList
{
    public class SafeListSettings : PPEObject
    {
        public static class PropertyNames
        {
            public const string Enabled = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.AutoWhiteList.SafeListSettings.Enabled";
            public const string Conditions = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.AutoWhiteList.SafeListSettings.Conditions";
        }

        protected override void DefineProperties()
        {
            DefineProperty(PropertyNames.Enabled, typeof(bool), true);
        }

        public override void OnDeserialize()
        {
            base.OnDeserialize();
        }

        public bool Enabled
        {
            get { return (bool)Properties[PropertyNames.Enabled].Value; }
            set { Properties[PropertyNames.Enabled].Value = value; }
        }

        /// <summary>
        /// XmlIgnore keeps the filter reference out of the serialized settings, so it stays null
        /// after deserialization until code sets it.
        /// </summary>
        [XmlIgnore]
        public AutoWhiteListFilter Filter
        {
            get;
            set;
        }
    }
}
