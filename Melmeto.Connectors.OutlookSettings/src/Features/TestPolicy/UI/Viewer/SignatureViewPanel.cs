/*
 * Shows one signature in a tab strip with HTML, Rich Text and Plain Text previews, each tab owning
 * its own panel. Setting Signature disposes the contents of all three panels and then fills only
 * the selected tab; the others are filled by the SelectedTabChanged handler when the user switches
 * to them. LoadPreview is where every preview is built: it creates a control only for an empty
 * panel and leaves a filled one alone, so each tab's preview is made at most once per assigned
 * Signature.
 */
using System;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Editors;
using Melmeto.Common.UI.DotNetBar;
using System.Drawing;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Viewer
{
    /// <summary>
    /// Displays a signature
    /// </summary>
    public class SignatureViewPanel : UserControl
    {
        #region Instance variables

        /// <summary>
        /// Holds the last value given to TabBackground; the constructor replaces this starting
        /// value with Transparent.
        /// </summary>
        private Signature signature;
        /// <summary>
        /// The getter returns this field rather than reading the colour scheme, so it reports the
        /// value last passed to the setter.
        /// </summary>
        private Color tabBackground = Color.FromArgb(194, 217, 247);

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Instantiates a new instance of <see cref="SignatureViewPanel"/>.
        /// </summary>
        public SignatureViewPanel()
        {
            // Must run first, because it creates the tab control that the next two statements
            // dereference.
            InitializeComponent();
            tabs.SelectedTabFont = this.Font;
            // Assigned through the property so that both ends of the tab strip gradient change as
            // well.
            this.TabBackground = Color.Transparent;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Sets / Gets the signature to display
        /// </summary>
        public Signature Signature
        {
            get { return signature; }
            set 
            {
                // Each assignment calls LoadUI, but only the selected tab is filled, and only if
                // its panel is still empty.
                signature = value;
                // The unselected panels are emptied too; otherwise, because LoadPreview skips
                // panels that already hold a control, switching tabs later would keep showing the
                // previous signature.
                ClearPanel(htmlPreviewPanel);
                ClearPanel(richTextPreviewPanel);
                ClearPanel(plainTextPreviewPanel);
                LoadUI();
            }
        }

        /// <summary>
        /// Sets/gets the tab background color
        /// </summary>
        public Color TabBackground
        {
            get { return tabBackground; }
            // Both gradient ends get the same colour, so the strip behind the tabs is drawn as one
            // solid colour.
            set { tabBackground = tabs.ColorScheme.TabBackground = tabs.ColorScheme.TabBackground2 = value; }
        }

        #endregion

        #region Instance methods

        /// <summary>
        /// Disposing a child control also removes it from its parent's Controls collection, so
        /// index 0 moves to the next child each time and the loop ends when the panel is empty.
        /// </summary>
        private static void ClearPanel(TabControlPanel panel)
        {
            while (panel.Controls.Count > 0)
            {
                panel.Controls[0].Dispose();
            }
        }

        private void LoadUI()
        {
            // With no tab selected, the HTML preview is shown first.
            if (tabs.SelectedTab == null)
            {
                tabs.SelectedTab = htmlPreviewTab;
            }

            this.LoadPreview();
        }

        private void LoadPreview()
        {
            TabItem selectedTab = tabs.SelectedTab;
            // The panel paired with this tab in InitializeComponent, where each tab and its panel
            // are linked to each other.
            TabControlPanel controlPanel = selectedTab.AttachedControl as TabControlPanel;
            Control content = null;

            try
            {
                // A tab's preview is built once, the first time its panel is empty, and then
                // reused. Assigning a Signature empties every tab's panel, so each tab is
                // rebuilt with the new content.
                if (controlPanel.Controls.Count == 0)
                {
                    // Tabs are told apart by reference. A tab that matches none of the three
                    // branches leaves content null, so nothing is added.
                    if (selectedTab == htmlPreviewTab)
                    {
                        // A null Signature throws here and is reported by the handler below.
                        content = new HtmlPreviewPanel { HtmlPreview = this.Signature.HTMLPart };
                    }
                    else if (selectedTab == rtfPreviewTab)
                    {
                        content = new RtfPreviewPanel { RtfPreview = this.Signature.RTFPart };
                    }
                    else if (selectedTab == this.plainTextPreviewTab)
                    {
                        content = new PlainTextPreviewPanel { TextPreview = this.Signature.TextPart };
                    }

                    if (content != null)
                    {
                        // Holds layout until the size, docking and insertion are all done, so the
                        // panel lays out once instead of after each step.
                        controlPanel.SuspendLayout();

                        // Sized before docking so the content starts at the panel's client size.
                        content.Size = selectedTab.AttachedControl.ClientRectangle.Size;
                        content.Dock = DockStyle.Fill;

                        controlPanel.Controls.Add(content);
                        controlPanel.ResumeLayout();
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure while building a preview is shown in a message box and is not passed
                // to the caller.
                ExceptionMessageBox.Show(exception);
            }
        }

        /// <summary>
        /// Tabs are filled when they are first selected, not when the Signature is set.
        /// </summary>
        private void tabs_SelectedTabChanged(object sender, TabStripTabChangedEventArgs e)
        {
            // Also runs when the user returns to a tab whose panel is already filled; in that case
            // LoadPreview leaves the panel unchanged.
            this.LoadPreview();
        }

        #endregion

        #region Component designer generated code

        /// <summary>
        /// The three TabItems are created with this container, so disposing it in Dispose releases
        /// them as well.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Melmeto.Common.UI.DotNetBar.TabControl tabs;
        private TabControlPanel htmlPreviewPanel;
        private TabItem htmlPreviewTab;
        private TabControlPanel richTextPreviewPanel;
        private TabControlPanel plainTextPreviewPanel;
        private TabItem plainTextPreviewTab;
        /// <summary>
        /// Protected so that derived panels can hide the rich text tab.
        /// </summary>
        protected TabItem rtfPreviewTab;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false, only base cleanup runs and the managed components are left
            // alone.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds the tabs in the order HTML, Rich Text, Plain Text and selects index 0. The change
        /// handler is attached before the panels are configured.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabs = new Melmeto.Common.UI.DotNetBar.TabControl();
            this.richTextPreviewPanel = new TabControlPanel();
            this.rtfPreviewTab = new TabItem(this.components);
            this.htmlPreviewPanel = new TabControlPanel();
            this.htmlPreviewTab = new TabItem(this.components);
            this.plainTextPreviewPanel = new TabControlPanel();
            this.plainTextPreviewTab = new TabItem(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tabs)).BeginInit();
            this.tabs.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabs
            // 
            this.tabs.BackColor = System.Drawing.Color.Transparent;
            this.tabs.CanReorderTabs = false;
            this.tabs.ColorScheme.TabBackground = System.Drawing.Color.Transparent;
            this.tabs.ColorScheme.TabBackground2 = System.Drawing.Color.Transparent;
            this.tabs.ColorScheme.TabItemBackground = System.Drawing.Color.Transparent;
            this.tabs.ColorScheme.TabItemBackground2 = System.Drawing.Color.Transparent;
            this.tabs.ColorScheme.TabItemBackgroundColorBlend.AddRange(new BackgroundColorBlend[] {
                new BackgroundColorBlend(System.Drawing.Color.FromArgb(215, 230, 249), 0F),
                new BackgroundColorBlend(System.Drawing.Color.FromArgb(199, 220, 248), 0.45F),
                new BackgroundColorBlend(System.Drawing.Color.FromArgb(179, 208, 245), 0.45F),
                new BackgroundColorBlend(System.Drawing.Color.FromArgb(215, 229, 247), 1F)});
            this.tabs.ColorScheme.TabItemBorder = System.Drawing.Color.FromArgb(101, 147, 207);
            this.tabs.ColorScheme.TabItemHotBackgroundColorBlend.AddRange(new BackgroundColorBlend[] {
                new BackgroundColorBlend(System.Drawing.Color.FromArgb(255, 253, 235), 0F),
                new BackgroundColorBlend(System.Drawing.Color.FromArgb(255, 236, 168), 0.45F),
                new BackgroundColorBlend(System.Drawing.Color.FromArgb(255, 218, 89), 0.45F),
                new BackgroundColorBlend(System.Drawing.Color.FromArgb(255, 230, 141), 1F)});
            this.tabs.ColorScheme.TabItemSelectedBackgroundColorBlend.AddRange(new BackgroundColorBlend[] {
                new BackgroundColorBlend(System.Drawing.Color.White, 0F),
                new BackgroundColorBlend(System.Drawing.Color.FromArgb(253, 253, 254), 0.45F),
                new BackgroundColorBlend(System.Drawing.Color.FromArgb(253, 253, 254), 0.45F),
                new BackgroundColorBlend(System.Drawing.Color.FromArgb(253, 253, 254), 1F)});
            this.tabs.ColorScheme.TabPanelBackground = System.Drawing.Color.Transparent;
            this.tabs.ColorScheme.TabPanelBackground2 = System.Drawing.Color.Transparent;
            this.tabs.ColorScheme.TabPanelBorder = System.Drawing.Color.FromArgb(101, 147, 207);
            this.tabs.Controls.Add(this.htmlPreviewPanel);
            this.tabs.Controls.Add(this.richTextPreviewPanel);
            this.tabs.Controls.Add(this.plainTextPreviewPanel);
            this.tabs.Dock = DockStyle.Fill;
            this.tabs.Location = new System.Drawing.Point(0, 0);
            this.tabs.Name = "tabs";
            this.tabs.SelectedTabIndex = 0;
            this.tabs.ShowFocusRectangle = false;
            this.tabs.Size = new System.Drawing.Size(518, 414);
            this.tabs.Style = eTabStripStyle.Office2007Document;
            this.tabs.TabAlignment = eTabStripAlignment.Bottom;
            this.tabs.TabIndex = 1;
            this.tabs.TabLayoutType = eTabLayoutType.FixedWithNavigationBox;
            this.tabs.Tabs.Add(this.htmlPreviewTab);
            this.tabs.Tabs.Add(this.rtfPreviewTab);
            this.tabs.Tabs.Add(this.plainTextPreviewTab);
            this.tabs.SelectedTabChanged += new TabStrip.SelectedTabChangedEventHandler(this.tabs_SelectedTabChanged);
            // 
            // richTextPreviewPanel
            // 
            this.richTextPreviewPanel.Dock = DockStyle.Fill;
            this.richTextPreviewPanel.Location = new System.Drawing.Point(0, 0);
            this.richTextPreviewPanel.Name = "richTextPreviewPanel";
            this.richTextPreviewPanel.Padding = new System.Windows.Forms.Padding(1);
            this.richTextPreviewPanel.Size = new System.Drawing.Size(518, 392);
            this.richTextPreviewPanel.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.richTextPreviewPanel.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.richTextPreviewPanel.Style.Border = eBorderType.SingleLine;
            this.richTextPreviewPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.richTextPreviewPanel.Style.BorderSide = eBorderSide.Left | eBorderSide.Right | eBorderSide.Top;
            this.richTextPreviewPanel.Style.GradientAngle = -90;
            this.richTextPreviewPanel.TabIndex = 2;
            this.richTextPreviewPanel.TabItem = this.rtfPreviewTab;
            // 
            // rtfPreviewTab
            // 
            this.rtfPreviewTab.AttachedControl = this.richTextPreviewPanel;
            this.rtfPreviewTab.Name = "rtfPreviewTab";
            this.rtfPreviewTab.Text = "Rich Text";
            // 
            // htmlPreviewPanel
            // 
            this.htmlPreviewPanel.Dock = DockStyle.Fill;
            this.htmlPreviewPanel.Location = new System.Drawing.Point(0, 0);
            this.htmlPreviewPanel.Name = "htmlPreviewPanel";
            this.htmlPreviewPanel.Padding = new System.Windows.Forms.Padding(1);
            this.htmlPreviewPanel.Size = new System.Drawing.Size(518, 392);
            this.htmlPreviewPanel.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.htmlPreviewPanel.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.htmlPreviewPanel.Style.Border = eBorderType.SingleLine;
            this.htmlPreviewPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.htmlPreviewPanel.Style.BorderSide = eBorderSide.Left | eBorderSide.Right | eBorderSide.Top;
            this.htmlPreviewPanel.Style.GradientAngle = -90;
            this.htmlPreviewPanel.TabIndex = 1;
            this.htmlPreviewPanel.TabItem = this.htmlPreviewTab;
            // 
            // htmlPreviewTab
            // 
            this.htmlPreviewTab.AttachedControl = this.htmlPreviewPanel;
            this.htmlPreviewTab.Name = "htmlPreviewTab";
            this.htmlPreviewTab.Text = "HTML";
            // 
            // plainTextPreviewPanel
            // 
            this.plainTextPreviewPanel.Dock = DockStyle.Fill;
            this.plainTextPreviewPanel.Location = new System.Drawing.Point(0, 0);
            this.plainTextPreviewPanel.Name = "plainTextPreviewPanel";
            this.plainTextPreviewPanel.Padding = new System.Windows.Forms.Padding(1);
            this.plainTextPreviewPanel.Size = new System.Drawing.Size(518, 392);
            this.plainTextPreviewPanel.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.plainTextPreviewPanel.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.plainTextPreviewPanel.Style.Border = eBorderType.SingleLine;
            this.plainTextPreviewPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.plainTextPreviewPanel.Style.BorderSide = eBorderSide.Left | eBorderSide.Right | eBorderSide.Top;
            this.plainTextPreviewPanel.Style.GradientAngle = -90;
            this.plainTextPreviewPanel.TabIndex = 3;
            this.plainTextPreviewPanel.TabItem = this.plainTextPreviewTab;
            // 
            // plainTextPreviewTab
            // 
            this.plainTextPreviewTab.AttachedControl = this.plainTextPreviewPanel;
            this.plainTextPreviewTab.Name = "plainTextPreviewTab";
            this.plainTextPreviewTab.Text = "Plain Text";
            // 
            // SignatureViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tabs);
            this.Name = "SignatureViewPanel";
            this.Size = new System.Drawing.Size(518, 414);
            ((System.ComponentModel.ISupportInitialize)(this.tabs)).EndInit();
            this.tabs.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
