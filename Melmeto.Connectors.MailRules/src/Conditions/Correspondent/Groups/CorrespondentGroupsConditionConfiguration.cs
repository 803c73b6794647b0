using System;
using System.Text;
using System.Xml.Serialization;
using Melmeto.Connectors.MailRules.Conditions.People.Groups;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Groups
{
    /// <summary>
    /// Details the configuration of a condition that tests if a correspondent is a member of an Active Directory Group.
    /// </summary>
    [Serializable]
    public class CorrespondentGroupsConditionConfiguration : Configuration, ICorrespondentConditionConfiguration
    {
        /// <summary>
        /// Contains the the XML names of the properties that describe this configuration.
        /// </summary>
        public static class PropertyNames
        {
            /// <summary>
            /// Contains the xml name of the entity name associated with this configuration.
            /// </summary>
            public const string EntityName = "Connectors.MailRules.Conditions.Correspondent.Groups.EntityName";
        }

        #region methods 
        /// <summary>
        /// Returns a string representation of the condition, written in HTML.
        /// </summary>
        /// <returns>The HTML string.</returns>
        public override string ToMiniMarkup()
        {
            // Both branches open an anchor without closing it. The single "</a>" appended after
            // the if/else closes the anchor in either case.
            StringBuilder s = new StringBuilder();
            if( this.Groups.IsEmptySet )
            {
                // With no groups, the placeholder text is inside the link, so the user has
                // something to click to open the group editor.
                s.AppendFormat("Correspondent {0} is a member of an <a Name=\"{1}\">Active Directory Group",
                                this.EntityName,
                                this.BuildContextId( this.EntityName,
                                                     People.Groups.Configuration.PropertyNames.Groups) );
            }
            else
            {
                // Only And is rendered as "ALL"; every other Logic value is rendered as "ANY".
                if ( Logic == Logic.And)
                {
                    s.AppendFormat("Correspondent {0} is a member of ALL of the following groups: <a Name=\"{1}\">",
                        this.EntityName, this.BuildContextId(this.EntityName, People.Groups.Configuration.PropertyNames.Groups));
                }
                else
                {
                    s.AppendFormat("Correspondent {0} is a member of ANY of the following groups: <a Name=\"{1}\">",
                        this.EntityName, this.BuildContextId(this.EntityName, People.Groups.Configuration.PropertyNames.Groups));
                }
                // ReplaceMarkup is applied only in the HTML form, because the group names are
                // embedded in markup here.
                s.Append(ConditionConfiguration.ReplaceMarkup  ( LocalDirectoryEntryPresentation.SetToString( this.Groups ) ));
            }
            // This closes the anchor opened in whichever branch ran, so the group list or
            // placeholder is the clickable text.
            s.Append("</a>");
            return s.ToString();
        }

        /// <summary>
        /// Returns a string representation of the condition.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            // This uses the same empty test and the same ALL/ANY choice as ToMiniMarkup, so the
            // two renderings agree.
            if( this.Groups.IsEmptySet )
            {
                s.AppendFormat( "Correspondent {0} is a member of an Active Directory Group", this.EntityName );
            }
            else
            {
                if( Logic == Logic.And)
                {
                    s.AppendFormat("Correspondent {0} is a member of ALL of the following groups: '", this.EntityName);
                }
                else
                {
                    s.AppendFormat("Correspondent {0} is a member of ANY of the following groups: '", this.EntityName);
                }
                s.Append( LocalDirectoryEntryPresentation.SetToString( this.Groups ) );
                s.Append( "'" );
            }
            return s.ToString();
        }
        /// <summary>
        /// The base is called first so that Groups and Logic exist before EntityName is added.
        /// </summary>
        protected override void DefineProperties()
        {
            base.DefineProperties();
            DefineProperty( PropertyNames.EntityName, typeof(string), string.Empty );
        }
        #endregion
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
                // A single group test with no nested conditions, so the configuration reports one
                // level.
                return 1;
            }
        }
        #region constructor
        /// <summary>
        /// Creates a new instance of the CorrespondentGroupsCondition.
        /// </summary>
        public CorrespondentGroupsConditionConfiguration()
        {
        } 
        #endregion
    }
}
