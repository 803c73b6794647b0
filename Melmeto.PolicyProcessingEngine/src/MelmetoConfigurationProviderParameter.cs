/*
 * XML element named Parameter that carries a name, description and string value for a
 * configuration provider; its DefineProperties override is empty.
 */
using System;
using System.Xml.Serialization;
using Melmeto.Common;
using System.ComponentModel.DataAnnotations;

namespace Melmeto.PolicyProcessingEngine
{
    [Serializable]
    [XmlRoot("Parameter")]
    public class MelmetoConfigurationProviderParameter: PPEObject
    {
        public string Description
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

        protected override void DefineProperties()
        {
        }
     }
}
