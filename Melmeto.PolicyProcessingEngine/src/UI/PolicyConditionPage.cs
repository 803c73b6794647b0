/*
 * Wizard page whose only content is a ConditionSelector. The designer-style setup creates the
 * selector, lays it out and adds it to the page. The selector is exposed so callers can read and
 * set conditions on it.
 */
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.PolicyProcessingEngine.UI
{      
    /// <summary>
    /// Condition input page for the policy wizard
    /// </summary>
    public class PolicyConditionPage : WizardPage
    {
        #region Fields

        private System.ComponentModel.IContainer components;
        private ConditionSelector conditionSelector;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new condition page
        /// </summary>
        public PolicyConditionPage()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the page shows no description text.
            Description = "";
        }

        #endregion

        #region Properties

        public ConditionSelector ConditionSelector
        { get { return conditionSelector; } }         

        #endregion

        #region IDisposeable

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Anchoring to all four sides makes the selector grow and shrink with the page, and
        /// SetChildIndex 0 places it at the front of the control order.
        /// </summary>
        private void InitializeComponent()
        {
            this.conditionSelector = new ConditionSelector();
            this.SuspendLayout();
            // 
            // conditionSelector
            // 
            this.conditionSelector.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.conditionSelector.Location = new System.Drawing.Point(4, 16);
            this.conditionSelector.Name = "conditionSelector";
            this.conditionSelector.Size = new System.Drawing.Size(436, 382);
            this.conditionSelector.TabIndex = 0;
            // 
            // PolicyConditionPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.conditionSelector);
            this.Name = "PolicyConditionPage";
            this.Controls.SetChildIndex(this.conditionSelector, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
