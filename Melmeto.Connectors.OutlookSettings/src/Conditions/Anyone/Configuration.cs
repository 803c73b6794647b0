/*
 * Configuration for the "Anyone" condition, which matches every Outlook user and so stores
 * nothing. DefineProperties is empty and EditPanel is null, so there is nothing for the user to
 * edit. The IUniversalConditionConfiguration member gives the warning shown when no condition is
 * chosen, explaining that the policy will then apply to all users.
 */
using System;
using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Conditions.Anyone
{
    [Serializable]
    public class Configuration : ConditionConfiguration, IUniversalConditionConfiguration
    {
        #region Overridden Members

        protected override void DefineProperties()
        {
            // Anyone Configuration has no properties.
        }

        /// <summary>
        /// Returns null because the condition has no settings to edit.
        /// </summary>
        public override Control EditPanel
        {
            // Not applicable.
            get { return null; }
        }
                        
        #endregion

        #region IUniversalConditionConfiguration Members

        public string NoConditionWarning
        {
            get
            {
                // The {0} placeholder appears twice, so two newlines leave a blank line between
                // the instruction and the note about applying to all users.
                return string.Format(
                    "You must select one or more conditions from the list below to describe when your policy applies.{0}{0}" +
                    "If you do not select a condition then this policy will apply to all Outlook Users.",
                    Environment.NewLine);
            }
        }

        #endregion

        #region ToString()

        public override string ToString()
        {
            // Short text for the condition wherever it is listed.
            return "All Users";
        }

        #endregion        
    }
}
