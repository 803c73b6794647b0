/*
 * Describes a feature provider by assembly file and class name, and builds the live provider from
 * that description by reflection. Initialize(MelmetoDeclaration) stores the root declaration
 * first, because the provider created next initializes itself from this declaration and reads the
 * root's connectors. It then stamps this declaration's Id onto its own FeatureDeclaration, if any,
 * and initializes that declaration too. RootDeclaration and Provider are excluded from XML
 * serialization and are assigned only there.
 */
namespace Melmeto.PolicyProcessingEngine.Feature
{
    using System;
    using System.Reflection;
    using System.Xml.Serialization;
    using Melmeto.Common;
    using Melmeto.PolicyProcessingEngine.Resources;

    [Serializable]
    public class FeatureProviderDeclaration : PPEObject
    {
        private AssemblyName m_AssemblyName;

        public FeatureProviderDeclaration()
        {
            this.Name = Strings.defaultFeatureProviderName;
            this.Description = Strings.defaultFeatureProviderDescription;
        }

        /// <summary>
        /// Loads the assembly on every read; it returns null when no assembly name can be resolved.
        /// </summary>
        private Assembly Assembly
        {
            get
            {
                AssemblyName assemblyName = this.AssemblyName;

                if (assemblyName != null)
                {
                    return Assembly.Load(this.AssemblyName);
                }

                return null;
            }
        }

        private AssemblyName AssemblyName
        {
            get
            {
                // The resolved name is cached after the first success, but a null result is not
                // cached, so the lookup from AssemblyFileName repeats on the next read.
                return this.m_AssemblyName ?? (this.m_AssemblyName = ReflectionHelper.GetAssemblyName(this.AssemblyFileName));
            }
        }

        internal void Initialize(MelmetoDeclaration declaration)
        {
            this.RootDeclaration = declaration;
            this.Provider = this.CreateFeatureProvider();

            if (this.FeatureDeclaration != null)
            {
                // Connector-free lookups in FeatureProvider match declarations by this id, so it
                // is set before the declaration is initialized.
                this.FeatureDeclaration.FeatureProviderId = this.Id;
                this.FeatureDeclaration.Initialize(declaration);
            }
        }

        protected override void DefineProperties()
        {
        }

        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string AssemblyFileName
        {
            get;
            set;
        }

        public string Class
        {
            get;
            set;
        }

        public FeatureDeclaration FeatureDeclaration
        {
            get;
            set;
        }

        public FeatureVisibility Location
        {
            get;
            set;
        }

        [XmlIgnore]
        public MelmetoDeclaration RootDeclaration
        {
            get;
            private set;
        }

        [XmlIgnore]
        public IPPEFeatureProvider Provider
        {
            get;
            private set;
        }

        /// <summary>
        /// Each call creates a new instance of Class from the loaded assembly and hands
        /// ReflectionHelper a callback that initializes that provider with this declaration.
        /// </summary>
        public IPPEFeatureProvider CreateFeatureProvider()
        {
            return ReflectionHelper.CreateInstance<IPPEFeatureProvider>(this.Assembly, this.Class, (IPPEFeatureProvider provider) =>
            {
                provider.Initialize(this);
            });
        }
    }
}
