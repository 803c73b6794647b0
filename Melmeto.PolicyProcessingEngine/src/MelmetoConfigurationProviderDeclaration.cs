/*
 * XML-serializable declaration that names the assembly and class of a configuration provider,
 * along with named parameters, and builds instances through ReflectionHelper. CreateProvider uses
 * AssemblyFile and Class, while CreateStreamProvider uses the separate StreamAssemblyFile and
 * StreamClass and also passes a stream. Both hand this declaration to the new provider's
 * Initialize. RootDeclaration stays null until the owning declaration calls the internal
 * Initialize.
 */
using System;
using System.Xml.Serialization;
using Melmeto.Common;
using System.IO;
using System.ComponentModel.DataAnnotations;


namespace Melmeto.PolicyProcessingEngine
{
    [Serializable]
    public class MelmetoConfigurationProviderDeclaration: PPEObject
    {
        #region Constructors

        #endregion

        #region Events

        #endregion

        #region Member Variables

        /// <summary>
        /// The field is readonly and exposed only through a getter, so XML deserialization adds
        /// parameters into this collection instead of replacing it.
        /// </summary>
        private readonly PPEObjectCollection<MelmetoConfigurationProviderParameter> m_Parameters = new PPEObjectCollection<MelmetoConfigurationProviderParameter>();

        #endregion

        #region Properties
        /// <summary>
        /// The path to the assembly that contains the <see cref="IMelmetoConfigurationProvider"/> that will be loaded by the PPE.
        /// </summary>
        public string AssemblyFile
        {
            get;
            set;
        }
        /// <summary>
        /// The name of the <see cref="IMelmetoConfigurationProvider"/> class to load.
        /// </summary>
        public string Class
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// The <see cref="MelmetoDeclaration"/> that contains this <see cref="MelmetoConfigurationProviderDeclaration"/>.
        /// </summary>
        [XmlIgnore]
        public MelmetoDeclaration RootDeclaration
        {
            get;
            // The setter is private, so only Initialize assigns it, and XmlIgnore keeps it out of
            // the XML; a freshly deserialized instance has no RootDeclaration.
            private set;
        }

        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The collection of parameters available to the constructed <see cref="IMelmetoConfigurationProvider"/>.
        /// </summary>
        [XmlArrayItem("Parameter")]
        public PPEObjectCollection<MelmetoConfigurationProviderParameter> Parameters
        {
            get
            {
                return m_Parameters;
            }
        }
        #endregion
        #region Methods

        #region Private

        #endregion

        #region Protected

        #endregion

        #region Public

        public IMelmetoConfigurationProvider CreateProvider()
        {
            // The callback gives the new provider this declaration, whose RootDeclaration is still
            // null if Initialize has not yet run.
            return ReflectionHelper.CreateInstance<IMelmetoConfigurationProvider>(AssemblyFile, Class,
                provider => provider.Initialize(this));
        }

        public IMelmetoConfigurationStreamProvider CreateStreamProvider(Stream stream)
        {
            // The stream goes in the argument array handed to ReflectionHelper, together with the
            // same Initialize callback that CreateProvider uses.
            return ReflectionHelper.CreateInstance<IMelmetoConfigurationStreamProvider>
                (StreamAssemblyFile, StreamClass, provider => provider.Initialize(this), new object [] {stream} );
        }

        internal void Initialize(MelmetoDeclaration declaration)
        {
            RootDeclaration = declaration;
        }

        protected override void DefineProperties()
        {

        }

        public string StreamAssemblyFile
        {
            get;
            set;
        }

        public string StreamClass
        {
            get;
            set;
        }
        #endregion

        #endregion


    }
}
