/*
 * Holds the run settings of one job, seeded from a JobDefinitionDeclaration. Run interval and run
 * time live in the PPEObject property table and travel through XML as xs:duration strings by way
 * of the Xml-prefixed wrapper properties. The declaration-based constructor copies the id, default
 * interval, default time and progress flag, and only then calls RecordRevertObject.
 */
namespace Melmeto.PolicyProcessingEngine
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Serialization;

    public class JobDefinition : PPEObject
    {
        public static class PropertyNames
        {
            public const string RunInterval = "JobDefinition.RunInterval";
            public const string RunTime = "JobDefinition.RunTime";
        }

        public JobDefinition()
        {
        }

        /// <summary>
        /// All values from the declaration are assigned before RecordRevertObject, so that call
        /// sees the fully seeded object.
        /// </summary>
        public JobDefinition(JobDefinitionDeclaration declaration, MelmetoConfiguration configuration)
        {
            Declaration = declaration;
            MelmetoConfiguration = configuration;

            Id = declaration.Id;
            RunInterval = declaration.DefaultRunInterval;
            RunTime = declaration.DefaultRunTime;
            ReportProgress = declaration.ReportProgress;

            RecordRevertObject();
        }

        protected override void DefineProperties()
        {
            // Both settings start at TimeSpan.Zero until a declaration or an XML value replaces
            // them.
            DefineProperty(PropertyNames.RunInterval, typeof(TimeSpan), TimeSpan.Zero);
            DefineProperty(PropertyNames.RunTime, typeof(TimeSpan), TimeSpan.Zero);
        }

        [XmlIgnore]
        public TimeSpan RunInterval
        {
            // The cast relies on the property being registered as TimeSpan in DefineProperties.
            get { return (TimeSpan)Properties[PropertyNames.RunInterval].Value; }
            set { Properties[PropertyNames.RunInterval].Value = value; }
        }

        [XmlIgnore]
        public TimeSpan RunTime
        {
            get { return (TimeSpan)Properties[PropertyNames.RunTime].Value; }
            set { Properties[PropertyNames.RunTime].Value = value; }
        }

        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public string XmlRunInterval
        {
            // XmlConvert writes an ISO 8601 duration, so 90 minutes becomes PT1H30M; the setter
            // throws FormatException on text that is not a valid duration.
            get { return XmlConvert.ToString(RunInterval); }
            set { RunInterval = XmlConvert.ToTimeSpan(value); }
        }

        [BrowsableAttribute(false)]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public string XmlRunTime
        {
            get { return XmlConvert.ToString(RunTime); }
            set { RunTime = XmlConvert.ToTimeSpan(value); }
        }

        /// <summary>
        /// Excluded from XML, so an instance built by the parameterless constructor has it null
        /// until code in this assembly assigns it.
        /// </summary>
        [XmlIgnore]
        public JobDefinitionDeclaration Declaration { get; internal set; }

        [XmlIgnore]
        public MelmetoConfiguration MelmetoConfiguration { get; internal set; }

        public bool ReportProgress { get; set; }
    }
}
