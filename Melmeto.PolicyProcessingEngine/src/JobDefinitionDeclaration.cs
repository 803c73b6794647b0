/*
 * Describes a job type: its names, the assembly file and class to instantiate, a progress flag,
 * and default run interval and run time carried in XML as xs:duration strings. Initialize links it
 * to its owning MelmetoDeclaration. CreateImplementation loads the named class through
 * ReflectionHelper and passes this declaration to the new instance's Initialize.
 */
namespace Melmeto.PolicyProcessingEngine
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Serialization;
    using Common;

    public class JobDefinitionDeclaration : PPEObject
    {
        /// <summary>
        /// RootDeclaration stays null until this is called.
        /// </summary>
        internal void Initialize(MelmetoDeclaration declaration)
        {
            RootDeclaration = declaration;
        }

        protected override void DefineProperties()
        {

        }

        /// <summary>
        /// ReportProgress starts true; with DefaultValue(true), XmlSerializer omits it when true,
        /// and this constructor restores true when the element is absent.
        /// </summary>
        public JobDefinitionDeclaration()
        {
            ReportProgress = true;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string AssemblyFileName { get; set; }
        public string Class { get; set; }

        [DefaultValue(true)]
        public bool ReportProgress { get; set; }

        [XmlIgnore]
        public TimeSpan DefaultRunInterval { get; set; }

        [XmlIgnore]
        public TimeSpan DefaultRunTime { get; set; }

        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public string XmlDefaultRunInterval
        {
            // Same duration form as JobDefinition uses, so one day becomes P1D.
            get { return XmlConvert.ToString(DefaultRunInterval); }
            set { DefaultRunInterval = XmlConvert.ToTimeSpan(value); }
        }

        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public string XmlDefaultRunTime
        {
            get { return XmlConvert.ToString(DefaultRunTime); }
            set { DefaultRunTime = XmlConvert.ToTimeSpan(value); }
        }
        
        [XmlIgnore]
        public MelmetoDeclaration RootDeclaration { get; private set; }

        public IJobDefinitionImplementation CreateImplementation()
        {
            return ReflectionHelper.CreateInstance(
                AssemblyFileName, 
                Class,
                delegate(IJobDefinitionImplementation definition)
                    {
                        definition.Initialize(this);
                    }
                );
        }
    }
}
