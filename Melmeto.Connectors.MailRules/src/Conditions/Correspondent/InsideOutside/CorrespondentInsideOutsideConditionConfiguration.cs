using System.Text;
using Melmeto.Connectors.MailRules.Conditions.People.InsideOutside;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.InsideOutside
{
    /// <summary>
    /// Details the configuration of a condition that tests if a correspondent is inside or outside the organization.
    /// </summary>
    public class CorrespondentInsideOutsideConditionConfiguration : Configuration, ICorrespondentConditionConfiguration
    {
        /// <summary>
        /// Contains the the XML names of the properties that describe this configuration.
        /// </summary>
        public static class PropertyNames
        {
            /// <summary>
            /// Contains the xml name of the entity name associated with this configuration.
            /// </summary>
            public const string EntityName = "Connectors.MailRules.Conditions.Correspondent.InsideOutside.EntityName";
        }

        #region constructor
        /// <summary>
        /// Creates a new instance of the CorrespondentInsideOutsideCondition.
        /// </summary>
        public CorrespondentInsideOutsideConditionConfiguration()
        {
        }
        #endregion

        #region methods 
        protected override void DefineProperties()
        {
            base.DefineProperties();
            // The base is called first so that Location is defined before EntityName.
            DefineProperty(PropertyNames.EntityName, typeof(string), string.Empty);
        }

        /// <summary>
        /// Returns a string representation of the condition, written in HTML.
        /// </summary>
        /// <returns>The HTML string.</returns>
        public override string ToMiniMarkup()
        {
            StringBuilder s = new StringBuilder();
            // Only Inside is rendered as "inside"; any other Location value is rendered as
            // "outside".
            if (Location == Location.Inside)
            {
                // The context id is built from the Location property name, so clicking "inside" or
                // "outside" opens the location editor.
                s.AppendFormat("Correspondent {0} is <a Name=\"{1}\">inside</a> your organization",
                                this.EntityName,
                                this.BuildContextId(this.EntityName, People.InsideOutside.Configuration.PropertyNames.Location));
            }


            else
            {
                s.AppendFormat("Correspondent {0} is <a Name=\"{1}\">outside</a> your organization",
                                this.EntityName,
                                this.BuildContextId(this.EntityName, People.InsideOutside.Configuration.PropertyNames.Location));
            }

            return s.ToString();
        }

        /// <summary>
        /// Returns a string representation of the condition.
        /// </summary>
        public override string ToString()
        {
            // This uses the same Inside test as ToMiniMarkup, so the plain and HTML texts always
            // agree.
            StringBuilder s = new StringBuilder();
            if( Location == Location.Inside )
            {
                s.AppendFormat( "Correspondent {0} is inside your organization", this.EntityName );
            }
            else
            {
                s.AppendFormat("Correspondent {0} is outside your organization", this.EntityName);
            }
            return s.ToString();
        }


        /// <summary>
        /// Gets or sets the entity name.
        /// </summary>
        public string EntityName
        {
            get
            {
                return (string)Properties[PropertyNames.EntityName].Value;
            }

            set
            {
                Properties[PropertyNames.EntityName].Value = value;
            }
        }

        /// <summary>
        /// Gets the number of levels of conditions the configuration represents.
        /// </summary>
        protected override int Depth
        {
            get
            {
                // A single location test with no nested conditions, so the configuration reports
                // one level.
                return 1;
            }
        }
        #endregion
    }
}
