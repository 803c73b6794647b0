/*
 * Root of the services section: each HostedService XML element becomes a HostedServiceDeclaration,
 * and Initialize stores the parent declaration and then gives each child a back-reference to this
 * object.
 */
using System;
using System.Xml.Serialization;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine.Services
{
    [Serializable]
    public class ServicesDeclaration : PPEObject
    {
        public ServicesDeclaration()
        {
            // Starts with an empty collection, so Initialize can loop even when no HostedService
            // elements are read.
            HostedServices = new PPEObjectCollection<HostedServiceDeclaration>();
        }

        /// <summary>
        /// Back-reference set by Initialize and excluded from XML serialization.
        /// </summary>
        [XmlIgnore]
        public MelmetoDeclaration MelmetoDeclaration { get; private set; }

        /// <summary>
        /// Description of Services to be hosted
        /// </summary>
        [XmlElement("HostedService")]
        public PPEObjectCollection<HostedServiceDeclaration> HostedServices { get; set; }

        public void Initialize(MelmetoDeclaration declaration)
        {
            MelmetoDeclaration = declaration;

            foreach (var hostedService in HostedServices)
                hostedService.Initialize(this);
        }

        protected override void DefineProperties()
        {
        }
    }
}
