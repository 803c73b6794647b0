/*
 * A wizard page that lets the user choose a policy template from a gallery grouped into
 * categories. Initialize creates the controls, fills a two-level tree with categories and their
 * templates, and sets the gallery's starting category, so it must run before the other members
 * that touch those controls. Selecting a tree node either shows the gallery for a category or
 * builds a preview for a template and stores that template in Template. A pick in the gallery also
 * writes Template, and UIFromConfiguration selects the stored template in the tree again through a
 * recursive search. The shared loading flag is set while the class makes these changes itself, so
 * the gallery handler and UIFromConfiguration ignore them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Common.Gallery.Feature.UI;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.Wizard;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI.DotNetBar.AdvTree;
using ColumnHeader = Melmeto.Common.UI.DotNetBar.AdvTree.ColumnHeader;

namespace Melmeto.Connectors.MailRules.UI
{
    public abstract class TemplateSelectionBase : PagePanel<Policy>,
        ICustomWizardPageSize
    {
        #region Fields

        /// <summary>
        /// Set while this class writes Template or selects a tree node itself;
        /// galleryBrowser_SelectedIndexChanged and UIFromConfiguration do nothing while it is true.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Created only in InitializeComponent, so it stays null until Initialize runs, and Dispose
        /// then skips it.
        /// </summary>
        private IContainer components;
        private ElementStyle elementStyle;
        private ControlContainerItem validatorContainerItem;
        private PanelEx borderPanel;
        /// <summary>
        /// Kept for the life of the page and moved in and out of borderPanel, unlike previews,
        /// which are disposed whenever another node is selected.
        /// </summary>
        private GalleryListView galleryBrowser;
        private NodeConnector nodeConnector1;
        private ColumnHeader columnHeader;
        private ElementStyle categoryStyle;
        protected PanelEx hostPanel;
        protected MelmetoSplitContainer splitContainer;
        /// <summary>
        /// Root nodes are categories with a Category Tag, and their children are templates with a
        /// TemplateHolder Tag; the handlers and SelectTemplate tell the two apart by this.
        /// </summary>
        protected AdvTree templatesList;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateSelectionBase"/> class.
        /// </summary>
        protected TemplateSelectionBase()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// When true, UIFromConfiguration selects the stored template's category node instead of
        /// the template node, so the gallery is shown rather than a preview.
        /// </summary>
        public bool DefaultToCategoryView { get; set; }

        /// <summary>
        /// May be null; the handlers write it only while loading is set.
        /// </summary>
        protected abstract TemplateHolder Template { get; set; }

        /// <summary>
        /// Supplies the categories; only Initialize reads it.
        /// </summary>
        protected abstract Configuration TemplateGallery { get; }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets the tab caption.
        /// </summary>
        public override string TabCaption
        {
            get
            {
                return "Template";
            }
        }

        public override Icon Icon
        {
            get
            {
                return Icons.TemplateLibrary;
            }
        }

        public override PPEObject PanelOwner
        {
            get
            {
                // Null until the page has an owner.
                if (Owner != null)
                {
                    // Returns the owner's Configuration and not the owner itself.
                    return Owner.Configuration;
                }
                return null;
            }
        }

        public override string WizardTitle
        {
            get { return "Template"; }
        }

        public override string WizardDescription
        {
            get
            {
                return "Select the template from the Template Library to use for this policy";
            }
        }

        #endregion

        #region Methods

        public override void Initialize()
        {
            InitializeComponent();

            //init template gallery
            foreach (Category category in this.TemplateGallery.Categories)
            {
                // Empty categories are skipped, which the category test and the index 0 selection
                // in templatesList_AfterNodeSelect rely on.
                if (category.Templates.Count > 0)
                {
                    // The Category in Tag is what templatesList_AfterNodeSelect casts back to set
                    // the gallery's category.
                    Node categoryNode = new Node
                    {
                        Text = category.Name,
                        Style = this.categoryStyle,
                        ExpandVisibility = eNodeExpandVisibility.Hidden,
                        Image = IconLibrary.ToSmallBitmap(category.Icon),
                        Tag = category
                    };

                    foreach (TemplateHolder templateHolder in category.Templates)
                    {
                        Node templateNode = new Node
                        {
                            Text = templateHolder.Name,
                            Image = IconLibrary.ToSmallBitmap(Resources.Icons.Template),
                            Style = this.elementStyle,
                            Tag = templateHolder
                        };
                        categoryNode.Nodes.Add(templateNode);
                    }

                    this.templatesList.Nodes.Add(categoryNode);

                    // The expand button is hidden and sized 0, so categories can only be opened in
                    // code.
                    categoryNode.Expand();
                }
            }

            //set selected template
            if (this.Template != null)
            {
                // The gallery starts on the current template's category, otherwise the first
                // category; with no categories it is left unset.
                this.galleryBrowser.Category = Template.Category;
            }
            else if (this.TemplateGallery.Categories.Count > 0)
            {
                this.galleryBrowser.Category = this.TemplateGallery.Categories[0];
            }

            // Attached after the initial category is set, so no index change from that setting
            // reaches the handler.
            this.galleryBrowser.SelectedIndexChanged +=
                new EventHandler(this.galleryBrowser_SelectedIndexChanged);

            this.galleryBrowser.ContextMenuVisible = false;
        }

        /// <summary>
        /// Returns at once while loading is set, that is, while a handler or SelectTemplate in this
        /// class is partway through its own change.
        /// </summary>
        public void UIFromConfiguration(Melmeto.Console.UpdateHint hint)
        {
            if (this.loading)
            {
                return;
            }

            // For example, with the stored template in category B and DefaultToCategoryView set,
            // B's node is selected and the gallery for B is shown.
            this.SelectTemplate(this.Template, this.templatesList.Nodes, DefaultToCategoryView);
        }

        /// <summary>
        /// Matches the designer layout: 200 tree + 2 splitter + 438 host panel = 640 wide.
        /// </summary>
        public Size CustomPageSize
        {
            get { return new Size(640, 480); }
        }

        #endregion

        #region Events

        /// <summary>
        /// Rebuilds the right-hand panel for the selected node; the WaitCursor in the using block
        /// is disposed on exit, even when an exception is thrown.
        /// </summary>
        private void templatesList_AfterNodeSelect(object sender, AdvTreeNodeEventArgs e)
        {
            using (WaitCursor wait = new WaitCursor())
            {
                //show/hide appropriate panel
                this.borderPanel.SuspendLayout();

                // Drops whichever view was shown last; the gallery is re-added below, while a new
                // preview is built on each template selection.
                for (int i = this.borderPanel.Controls.Count - 1; i >= 0; i--)
                {
                    // Going from the end keeps the indices valid as each disposed control leaves
                    // the collection, and Clear then removes the gallery without disposing it.
                    Control shown = this.borderPanel.Controls[i];
                    if (shown != this.galleryBrowser)
                    {
                        shown.Dispose();
                    }
                }
                this.borderPanel.Controls.Clear();

                // Only category nodes have children, because empty categories are never added; any
                // node without children is a template.
                if (e.Node.Nodes.Count > 0)
                {
                    //category list
                    this.borderPanel.Controls.Add(this.galleryBrowser);
                    // A category node is selected here, so its Tag is a Category and the cast
                    // holds.
                    this.galleryBrowser.Category = (Category)e.Node.Tag;

                    // Index 0 always exists because every category in the tree has at least one
                    // template, so the category's first template becomes the selection.
                    this.galleryBrowser.SelectedIndices.Clear();
                    this.galleryBrowser.SelectedIndices.Add(0);
                }
                else
                {
                    //preview

                    //get template
                    TemplateHolder template = e.Node.Tag as TemplateHolder;

                    //create preview control
                    PreviewControl preview = new PreviewControl
                    {
                        Location = new Point(this.borderPanel.Padding.Left, this.borderPanel.Padding.Top),
                        Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                        Width = this.borderPanel.ClientRectangle.Width -
                                this.borderPanel.Padding.Left - this.borderPanel.Padding.Right,
                        Height = this.borderPanel.ClientRectangle.Height -
                                 this.borderPanel.Padding.Top - this.borderPanel.Padding.Bottom,
                        Template = template
                    };

                    //add to border panel
                    this.borderPanel.Controls.Add(preview);

                    //select template
                    this.loading = true;
                    // A new PreviewControl filling borderPanel's client area less padding was
                    // added above; at the designer size of 436 by 478 with no padding, it is 436
                    // by 478. The flag is set around the write so that any gallery index change or
                    // UIFromConfiguration call it leads to is ignored.
                    this.Template = template;
                    this.loading = false;
                }

                // Paired with the SuspendLayout above, so the removal and the new control are laid
                // out in a single pass.
                this.borderPanel.ResumeLayout();
            }
        }

        /// <summary>
        /// A pick in the gallery becomes the stored Template, while the tree selection stays on the
        /// category node.
        /// </summary>
        private void galleryBrowser_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.loading)
            {
                return;
            }

            // A change that leaves nothing selected keeps the current template.
            if (this.galleryBrowser.SelectedItems.Count > 0)
            {
                this.loading = true;
                // The gallery is set to single selection, so SelectedTemplate refers to at most
                // one item.
                this.Template = this.galleryBrowser.SelectedTemplate;
                this.loading = false;
            }
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Searches the tree depth-first and selects the first node whose template matches; returns
        /// true once found so outer levels stop looking.
        /// </summary>
        private bool SelectTemplate(TemplateHolder template,
            NodeCollection nodes, bool defaultToCategoryView)
        {
            foreach (Node node in nodes)
            {
                TemplateHolder currentHolder = node.Tag as TemplateHolder;

                // Category nodes carry a Category tag and cast to null here, so a null template
                // matches the first category node reached.
                if ((template != null && template.Equals(currentHolder)) ||
                    template == currentHolder)
                {
                    // While loading is set, any gallery index change raised by this selection is
                    // ignored, so the stored template is not replaced by the first template of its
                    // category.
                    this.loading = true;

                    // In category view the template's parent category is selected and the gallery
                    // is shown instead of the preview.
                    if (defaultToCategoryView == true)
                    {
                        // With a null template the match is a category node whose Parent is null,
                        // so the node itself is selected.
                        this.templatesList.SelectNode(node.Parent ?? node,
                            eTreeAction.Code);
                    }
                    else
                    {
                        this.templatesList.SelectNode(node, eTreeAction.Code);
                    }
                    // Cleared before returning true; each outer level then returns at once without
                    // touching the flag again.
                    this.loading = false;

                    return true;
                }
                else if (node.HasChildNodes == true)
                {
                    // Initialize builds only two levels, so in practice the search recurses just
                    // once, into a category's templates.
                    if (this.SelectTemplate(template, node.Nodes,
                        defaultToCategoryView) == true)
                    {
                        return true;
                    }
                }
            }

            // Nothing matched, for example when the template is not in the gallery, so the tree
            // selection is left as it was.
            return false;
        }

        #endregion


        #region Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are disposed, and only when called from Dispose rather than
            // from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            validatorContainerItem = new ControlContainerItem();
            splitContainer = new MelmetoSplitContainer();
            templatesList = new AdvTree();
            columnHeader = new ColumnHeader();
            categoryStyle = new ElementStyle();
            nodeConnector1 = new NodeConnector();
            elementStyle = new ElementStyle();
            hostPanel = new PanelEx();
            borderPanel = new PanelEx();
            galleryBrowser = new GalleryListView();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(templatesList)).BeginInit();
            hostPanel.SuspendLayout();
            borderPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // validatorContainerItem
            // 
            validatorContainerItem.AllowItemResize = true;
            validatorContainerItem.MenuVisibility = eMenuVisibility.VisibleAlways;
            validatorContainerItem.Name = "validatorContainerItem";
            // 
            // splitContainer
            // 
            splitContainer.BackColor = Color.Transparent;
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.Location = new Point(0, 0);
            splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            splitContainer.Panel1.Controls.Add(templatesList);
            // 
            // splitContainer.Panel2
            // 
            splitContainer.Panel2.BackColor = Color.Transparent;
            splitContainer.Panel2.Controls.Add(hostPanel);
            splitContainer.Size = new Size(640, 480);
            splitContainer.SplitterDistance = 200;
            splitContainer.SplitterWidth = 2;
            splitContainer.TabIndex = 3;
            // 
            // templatesList
            // 
            templatesList.AccessibleRole = AccessibleRole.Outline;
            templatesList.AllowDrop = true;
            templatesList.AllowUserToResizeColumns = false;
            templatesList.BackColor = SystemColors.Window;
            templatesList.BackgroundStyle.BorderBottom = eStyleBorderType.Solid;
            templatesList.BackgroundStyle.BorderBottomWidth = 1;
            templatesList.BackgroundStyle.BorderColor = Color.FromArgb(101, 147, 207);
            templatesList.BackgroundStyle.BorderLeft = eStyleBorderType.Solid;
            templatesList.BackgroundStyle.BorderLeftWidth = 1;
            templatesList.BackgroundStyle.BorderRight = eStyleBorderType.Solid;
            templatesList.BackgroundStyle.BorderRightWidth = 1;
            templatesList.BackgroundStyle.BorderTop = eStyleBorderType.Solid;
            templatesList.BackgroundStyle.BorderTopWidth = 1;
            templatesList.Columns.Add(columnHeader);
            templatesList.ColumnsVisible = false;
            templatesList.Dock = DockStyle.Fill;
            templatesList.DragDropEnabled = false;
            templatesList.ExpandButtonSize = new Size(0, 0);
            templatesList.ExpandWidth = 0;
            templatesList.GridColumnLines = false;
            templatesList.GroupNodeStyle = categoryStyle;
            templatesList.HotTracking = true;
            templatesList.Location = new Point(0, 0);
            templatesList.Name = "templatesList";
            templatesList.NodesConnector = nodeConnector1;
            templatesList.NodeSpacing = 0;
            templatesList.NodeStyle = elementStyle;
            templatesList.PathSeparator = ";";
            templatesList.SelectionFocusAware = false;
            templatesList.Size = new Size(200, 480);
            templatesList.Styles.Add(categoryStyle);
            templatesList.Styles.Add(elementStyle);
            templatesList.TabIndex = 0;
            templatesList.AfterNodeSelect += new AdvTreeNodeEventHandler(templatesList_AfterNodeSelect);
            // 
            // columnHeader
            // 
            columnHeader.Name = "columnHeader";
            columnHeader.Width.Relative = 98;
            // 
            // categoryStyle
            // 
            categoryStyle.BackColor2SchemePart = eColorSchemePart.BarBackground2;
            categoryStyle.BackColorGradientAngle = 90;
            categoryStyle.BackColorSchemePart = eColorSchemePart.BarBackground;
            categoryStyle.BorderBottom = eStyleBorderType.Solid;
            categoryStyle.BorderBottomWidth = 1;
            categoryStyle.BorderColorSchemePart = eColorSchemePart.PanelBorder;
            categoryStyle.BorderLeft = eStyleBorderType.Solid;
            categoryStyle.BorderLeftWidth = 1;
            categoryStyle.BorderRight = eStyleBorderType.Solid;
            categoryStyle.BorderRightWidth = 1;
            categoryStyle.BorderTop = eStyleBorderType.Solid;
            categoryStyle.BorderTopWidth = 1;
            categoryStyle.CornerDiameter = 2;
            categoryStyle.CornerType = eCornerType.Rounded;
            categoryStyle.Name = "categoryStyle";
            categoryStyle.PaddingBottom = 2;
            categoryStyle.PaddingTop = 2;
            categoryStyle.TextColor = SystemColors.WindowText;
            // 
            // nodeConnector1
            // 
            nodeConnector1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            nodeConnector1.LineColor = SystemColors.ControlText;
            nodeConnector1.LineWidth = 0;
            // 
            // elementStyle
            // 
            elementStyle.Name = "elementStyle";
            elementStyle.PaddingBottom = 2;
            elementStyle.PaddingTop = 2;
            elementStyle.TextColor = SystemColors.WindowText;
            // 
            // hostPanel
            // 
            hostPanel.AutoScroll = true;
            hostPanel.CanvasColor = SystemColors.Control;
            hostPanel.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            hostPanel.Controls.Add(borderPanel);
            hostPanel.Dock = DockStyle.Fill;
            hostPanel.Location = new Point(0, 0);
            hostPanel.Name = "hostPanel";
            hostPanel.Padding = new System.Windows.Forms.Padding(1);
            hostPanel.Size = new Size(438, 480);
            hostPanel.Style.BackColor1.Color = Color.Transparent;
            hostPanel.Style.BackColor2.Color = Color.Transparent;
            hostPanel.Style.Border = eBorderType.SingleLine;
            hostPanel.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            hostPanel.Style.ForeColor.Color = SystemColors.WindowText;
            hostPanel.TabIndex = 3;
            // 
            // borderPanel
            // 
            borderPanel.AutoScroll = true;
            borderPanel.CanvasColor = SystemColors.Control;
            borderPanel.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            borderPanel.Controls.Add(galleryBrowser);
            borderPanel.Dock = DockStyle.Fill;
            borderPanel.Location = new Point(1, 1);
            borderPanel.Name = "borderPanel";
            borderPanel.Size = new Size(436, 478);
            borderPanel.Style.BackColor1.Color = Color.Transparent;
            borderPanel.Style.BackColor2.Color = Color.Transparent;
            borderPanel.TabIndex = 2;
            // 
            // galleryBrowser
            // 
            galleryBrowser.BorderStyle = BorderStyle.None;
            galleryBrowser.ContextMenuVisible = false;
            galleryBrowser.Dock = DockStyle.Fill;
            galleryBrowser.HideSelection = false;
            galleryBrowser.LabelEdit = true;
            galleryBrowser.Location = new Point(0, 0);
            galleryBrowser.MultiSelect = false;
            galleryBrowser.Name = "galleryBrowser";
            galleryBrowser.SelectedTemplate = null;
            galleryBrowser.ShowGroups = false;
            galleryBrowser.Size = new Size(436, 478);
            galleryBrowser.TabIndex = 1;
            galleryBrowser.UseCompatibleStateImageBehavior = false;
            // 
            // TemplateSelectionBase
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(splitContainer);
            Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TemplateSelectionBase";
            Size = new Size(640, 480);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(templatesList)).EndInit();
            hostPanel.ResumeLayout(false);
            borderPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
