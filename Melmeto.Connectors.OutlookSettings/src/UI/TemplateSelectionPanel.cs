#region Imports

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Common.Gallery.Feature.UI;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.AdvTree;
using Melmeto.Common.UI.Wizard;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;
using Control = System.Windows.Forms.Control;

#endregion

namespace Melmeto.Connectors.OutlookSettings.UI
{
    /// <summary>
    /// User control for the signature template selection panel
    /// </summary>
    public partial class TemplateSelectionPanel : UserControl, IMelmetoConsolePanel<Policy>, ICustomWizardPageSize
    {
        private readonly Dictionary<String, Control> _propertyControlMap = new Dictionary<string, Control>();
        private bool loading;
        private Policy _policy;

        /// <summary>
        /// Determines if we should show categories at start up instead of templates. 
        /// This is used when launching the project designer initially .
        /// </summary>
        public bool DefaultToCategoryView { get; set; }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public TemplateSelectionPanel()
        {
        }

        #region IMelmetoConsolePanel Members

        /// <summary>
        /// Gets the list of actions that this panel supports.
        /// </summary>
        public ConsoleActionList Actions
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the tab caption.
        /// </summary>
        public string TabCaption
        {
            get { return "Template"; }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        public Icon Icon
        {
            get { return Icons.palette; }
        }
        
        /// <summary>
        /// Null when the owner's configuration is not a ConfigurationBase1, and the members that
        /// use it then throw.
        /// </summary>
        private ConfigurationBase1 Configuration
        {
            get { return PanelOwner as ConfigurationBase1; }
        }

        /// <summary>
        /// Gets the configuration object of the policy for the panel.
        /// </summary>
        public PPEObject PanelOwner
        {
            get { return Owner.Configuration; }
        }

        #endregion

        #region ICustomWizardPage Members

        /// <summary>
        /// Gets the the title of the current selection page. 
        /// </summary>
        public string WizardTitle
        {
            get { return "Template"; }
        }

        /// <summary>
        /// Gets the the description of the current selection page. 
        /// </summary>
        public string WizardDescription
        {
            get { return "Select the template from the Template Library to use for this policy"; }
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public void Initialize()
        {
            // The designer controls are created here rather than in the constructor, so the
            // control has no child controls until Initialize runs.
            InitializeComponent();

            Node node;
            // Configuration must already be set through Owner before this runs, because the tree
            // is built from its template gallery.
            foreach (Category category in Configuration.TemplateGallery.Categories)
            {
                // check to make sure we don't add any categories with no stationery in it
                if (category.Templates.Count > 0)
                {
                    node = new Node
                    {
                        Text = category.Name,
                        Style = categoryStyle,
                        ExpandVisibility = eNodeExpandVisibility.Visible,
                        Image = IconLibrary.ToSmallBitmap(category.Icon),
                        Tag = category
                    };
                    foreach (TemplateHolder holder in category.Templates)
                    {
                        node.Nodes.Add(new Node
                        {
                            Text = holder.Name,
                            Image = IconLibrary.ToSmallBitmap(Melmeto.Common.Gallery.Resources.Icons.Template),
                            Style = elementStyle,
                            Tag = holder
                        });
                    }
                    templatesList.Nodes.Add(node);
                    node.Expand();
                }
            }
            if (Configuration.Template != null)
            {
                // Shows the category of the current template at start, or else the first category;
                // with no categories the gallery is left without one.
                galleryBrowser.Category = Configuration.Template.Category;
            }
            else
            {
                if (Configuration.TemplateGallery.Categories.Count > 0)
                {
                    galleryBrowser.Category = Configuration.TemplateGallery.Categories[0];
                }
            }

            // Hooked after the initial category is set, so that assignment does not write a
            // template into the policy.
            galleryBrowser.SelectedIndexChanged += galleryBrowser_SelectedIndexChanged;

            galleryBrowser.ContextMenuVisible = false; 
        }

        private void galleryBrowser_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The loading flag stops re-entry: writing Configuration.Template triggers
            // UIFromConfiguration, which would otherwise re-select a tree node and fire this
            // handler again.
            if (loading)
            {
                return;
            }

            // Clearing the selection raises this event with nothing selected; the policy template
            // is kept rather than set to null in that case.
            if (galleryBrowser.SelectedItems.Count > 0)
            {
                // Set around the write so the configuration change does not loop back through
                // UIFromConfiguration into another tree selection.
                loading = true;
                Configuration.Template = galleryBrowser.SelectedTemplate;
                loading = false;
            }
        }

        /// <summary>
        /// Selects the category.
        /// </summary>
        /// <param name="category">The category.</param>
        public void SelectCategory(Category category)
        {
            foreach (Node node in templatesList.Nodes)
            {
                if (node.Tag == category)
                {
                    templatesList.SelectNode(node, eTreeAction.Mouse);
                    break;
                }
            }
        }

        private bool SelectTemplate(TemplateHolder template, NodeCollection nodes, bool defaultToCategoryView)
        {
            foreach (Node node in nodes)
            {
                TemplateHolder templateHolder = node.Tag as TemplateHolder;
                // The Equals check covers distinct holder instances for the same template; the
                // reference check also matches when both are null, so a policy with no template
                // selects the first node whose Tag is not a TemplateHolder, which is the first
                // category node.
                if ((template != null && template.Equals(templateHolder)) || template == templateHolder)
                {
                    // Selecting a node raises AfterNodeSelect, which writes the template back to
                    // the configuration; loading keeps that round trip from re-entering
                    // UIFromConfiguration.
                    loading = true;
                    if (defaultToCategoryView == true)
                    {
                        // In category view the parent category is selected so the gallery shows
                        // the template among its siblings; a top-level node has no parent and is
                        // selected itself.
                        templatesList.SelectNode(node.Parent ?? node, eTreeAction.Mouse);
                    }
                    else
                    {
                        templatesList.SelectNode(node, eTreeAction.Mouse);
                    }                   
                    loading = false;
                    return true;
                }
                else
                {
                    // Category nodes hold the templates as children, so the search recurses one
                    // level into each category.
                    if (node.HasChildNodes)
                    {
                        if (SelectTemplate(template, node.Nodes, defaultToCategoryView))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Update the User Interface from the configuration
        /// </summary>
        /// <param name="hint">An UpdateHint object.</param>
        public void UIFromConfiguration(UpdateHint hint)
        {
            // Skips refreshes that this panel caused itself by writing Configuration.Template.
            if (loading)
            {
                return;
            }

            SelectTemplate(Configuration.Template, templatesList.Nodes, DefaultToCategoryView);
        }

        /// <summary>
        /// Update configuration from the UI Values.
        /// </summary>
        public void ConfigurationFromUI()
        {
        }

        /// <summary>
        /// Update UI from configuration values
        /// </summary>
        public void LoadUI()
        {
        }

        #endregion

        #region Implementation of IMelmetoConsolePanel

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>The owner.</value>
        public Policy Owner
        {
            get { return _policy; }
            set { _policy = value; }
        }

        /// <summary>
        /// Gets the map between controls and configuration items exposing the specified property.
        /// </summary>
        /// <value>The property control mapping.</value>
        public Dictionary<string, Control> PropertyControlMap
        {
            get { return _propertyControlMap; }
        }

        #endregion

        private void templatesList_AfterNodeSelect(object sender, AdvTreeNodeEventArgs e)
        {
            using (WaitCursor cursor = new WaitCursor())
            {
                borderPanel.SuspendLayout();
                // Clearing removes the gallery or the previous preview before the new view is
                // added; a previous preview is disposed first, as each selection builds a new one.
                for (int i = borderPanel.Controls.Count - 1; i >= 0; i--)
                    if (borderPanel.Controls[i] != galleryBrowser)
                        borderPanel.Controls[i].Dispose();
                borderPanel.Controls.Clear();

                // Only category nodes have children, and Initialize adds only categories with at
                // least one template, so any node with children is a non-empty category.
                if (e.Node.Nodes.Count > 0)
                {
                    // this is a category view
                    borderPanel.Controls.Add(galleryBrowser);
                    galleryBrowser.Category = (Category)e.Node.Tag;
                    // Index 0 is always valid because empty categories are never added to the
                    // tree; selecting it makes the gallery handler store the category's first
                    // template in the policy.
                    galleryBrowser.SelectedIndices.Clear();
                    galleryBrowser.SelectedIndices.Add(0);
                }
                else
                {
                    // this is a single view
                    TemplateHolder holder = e.Node.Tag as TemplateHolder;
                    PreviewControl previewControl = new PreviewControl();
                    // Sized by hand to the padded client area and anchored on all sides so it then
                    // follows resizes; with Padding 1 on a 436 by 478 panel that gives 434 by 476.
                    previewControl.Location = new Point(borderPanel.Padding.Left, borderPanel.Padding.Top);
                    previewControl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
                    previewControl.Width = borderPanel.ClientRectangle.Width - borderPanel.Padding.Left - borderPanel.Padding.Right;
                    previewControl.Height = borderPanel.ClientRectangle.Height - borderPanel.Padding.Top - borderPanel.Padding.Bottom;
                    previewControl.Template = holder;
                    borderPanel.Controls.Add(previewControl);
                    // The single view sets the template directly because there is no gallery
                    // selection event to do it.
                    loading = true;
                    Configuration.Template = holder;
                    loading = false;
                }

                borderPanel.ResumeLayout();
            }
        }


        #region ICustomWizardPageSize Members

        /// <summary>
        /// Gets the size of the page.
        /// </summary>
        /// <value>The size of the page.</value>
        public Size CustomPageSize
        {
            // Matches the 640 by 480 size of the control and its split container in the designer.
            get { return new Size(640, 480); }
        }

        #endregion
    }
}
