using System;
using System.Windows.Forms;
using System.Drawing;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions
{
    /// <summary>
    /// This class represents the condition edit panel whose purpose is to provides a 
    /// user interface for anybody to configure the parameters of the condition.
    /// </summary>
    public class MailRulesConditionEditPanel : PanelEx, IConditionControl
    {
        private MailRulesConditionConfiguration _configuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="MailRulesConditionEditPanel"/> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public MailRulesConditionEditPanel(MailRulesConditionConfiguration configuration)
        {
            Configuration = configuration;

            AutoSize = true;
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            AntiAlias = false;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CanvasColor = SystemColors.Window;
            ColorSchemeStyle = eDotNetBarStyle.Office2007;
            MarkupUsesStyleAlignment = true;
            Style.ForeColor.Color = SystemColors.WindowText;
            Style.LineAlignment = StringAlignment.Near;
            Style.WordWrap = true;

            LayoutContent();
        }

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        /// <value>The configuration.</value>
        private MailRulesConditionConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                // Unsubscribes from the old configuration before replacing it, so an old
                // configuration never keeps this panel alive or redraws it.
                if (Configuration != null)
                {
                    Configuration.PPEObjectContentChanged -= Configuration_PPEObjectContentChanged;
                    Configuration.Condition.Conditions.PPEObjectContentChanged -= Configuration_PPEObjectContentChanged;
                }

                _configuration = value;

                if (Configuration != null)
                {
                    // Subscribes to both the configuration and its child condition list, so edits
                    // to either one redraw the text.
                    Configuration.Condition.Conditions.PPEObjectContentChanged += Configuration_PPEObjectContentChanged;
                    Configuration.PPEObjectContentChanged += Configuration_PPEObjectContentChanged;
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:MarkupLinkClick"/> event.
        /// </summary>
        /// <param name="e">The <see cref="Melmeto.Common.UI.DotNetBar.MarkupLinkClickEventArgs"/> instance containing the event data.</param>
        protected override void OnMarkupLinkClick(MarkupLinkClickEventArgs e)
        {
            // e.Name is the Name attribute of the clicked link in the markup, so each link opens
            // the editor for the property it names.
            Configuration.ShowEditor(e.Name);
        }

        /// <summary>
        /// When called, generates the markup text and updates the Text property with the new format.
        /// </summary>
        private void LayoutContent()
        {
            if (Configuration != null)
            {
                Text = Configuration.ToMiniMarkup();

                // Suppress layout requests until we change the size ourselves.
                SuspendLayout();

                // Switching AutoSize off and on again makes the panel measure itself again for the
                // new text.
                AutoSize = false;
                AutoSize = true;

                // Resume control layout logic.
                ResumeLayout();
            }
        }

        private void Configuration_PPEObjectContentChanged(object sender, EventArgs args)
        {
            LayoutContent();
        }

        protected override void Dispose(bool disposing)
        {
            // Drop runs on every dispose path, so the event handlers are always removed.
            Drop();
            base.Dispose(disposing);
        }

        #region IConditionControl Members

        /// <summary>
        /// Finalizes use of the control instance and breaks any circular references.
        /// </summary>
        public void Drop()
        {
            // Setting null runs the setter, which removes both event handlers.
            Configuration = null;
        }

        #endregion
    }
}
