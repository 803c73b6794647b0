/*
 * Provides a wizard page that hosts a ConditionSelector filling the whole panel and hands it the
 * owning policy's condition list. Initialize builds the control, runs base initialization, ties
 * the selector's conditions label to the list's Valid property for validation display, then passes
 * connector resources and the conditions to the selector. Dispose releases the designer container
 * before base cleanup.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.Capabilities.MailRules.MailDisclaimers.ConfigurationWizard
{
	/// <summary>
	/// Page for editing the conditions of the policy it is hosted over.
	/// </summary>
	public class ConditionsPanel : Console.Elements.PagePanel<Melmeto.PolicyProcessingEngine.Policy>
	{
        private System.ComponentModel.IContainer components = null;
        private Melmeto.PolicyProcessingEngine.UI.ConditionSelector conditionSelector;

	    public ConditionsPanel()
		{
		}


        public override PPEObject PanelOwner
        {
            get
            {
                return Owner.Conditions;
            }
        }


        public override void Initialize()
        {
            InitializeComponent();

            // InitializeComponent runs first so conditionSelector exists before it is linked and
            // configured below.
            base.Initialize();

            // Associate validation indicators with underlying controls
            
            SetControlProperty(conditionSelector.conditionsLabel, ConditionList.PropertyNames.Valid);
            
            // The "as" cast yields null, not an exception, when the connector resources don't
            // implement IConditionBuilderResources.
            conditionSelector.Resources = Owner.Capability.Connector.Settings.Resources as IConditionBuilderResources;
            
            // Replaces the null that InitializeComponent assigned with the policy's own condition
            // list.
            conditionSelector.Conditions = Owner.Conditions;
        }

		
		public override void UIFromConfiguration(Console.UpdateHint hint)
		{
			// Adds no page-specific refresh and defers entirely to the base page.
			base.UIFromConfiguration(hint);
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while the selector is configured and added, then resumed without
        /// forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.conditionSelector = new Melmeto.PolicyProcessingEngine.UI.ConditionSelector();
            this.SuspendLayout();
            // conditionSelector
            this.conditionSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.conditionSelector.BackColor = System.Drawing.Color.Transparent;
            this.conditionSelector.Conditions = null;
            this.conditionSelector.ExceptionMode = false;
            this.conditionSelector.Location = new System.Drawing.Point(0, 0);
            this.conditionSelector.Name = "conditionSelector";
            this.conditionSelector.Resources = null;
            this.conditionSelector.Size = new System.Drawing.Size(453, 366);
            this.conditionSelector.TabIndex = 22;
            // ConditionsPanel
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.conditionSelector);
            this.Name = "ConditionsPanel";
            this.Size = new System.Drawing.Size(456, 369);
            this.ResumeLayout(false);
        }
	}
}
