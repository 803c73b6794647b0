/*
 * Shows "or" or "and" between conditions, depending on the Logic of a ConditionList. The
 * Conditions setter subscribes to the list's ConditionLogic property so that the text follows each
 * change. Replacing the list or disposing the label removes that subscription.
 */
using System.Windows.Forms;

namespace Melmeto.PolicyProcessingEngine.UI
{
    /// <summary>
    /// Logic label showing logic relationship between two conditions
    /// </summary>
    public class LogicLabel : Label
    {
        #region Constructors

        public LogicLabel(ConditionList conditions)
        {
            Conditions = conditions;
        }

        #endregion

        #region Properties

        ConditionList _conditions;
        /// <summary>
        /// The conditions that this label relates to 
        /// </summary>
        public ConditionList Conditions
        {
            get { return _conditions; }
            // Detaches from the old list first, so a replaced list no longer updates this label or
            // holds it through the handler.
            set
            {
                if (Conditions != null)
                {
                    Conditions.Properties[ConditionList.PropertyNames.ConditionLogic].PPEPropertyChanged -= LogicLabel_PPEPropertyChanged;
                }

                _conditions = value;

                if (Conditions != null)
                {
                    // Sets the text at once, so it is correct before any change event arrives.
                    UpdateLabel();
                    Conditions.Properties[ConditionList.PropertyNames.ConditionLogic].PPEPropertyChanged += LogicLabel_PPEPropertyChanged;
                }
            }
        }

        #endregion

        #region Methods

        // Sets the text to and or or
        private void UpdateLabel()
        {
            // Only Logic.Any gives "or"; every other value gives "and".
            if (Conditions.Logic == Logic.Any)
            {
                Text = "or";
            }
            else
            {
                Text = "and";
            }
        }

        /// <summary>
        /// Removes the handler so the condition list does not keep calling or holding a disposed
        /// label.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Conditions != null)
            {
                Conditions.Properties[ConditionList.PropertyNames.ConditionLogic].PPEPropertyChanged -= LogicLabel_PPEPropertyChanged;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Recomputes the text on every ConditionLogic change, whatever the event arguments carry.
        /// </summary>
        void LogicLabel_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
        {
            UpdateLabel();
        }

        #endregion
    }
}
