using System;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Melmeto.Common.UI;
using Melmeto.Connectors.MailRules.Conditions.Correspondent.UI;
using Melmeto.Connectors.MailRules.Conditions.People.UI;
using Melmeto.Connectors.MailRules.Properties;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;
namespace Melmeto.Connectors.MailRules.Conditions.Correspondent
{
    /// <summary>
    /// Details the configuration of a condition that tests an entitiy associated with a message's correspondent.
    /// </summary>
    public class CorrespondentConditionConfiguration : People.Configuration, ICorrespondentConditionConfiguration
    {
        /// <summary>
        /// Contains the the XML names of the properties that describe this configuration.
        /// </summary>
        public static class PropertyNames
        {
            /// <summary>
            /// Contains the xml name of the entity name associated with this configuration.
            /// </summary>
            public const string EntityName = "Connectors.MailRules.Conditions.Correspondent";
        }

        #region constructor
        /// <summary>
        /// Creates a new instance of the CorrespondentCondition.
        /// </summary>
        public CorrespondentConditionConfiguration()
        {
        }
        #endregion

        #region methods 
        /// <summary>
        /// The base properties are defined first. This EntityName key has no ".EntityName" suffix,
        /// unlike the child configurations' keys. The string is the XML name the value is stored
        /// under, so changing it changes how saved configurations are read.
        /// </summary>
        protected override void DefineProperties()
        {
            base.DefineProperties();
            DefineProperty(PropertyNames.EntityName, typeof(string), string.Empty);
        }

        /// <summary>
        /// Handles the interception of ObjectAdded events of the child condition's condition members so that we can assign the entity name.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="eventArgs">The event eventArgs.</param>
        void Conditions_ObjectAdded(object sender, PPECollectionChangeEventArgs eventArgs)
        {
            // The cast assumes every object added to the child list is a Condition; anything else
            // throws InvalidCastException.
            Condition condition = (Condition)eventArgs.Object;
            // Only children whose configuration implements ICorrespondentConditionConfiguration
            // receive the entity name; others are left untouched. The name is copied only at the
            // moment of adding, so a later change to this EntityName is not pushed to children
            // that already exist.
            ICorrespondentConditionConfiguration config = condition.Configuration as ICorrespondentConditionConfiguration;
            if (config != null)
                config.EntityName = this.EntityName;
        }

        /// <summary>
        /// Renders the selected configurations conditions, using supplied delegate to create correct rendering.
        /// </summary>
        /// <param name="wordSeparator">String to insert between words.</param>
        /// <param name="lineSeparator">String to insert between lines.</param>
        /// <param name="renderCondition">Delegate evaluates each child conditions configuration and returns appropriate rendering.</param>
        /// <param name="emptyFormat">A string that should be written if there are no child conditions in the current configuration.</param>
        /// <returns>A string specifying the conditions.</returns>
        string Render(string wordSeparator, string lineSeparator, Func<MailRulesConditionConfiguration, string> renderCondition,
            string emptyFormat)
        {   
            // The capacity of 100 is only an initial size hint; the builder grows as needed.
            StringBuilder builder = new StringBuilder(100);
            // Configured means a Condition is attached and it has at least one child. That
            // guarantee of at least one child is what makes the trailing-separator removal below
            // safe.
            if( this.IsConfigured() )
            {
                string logicString;
                // For example, with " " and "<br/>", And produces " and<br/>" and Or produces "
                // or<br/>". Any other Logic value joins with ", ", which carries no line
                // separator.
                switch( this.Logic )
                {
                    case Logic.And:
                        logicString = string.Format("{0}and{1}", wordSeparator, lineSeparator);
                        break;
                    case Logic.Or:
                        logicString = string.Format("{0}or{1}", wordSeparator, lineSeparator );
                        break;
                    default:
                        logicString = ", ";
                        break;
                }

                // render each list member
                foreach (var condition in this.Condition.Conditions)
                {
                    // Every child is followed by the separator, and the last one is cut off
                    // afterwards. With zero children, Remove would receive a negative start index,
                    // which is why the IsConfigured check comes first.
                    builder.Append(renderCondition((MailRulesConditionConfiguration)condition.Configuration));
                    builder.Append( logicString );
                }

                // remove the last logical operator
                builder.Remove( builder.Length - logicString.Length, logicString.Length );
                
                // The option notes are appended after the list, each starting on a new line. The
                // group note is always written, in one of its two forms depending on ExpandGroups.
                if( this.Bifurcate ) 
                    builder.Append(lineSeparator + "Messages will be split when some but not all recipients meet a condition.");

                if( this.ExpandGroups )
                    builder.Append(lineSeparator + "Where messages are sent to distribution groups, conditions will operate on the members of the list, not the list itself." );
                else

                    builder.Append(lineSeparator + "Where messages are sent to distribution groups, conditions will operate on the list, not its members." );

            }
            
            // no conditions specified
            else
            {
                // The empty format receives the word separator as {0} and EntityName as {1}. For
                // example, ToString with EntityName "Sender" gives " Correspondent Sender",
                // including the leading space.
                builder.AppendFormat(emptyFormat, wordSeparator, this.EntityName );
            }
            return builder.ToString();
        }

        /// <summary>
        /// Evaluates whether the condition configuration is configured.
        /// </summary>
        /// <returns>true if thew condition is configured, false otherwise.</returns>
        bool IsConfigured()
        {
            return Condition != null && Condition.Conditions.Count > 0;
        }

        /// <summary>
        /// Hooks or unhooks the condition's events.
        /// </summary>
        /// <param name="condition">The condition to hook or unhook.</param>
        /// <param name="hookEvents">True to hook the events, false to unhook the events.</param>
        void HookConditionEvents(Condition condition, bool hookEvents)
        {
            // Null is tolerated here because base.Condition is null before the first assignment,
            // and the setter unhooks the old value before assigning the new one.
            if (condition != null)
            {
                if (hookEvents)
                    condition.Conditions.ObjectAdded += Conditions_ObjectAdded;
                else
                    condition.Conditions.ObjectAdded -= Conditions_ObjectAdded;
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets a value determining if the bifurcation option is shown.
        /// </summary>
        protected override bool ShowBifurcationOption
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value determining if the all users option is shown.
        /// </summary>
        protected override bool ShowAllUsersOption
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value determining if the expand groups option is shown.
        /// </summary>
        protected override bool ShowExpandGroupsOption
        {
            get { return true; }
        }

        /// <summary>
        /// Shows an editor that allows a user to configure the correspondent conditions.
        /// </summary>
        public override DialogResult ShowEditor(string id)
        {
            // The wait cursor stays active for the whole time the modal dialog is open.
            using ( new WaitCursor() )
            {
                using ( MelmetoConsoleForm<ConditionList> ecf = new MelmetoConsoleForm<ConditionList>() )
                {
                    // The dialog edits the child condition list in place through Owner. Condition
                    // must therefore be non-null here, or this line throws NullReferenceException.
                    ecf.Owner = Condition.Conditions;
                    CorrespondentConditionForm page = new CorrespondentConditionForm
                                                          {
                                                              ShowBifurcationOption = this.ShowBifurcationOption,
                                                              ShowAllUsersOption = this.ShowAllUsersOption,
                                                              ShowExpandGroupsOption = this.ShowExpandGroupsOption,
                                                              EntityName = this.EntityName
                                                          };
                    // The checkboxes are seeded from the current settings, and their values are
                    // written back only when the dialog returns OK.
                    page.cbBifurcate.Checked = this.Bifurcate;
                    page.cbAllRecipients.Checked = this.ApplyOnlyAllUsers;
                    page.cbExpandGroups.Checked = this.ExpandGroups;
                    ecf.Text = page.TabCaption;
                    ecf.Width = page.Width;
                    ecf.Height = page.Height;
                    ecf.PagePanel = page;
                    ecf.StartPosition = FormStartPosition.CenterParent;
                    ecf.FormBorderStyle = FormBorderStyle.FixedDialog;
                    ecf.MaximizeBox = ecf.MinimizeBox = ecf.ShowInTaskbar = false;
                    if (ecf.ShowDialog() ==  DialogResult.OK )
                    {
                        // Logic is read back from the child list, because the dialog changes the
                        // list's own Logic rather than this property.
                        this.Logic = this.Condition.Conditions.Logic;
                        this.Bifurcate = page.cbBifurcate.Checked;
                        this.ApplyOnlyAllUsers = page.cbAllRecipients.Checked;
                        this.ExpandGroups = page.cbExpandGroups.Checked;
                        return DialogResult.OK;
                    }
                    else
                    {
                        return DialogResult.Cancel;
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets/sets the optional entity name.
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
        /// Gets or sets the condition associated with the configuration.
        /// </summary>
        [XmlIgnore]
        public override Condition Condition
        {
            get
            {
                return base.Condition;
            }
            set
            {
                // The reference check skips the work when the same condition is assigned again.
                // The old condition is unhooked before the swap, so additions to its list stop
                // updating this configuration; the new one is hooked after it is stored.
                if (value != Condition)
                {
                    HookConditionEvents( base.Condition, false );
                    base.Condition = value;
                    HookConditionEvents( value, true );
                }
            }
        }
        #endregion

        #region overrides
        /// <summary>
        /// Returns a string representation of the condition, written in HTML.
        /// </summary>
        /// <returns>The HTML string.</returns>
        public override string ToMiniMarkup()
        {
            // With no children, the result is, for example, " Correspondent <a
            // Name='Sender'>Sender</a>": the entity name serves as both the link id and the link
            // text.
            return Render(" ", "<br/>", config => config.ToMiniMarkup(), "{0}Correspondent{0}<a Name='{1}'>{1}</a>");
        }

        /// <summary>
        /// Returns a string representation of the condition.
        /// </summary>
        public override string ToString()
        {
            return Render(" ", Environment.NewLine, config => config.ToString(), "{0}Correspondent{0}{1}");
        }
        #endregion
    }
}
