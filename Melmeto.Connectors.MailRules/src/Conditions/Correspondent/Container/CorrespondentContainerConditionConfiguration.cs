using System;
using System.Text;
using System.Xml.Serialization;
using Melmeto.Connectors.MailRules.Conditions.People.Container;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Container
{
    /// <summary>
    /// Details the configuration of a condition that tests if a correspondent is within a Domain or Organizational Unit.
    /// </summary>
    [Serializable]
    public class CorrespondentContainerConditionConfiguration : Configuration, ICorrespondentConditionConfiguration
    {
        /// <summary>
        /// Contains the the XML names of the properties that describe this configuration.
        /// </summary>
        public static class PropertyNames
        {
            /// <summary>
            /// Contains the xml name of the entity name associated with this configuration.
            /// </summary>
            public const string EntityName = "Connectors.MailRules.Conditions.Correspondent.Container.EntityName";
        }

        #region constructor
        /// <summary>
        /// Creates a new instance of the CorrespondentContainerCondition.
        /// </summary>
        public CorrespondentContainerConditionConfiguration()
        {
        }
        #endregion

        #region methods
        /// <summary>
        /// Calls the base first so the base's container set is registered before EntityName is
        /// added. EntityName defaults to an empty string, so the getter's cast has a value even
        /// before anyone assigns one.
        /// </summary>
        protected override void DefineProperties()
        {
            base.DefineProperties();
            DefineProperty(PropertyNames.EntityName, typeof(string), string.Empty);
        }

        /// <summary>
        /// Returns a string representation of the condition, written in HTML.
        /// </summary>
        /// <returns>The HTML string.</returns>
        public override string ToMiniMarkup()
        {
            StringBuilder s = new StringBuilder();
            // The empty and non-empty branches must use the same test as ToString so the markup
            // and plain text always describe the same state. With no containers, a generic link is
            // still written so the user has something to click to open the editor.
            if (this.Containers.IsEmptySet)
            {
                // The link's Name is a context id made from the entity name and the Containers
                // property name. This is how a click on the link is routed back to the editor for
                // that property.
                s.AppendFormat( "Correspondent {0} is a member of a <a Name=\"{1}\">Domain or Organizational Unit</a>",
                                this.EntityName,
                                this.BuildContextId( this.EntityName,
                                                     People.Container.Configuration.PropertyNames.Containers ) );
            }
            else
            {
                // The anchor is opened before the list and closed after it, so the whole list of
                // containers forms the clickable region.
                s.AppendFormat( "Correspondent {0} is a member of ONE of the following Domains or Organizational Units: <a Name = \"{1}\">",
                                this.EntityName, this.BuildContextId( this.EntityName, People.Container.Configuration.PropertyNames.Containers ) );
                // ReplaceMarkup is applied only here, because the container names are embedded in
                // HTML. ToString appends the same list unaltered.
                s.Append( ConditionConfiguration.ReplaceMarkup ( LocalDirectoryEntryPresentation.SetToString( this.Containers ) ) );
                s.Append( "</a>" );

            }
            return s.ToString();
        }

        /// <summary>
        /// Returns a string representation of the condition.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            if (this.Containers.IsEmptySet)
            {
                s.AppendFormat( "Correspondent {0} is a member of a Domain or Organizational Unit (OU)", this.EntityName );
            }
            else
            {
                // The list is wrapped in single quotes, giving text like: Correspondent X is a
                // member of ONE of the following Domains or Organizational Units: 'list'.
                s.AppendFormat( "Correspondent {0} is a member of ONE of the following Domains or Organizational Units: '", this.EntityName ); 
                s.Append( LocalDirectoryEntryPresentation.SetToString( this.Containers ) );
                s.Append( "'" );
            }
            return s.ToString();
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets/sets the entity name.
        /// </summary>
        public string EntityName
        {
            get
            {
                return (string)this.Properties[PropertyNames.EntityName].Value;
            }

            set
            {
                this.Properties[PropertyNames.EntityName].Value = value;
            }
        }

        /// <summary>
        /// Gets the number of levels of conditions the configuration represents.
        /// </summary>
        protected override int Depth
        {
            get
            {
                // This configuration holds a single condition with no nested child conditions, so
                // it reports one level.
                return 1;
            }
        }
        #endregion
    }
}
