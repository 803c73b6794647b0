/*
 * Configures a condition with no settings, so its text and mini-markup are both the same fixed
 * sentence. Editing it uses a ConditionEditPanel bound to this configuration.
 */
using System;
using System.Windows.Forms;

namespace Melmeto.PolicyProcessingEngine.UniversalConditions.NoPolicy
{
    using Melmeto.PolicyProcessingEngine.UI;


    public class Configuration : ConditionConfiguration
    {
        #region ConditionConfiguration Members

        public override string ToMiniMarkup()
        {
            return ToString();
        }

        #endregion

        #region Object Overrides

        public override string ToString()
        {
            return "No previous policy of this type has been applied";
        }

        #endregion

        #region ConfigurationPanel Members

        public override Control EditPanel
        {
            // Each read builds a new panel.
            get { return new ConditionEditPanel(this); }
        }

        #endregion
    }
}
