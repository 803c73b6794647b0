/*
 * Shows one user's Outlook signatures, Outlook Web Access signature and mail format options as a
 * grouped list on the left, and a detail view for the selected entry on the right. The host has to
 * call Initialize first to build the controls, then LoadUI to set the header icon, then
 * UIFromConfiguration to fill the list from Owner.OutlookUser. Selecting an entry creates a new
 * detail panel of the matching type, and ShowControl swaps it into the right pane after disposing
 * the previous one. Each signature in the list gets a tooltip provider and info pair registered on
 * the shared SuperTooltip. The pairs are kept in a dictionary so the next reload can unhook and
 * dispose them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Melmeto.Console;
using Melmeto.DirectoryServices.UI;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.OutlookSettings.Resources;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Viewer
{
    public class OutlookUserViewerPanel : UserControl, IMelmetoConsolePanel<OutlookUserObject>
    {
        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainer;
        private PanelEx messageListHostPanel;
        private PanelEx headerPanel;
        private LabelX titleHeaderLabel;
        private LabelX iconHeaderLabel;
        private OutlookUserListBox signatureListBox;
        private SuperTooltip superTooltip;
        /// <summary>
        /// Returned unchanged by Actions, so every caller gets this same list instance.
        /// </summary>
        private ConsoleActionList m_ActionList = new ConsoleActionList();
        private Dictionary<string, Control> m_PropertyMap = new Dictionary<string, Control>();
        /// <summary>
        /// Keyed by provider, with the info as value, so ClearTooltipProviders can remove both the
        /// tooltip registration and the info's event handler.
        /// </summary>
        private Dictionary<SignatureTooltipProvider, SignatureTooltipInfo> m_TooltipProviders = new Dictionary<SignatureTooltipProvider, SignatureTooltipInfo>();

        #region Constructors

        /// <summary>
        /// Creates no child controls, so Initialize must run before LoadUI or UIFromConfiguration;
        /// both of those use fields that only InitializeComponent assigns.
        /// </summary>
        public OutlookUserViewerPanel()
        {
        }

        #endregion Constructors

        #region Visual Studio Event Handlers

        /// <summary>
        /// OutlookUserOptions and OWASignature are tested before the general case because
        /// OWASignature is also passed where a Signature is expected. Anything else, including no
        /// selection, goes through "as Signature", so a non-signature item becomes null and shows
        /// the empty placeholder.
        /// </summary>
        private void signatureList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (signatureListBox.SelectedItem is OutlookUserOptions)
            {
                ShowDetail(signatureListBox.SelectedItem as OutlookUserOptions);
            }
            else if (signatureListBox.SelectedItem is OWASignature)
            {
                ShowDetail(signatureListBox.SelectedItem as OWASignature);
            }
            else
            {
                ShowDetail(signatureListBox.SelectedItem as Signature);
            }
        }

        #endregion Visual Studio Event Handlers

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Every call rebuilds the whole list, even when the data has not changed, and the tooltips
        /// are cleared before the items they describe are re-added.
        /// </summary>
        private void LoadData()
        {
            signatureListBox.BeginUpdate();
            signatureListBox.Items.Clear();
            ClearTooltipProviders();

            // The cast picks the Signature overload, because a bare null would match all three
            // ShowDetail overloads. It also clears the detail pane so no view from the previous
            // data stays visible.
            ShowDetail((Signature)null);

            if (Owner.OutlookUser != null)
            {
                // For example, the name "J Smith" with MachineName "PC1" gives "J Smith on PC1",
                // while a null or empty MachineName gives just "J Smith".
                titleHeaderLabel.Text = string.IsNullOrEmpty(Owner.OutlookUser.MachineName) ? new LocalDirectoryEntryPresentation(Owner.OutlookUser.DirectoryEntry).Name : string.Format("{0} on {1}", new LocalDirectoryEntryPresentation(Owner.OutlookUser.DirectoryEntry).Name, Owner.OutlookUser.MachineName);

                // The Outlook group header is added only when at least one signature exists, so an
                // empty collection leaves no empty group.
                if (Owner.OutlookUser.Signatures != null && Owner.OutlookUser.Signatures.Count > 0)
                {
                    signatureListBox.AddHeader(IconLibrary.ToSmallBitmap(Resources.Icons.CapabilitySignatures), "Outlook Signatures");

                    foreach (Signature signature in Owner.OutlookUser.Signatures)
                    {
                        signatureListBox.Items.Add(signature);
                        // Only Signature objects get tooltips; the options entry added below has
                        // none.
                        AddTooltipProvider(signature);
                    }
                }

                //	If there is an OWA signature, add it
                if (Owner.OutlookUser.OWASignature != null)
                {
                    signatureListBox.AddHeader(IconLibrary.ToSmallBitmap(Resources.Icons.MailOWA), "OWA Signature");
                    signatureListBox.Items.Add(Owner.OutlookUser.OWASignature);
                    AddTooltipProvider(Owner.OutlookUser.OWASignature);
                }

                if (Owner.OutlookUser.Options != null)
                {
                    signatureListBox.AddHeader(IconLibrary.ToSmallBitmap(Resources.Icons.CapabilityOptions), "Mail Format Options");
                    signatureListBox.Items.Add(Owner.OutlookUser.Options);
                }

                //	If there is at least one item after the first header, select it
                if (signatureListBox.Items.Count > 1)
                {
                    // Setting SelectedIndex raises SelectedIndexChanged, which loads the detail
                    // view for that entry without a separate call.
                    signatureListBox.SelectedIndex = 1;
                }
            }

            // Runs even when OutlookUser is null, which leaves the list empty and the title text
            // unchanged.
            signatureListBox.EndUpdate();
        }

        /// <summary>
        /// The provider supplies the on-screen rectangle and the info supplies the content. Each
        /// call builds a new provider object, so adding it to the dictionary cannot hit a duplicate
        /// key.
        /// </summary>
        private void AddTooltipProvider(Signature signature)
        {
            SignatureTooltipProvider provider = new SignatureTooltipProvider(signatureListBox, signature);
            SignatureTooltipInfo info = new SignatureTooltipInfo(signature, superTooltip);
            superTooltip.SetSuperTooltip(provider, info);
            m_TooltipProviders.Add(provider, info);
        }

        /// <summary>
        /// The info's handler is detached before its registration is removed, and the provider is
        /// disposed last. The dictionary is cleared only after the loop, because changing it during
        /// the foreach would throw.
        /// </summary>
        private void ClearTooltipProviders()
        {
            foreach (KeyValuePair<SignatureTooltipProvider, SignatureTooltipInfo> pair in m_TooltipProviders)
            {
                pair.Value.Detach(superTooltip);
                superTooltip.SetSuperTooltip(pair.Key, null);
                pair.Key.Dispose();
            }
            m_TooltipProviders.Clear();
        }

        /// <summary>
        /// Called from LoadUI, so iconHeaderLabel must already exist from Initialize.
        /// </summary>
        private void LoadIcons()
        {
            iconHeaderLabel.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Melmeto.Connectors.OutlookSettings.Resources.Icons.Connector);
        }

        private void ShowDetail(Signature signature)
        {
            if (signature != null)
            {
                // A new view is built on every selection; the one it replaces is disposed in
                // ShowControl.
                SignatureViewPanel signatureViewPanel = new SignatureViewPanel();
                signatureViewPanel.Signature = signature;
                ShowControl(signatureViewPanel);
            }
            else
            {
                ShowControl(null);
            }
        }

        private void ShowDetail(OWASignature signature)
        {
            OWAViewPanel owaViewPanel = new OWAViewPanel();
            owaViewPanel.Signature = signature;
            ShowControl(owaViewPanel);
        }

        private void ShowDetail(OutlookUserOptions options)
        {
            MailOptionsViewPanel mailOptionsViewPanel = new MailOptionsViewPanel();
            mailOptionsViewPanel.OutlookUserOptions = options;
            ShowControl(mailOptionsViewPanel);
        }

        /// <summary>
        /// A null control is replaced by an EmptyContainer, so the right pane is never left blank.
        /// </summary>
        private void ShowControl(Control control)
        {
            splitContainer.Panel2.SuspendLayout();
            if (control == null)
            {
                control = new EmptyContainer();
            }

            // Disposing a WinForms control removes it from its parent's Controls collection, so
            // this loop shrinks the collection and ends. Removing without disposing would leak the
            // old view.
            while (splitContainer.Panel2.Controls.Count > 0)
            {
                splitContainer.Panel2.Controls[0].Dispose();
            }
            splitContainer.Panel2.Controls.Clear();

            // The size is set before docking so the first layout pass already matches the pane.
            control.Size = splitContainer.Panel2.ClientRectangle.Size;
            control.Dock = DockStyle.Fill;
            splitContainer.Panel2.Controls.Add(control);
            splitContainer.Panel2.ResumeLayout();
        }

        /// <summary>
        /// Converts the screen-based mouse position to list client coordinates, then hit-tests
        /// through EnvelopeFromPoint.
        /// </summary>
        private static Signature GetListSignature(OutlookUserListBox listControl)
        {
            Point p = listControl.PointToClient(Control.MousePosition);
            return GetListSignature(listControl, p);
        }

        private static Signature GetListSignature(OutlookUserListBox listControl, Point position)
        {
            return listControl.EnvelopeFromPoint(position);
        }

        #endregion Private Methods

        #region Component Designer generated code

        /// <summary>
        /// Lays out a 510 by 400 split with the divider at 170 pixels. The left side holds a
        /// 26-pixel header above the list, and the right pane is filled at run time by ShowControl.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainer();
            this.messageListHostPanel = new PanelEx();
            this.headerPanel = new PanelEx();
            this.titleHeaderLabel = new LabelX();
            this.iconHeaderLabel = new LabelX();
            this.superTooltip = new SuperTooltip();
            this.signatureListBox = new OutlookUserListBox();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.messageListHostPanel.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.BackColor = Color.Transparent;
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Location = new Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.messageListHostPanel);
            this.splitContainer.Panel1.Controls.Add(this.headerPanel);
            this.splitContainer.Size = new Size(510, 400);
            this.splitContainer.SplitterDistance = 170;
            this.splitContainer.TabIndex = 0;
            // 
            // messageListHostPanel
            // 
            this.messageListHostPanel.CanvasColor = SystemColors.Control;
            this.messageListHostPanel.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            this.messageListHostPanel.Controls.Add(this.signatureListBox);
            this.messageListHostPanel.Dock = DockStyle.Fill;
            this.messageListHostPanel.Location = new Point(0, 26);
            this.messageListHostPanel.Name = "messageListHostPanel";
            this.messageListHostPanel.Padding = new Padding(1, 0, 1, 1);
            this.messageListHostPanel.Size = new Size(170, 374);
            this.messageListHostPanel.Style.Alignment = StringAlignment.Center;
            this.messageListHostPanel.Style.BackColor1.Color = SystemColors.Window;
            this.messageListHostPanel.Style.BackColor2.Color = SystemColors.Window;
            this.messageListHostPanel.Style.Border = eBorderType.SingleLine;
            this.messageListHostPanel.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.messageListHostPanel.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.messageListHostPanel.Style.GradientAngle = 90;
            this.messageListHostPanel.TabIndex = 4;
            // 
            // headerPanel
            // 
            this.headerPanel.CanvasColor = SystemColors.Control;
            this.headerPanel.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            this.headerPanel.Controls.Add(this.titleHeaderLabel);
            this.headerPanel.Controls.Add(this.iconHeaderLabel);
            this.headerPanel.Dock = DockStyle.Top;
            this.headerPanel.Location = new Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Padding = new Padding(2);
            this.headerPanel.Size = new Size(170, 26);
            this.headerPanel.Style.Alignment = StringAlignment.Center;
            this.headerPanel.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.headerPanel.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
            this.headerPanel.Style.Border = eBorderType.SingleLine;
            this.headerPanel.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.headerPanel.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.headerPanel.Style.GradientAngle = 90;
            this.headerPanel.TabIndex = 2;
            // 
            // titleHeaderLabel
            // 
            this.titleHeaderLabel.Dock = DockStyle.Fill;
            this.titleHeaderLabel.Location = new Point(24, 2);
            this.titleHeaderLabel.Name = "titleHeaderLabel";
            this.titleHeaderLabel.PaddingBottom = 2;
            this.titleHeaderLabel.PaddingLeft = 2;
            this.titleHeaderLabel.PaddingRight = 2;
            this.titleHeaderLabel.PaddingTop = 2;
            this.titleHeaderLabel.Size = new Size(144, 22);
            this.titleHeaderLabel.TabIndex = 1;
            this.titleHeaderLabel.Text = "<SBA>";
            // 
            // iconHeaderLabel
            // 
            this.iconHeaderLabel.Dock = DockStyle.Left;
            this.iconHeaderLabel.Location = new Point(2, 2);
            this.iconHeaderLabel.Name = "iconHeaderLabel";
            this.iconHeaderLabel.PaddingBottom = 2;
            this.iconHeaderLabel.PaddingLeft = 2;
            this.iconHeaderLabel.PaddingRight = 2;
            this.iconHeaderLabel.PaddingTop = 2;
            this.iconHeaderLabel.Size = new Size(22, 22);
            this.iconHeaderLabel.TabIndex = 0;
            // 
            // superTooltip
            // 
            this.superTooltip.CheckTooltipPosition = false;
            this.superTooltip.DelayTooltipHideDuration = 100;
            this.superTooltip.MinimumTooltipSize = new Size(300, 24);
            this.superTooltip.PositionBelowControl = false;
            this.superTooltip.TooltipDuration = 10;
            // 
            // signatureListBox
            // 
            this.signatureListBox.BorderStyle = BorderStyle.None;
            this.signatureListBox.DividerLineColor = Color.FromArgb(111, 157, 217);
            this.signatureListBox.Dock = DockStyle.Fill;
            this.signatureListBox.DrawMode = DrawMode.OwnerDrawVariable;
            this.signatureListBox.FormattingEnabled = true;
            this.signatureListBox.HeaderTextColor = Color.FromArgb(54, 100, 177);
            this.signatureListBox.InactiveSelectionColor = Color.FromArgb(229, 229, 229);
            this.signatureListBox.IntegralHeight = false;
            this.signatureListBox.LineColor = Color.FromArgb(227, 239, 255);
            this.signatureListBox.Location = new Point(1, 0);
            this.signatureListBox.Name = "signatureListBox";
            this.signatureListBox.SelectionColor = Color.FromArgb(167, 205, 240);
            this.signatureListBox.Size = new Size(168, 373);
            this.signatureListBox.TabIndex = 0;
            this.signatureListBox.SelectedIndexChanged += new EventHandler(this.signatureList_SelectedIndexChanged);
            // 
            // OutlookUserViewerPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.splitContainer);
            this.MinimumSize = new Size(510, 400);
            this.Name = "OutlookUserViewerPanel";
            this.Size = new Size(510, 400);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.messageListHostPanel.ResumeLayout(false);
            this.headerPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        #region IMelmetoConsolePanel<OutlookUserObject> Members

        public ConsoleActionList Actions
        {
            get { return m_ActionList; }
        }

        public string TabCaption
        {
            get { return string.Empty; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Exposes the typed Owner through the general PPEObject type the console expects.
        /// </summary>
        public PPEObject PanelOwner
        {
            get { return Owner; }
        }

        public string WizardTitle
        {
            get { return string.Empty; }
        }

        public string WizardDescription
        {
            get { return string.Empty; }
        }

        public void Initialize()
        {
            InitializeComponent();

            // Leaves out the top border of the list host panel, which sits directly under the
            // header panel. This runs after InitializeComponent because it needs the created
            // panel.
            messageListHostPanel.Style.BorderSide = (eBorderSide.Left | eBorderSide.Right | eBorderSide.Bottom);
        }

        public void UIFromConfiguration(UpdateHint hint)
        {
            // The hint is ignored, so every update does a full reload.
            LoadData();
        }

        public void ConfigurationFromUI()
        {
        }

        public void LoadUI()
        {
            LoadIcons();
        }

        /// <summary>
        /// Must be set before UIFromConfiguration, because LoadData reads Owner.OutlookUser without
        /// checking Owner for null.
        /// </summary>
        public OutlookUserObject Owner
        {
            get;
            set;
        }

        public Dictionary<string, Control> PropertyControlMap
        {
            get
            {
                return m_PropertyMap;
            }
        }

        #endregion IMelmetoConsolePanel<OutlookUserObject> Members

        #region Private Classes

        /// <summary>
        /// Tooltip information for <see cref="Signature"/>.
        /// </summary>
        private class SignatureTooltipInfo : SuperTooltipInfo
        {
            /// <summary>
            /// Kept so the body text can be built on first display instead of at construction.
            /// </summary>
            private Signature m_Signature;

            /// <summary>
            /// Initialize this instance.
            /// </summary>
            public SignatureTooltipInfo(Signature signature, SuperTooltip parentTooltip)
            {
                m_Signature = signature;
                // Every info instance subscribes to the same shared tooltip and receives every
                // display event, so the handler below filters by identity.
                parentTooltip.BeforeTooltipDisplay += new SuperTooltipEventHandler(parentTooltip_BeforeTooltipDisplay);
            }

            private void parentTooltip_BeforeTooltipDisplay(object sender, SuperTooltipEventArgs e)
            {
                // Reference comparison ensures only the info about to be shown fills in its own
                // text.
                if (e.TooltipInfo == this)
                {
                    // The handler is removed after the first fill, so the text is built once and
                    // reused on later displays.
                    InitializeFromSignature();
                    ((SuperTooltip)sender).BeforeTooltipDisplay -= new SuperTooltipEventHandler(parentTooltip_BeforeTooltipDisplay);
                }
            }

            /// <summary>
            /// Stops listening to the shared tooltip.
            /// </summary>
            public void Detach(SuperTooltip parentTooltip)
            {
                // Needed for infos that were never shown, whose handler is still attached;
                // otherwise the shared tooltip keeps them referenced after a reload.
                parentTooltip.BeforeTooltipDisplay -= new SuperTooltipEventHandler(parentTooltip_BeforeTooltipDisplay);
            }

            /// <summary>
            /// Update this instance from <see cref="Signature"/>.
            /// </summary>
            private void InitializeFromSignature()
            {
                // The "for" line reads "Outlook Web Access" whenever DeployToOutlook is false,
                // whatever DeployToOWA says. Each option line ends in a break, so Size always
                // starts on its own line; with no options it follows "Options:" directly.
                BodyText = string.Format
                (
                    "<b>Signature for:</b> {0}<br/>" +
                    "<b>Name :</b> {1}<br/>" +
                    "<b>Options:</b><br/>{2}" +
                    "<b>Size:</b> {3}",
                    (m_Signature.Options.DeployToOutlook ? "Microsoft Outlook" : "Outlook Web Access"),
                    m_Signature.Options.Name,
                    GenerateOptionsList(m_Signature),
                    OutlookUserListBox.CalculateSize(m_Signature)
                );
            }

            /// <summary>
            /// Adds one line per set flag, in a fixed order. Null or empty Images adds nothing, and
            /// two images add "Signature contains 2 attachment(s)."
            /// </summary>
            private string GenerateOptionsList(Signature signature)
            {
                StringBuilder sb = new StringBuilder();
                if (signature.Options.DeployToOutlook)
                {
                    sb.Append("Deploy signature to the Microsoft Outlook.<br/>");
                }
                if (signature.Options.DeployToOWA)
                {
                    sb.Append("Deploy signature to Microsoft Outlook Web Access.<br/>");
                }
                if (signature.Options.ReadOnly)
                {
                    sb.Append("Make signature read only.<br/>");
                }
                if (signature.Options.DefaultCompose)
                {
                    sb.Append("Set signature as default for new messages.<br/>");
                }
                if (signature.Options.DefaultReply)
                {
                    sb.Append("Set signature as default for replies and forwards.<br/>");
                }
                if (signature.AddCampaigns)
                {
                    sb.Append("Add campaigns to this signature.<br/>");
                }
                if (signature.AddDisclaimers)
                {
                    sb.Append("Add disclaimers to this signature.<br/>");
                }
                if (signature.Images != null && signature.Images.Count > 0)
                {
                    sb.Append(string.Format("Signature contains {0} attachment(s).<br/>", signature.Images.Count));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Provider of tooltip information for <see cref="Signature"/>.
        /// </summary>
        private class SignatureTooltipProvider : System.ComponentModel.Component, ISuperTooltipInfoProvider
        {
            private readonly OutlookUserListBox m_ParentList;
            private readonly Signature m_Signature;

            /// <summary>
            /// These events are raised only through Show and Hide.
            /// </summary>
            public event EventHandler DisplayTooltip;
            public event EventHandler HideTooltip;

            public SignatureTooltipProvider(OutlookUserListBox parent, Signature signature)
            {
                m_ParentList = parent;
                m_Signature = signature;
            }

            /// <summary>
            /// Show the tooltip.
            /// </summary>
            public void Show()
            {
                // The check is needed because raising an event with no subscribers would throw a
                // NullReferenceException.
                if (DisplayTooltip != null)
                {
                    DisplayTooltip(this, EventArgs.Empty);
                }
            }

            /// <summary>
            /// Hide the tooltip.
            /// </summary>
            public void Hide()
            {
                if (HideTooltip != null)
                {
                    HideTooltip(this, EventArgs.Empty);
                }
            }

            /// <summary>
            /// Obtain the rectangle referenced by the tooltip.
            /// </summary>
            public Rectangle ComponentRectangle
            {
                // Asked from the list on every read rather than cached, so the rectangle reflects
                // the list's layout at the moment of the call.
                get { return m_ParentList.GetItemRectangle(m_Signature); }
            }
        }

        #endregion Private Classes
    }
}
