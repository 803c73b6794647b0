/*
 * Shows the result of a mail-rules test run as a flow diagram, with two info panels for the
 * focused step. UIFromConfiguration reads the original message and the audit trails from
 * Owner.Configuration.Output, hands them to the FlowDiagram and lays it out. Each focus change in
 * the diagram runs RefreshInfoPanels. That fills the left panel with a markup preview of the
 * step's message and the right panel with the shape's own markup. Initialize must run before
 * anything else, since it creates the controls, the diagram, the command and the action list that
 * every other member uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.AdvTree;
using Melmeto.Common.UI.Diagram;

using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram;
using Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions;
using Melmeto.Common.Extensions;
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI
{
    /// <summary>
    /// Page that draws the test run as a flow diagram and shows details of the focused step in two
    /// info panels.
    /// </summary>
    public class TestRulesPipelinePanel : PagePanel<Melmeto.PolicyProcessingEngine.Feature.Feature>
    {
        /// <summary>
        /// Created in Initialize and placed inside diagramHost. Its FocusedCellChanged event is
        /// what keeps the info panels in step with the selection.
        /// </summary>
        private FlowDiagram.FlowDiagram diagram;
        /// <summary>
        /// Its Executed handler forwards the call to the ShapeAction stored in the sending item's
        /// Tag.
        /// </summary>
        private Command actionClickCommand;
        /// <summary>
        /// Returned by Actions and holds a single CopyDataAction built with Owner. It stays null
        /// until Initialize has run.
        /// </summary>
        private ConsoleActionList actions;
        private IContainer components;
        private Node node1;
        private Node node2;
        /// <summary>
        /// The top panel holds the diagram and the context menu bar, and the bottom panel holds
        /// infoSplitContainer. Because Panel2 is fixed, resizing the page grows or shrinks only the
        /// diagram area.
        /// </summary>
        private Melmeto.Common.UI.MelmetoSplitContainer splitContainer;
        /// <summary>
        /// Splits the bottom area into messageInfoPanel on the left and shapeInfoPanel on the
        /// right.
        /// </summary>
        private Melmeto.Common.UI.MelmetoSplitContainer infoSplitContainer;
        private Melmeto.Common.UI.DotNetBar.PanelEx shapeInfoPanel;
        private Melmeto.Common.UI.DotNetBar.PanelEx messageInfoPanel;
        private Melmeto.Common.UI.DotNetBar.ContextMenuBar contextMenuBar;
        private Melmeto.Common.UI.DotNetBar.ButtonItem diagramMenu;
        private Melmeto.Common.UI.ScrollablePanel diagramHost;

        /// <summary>
        /// Keys into Owner.Configuration.Resources.
        /// </summary>
        private const string resourceTabCaption = "PipelineResultsTabCaption";
        private const string resourceTabIcon = "PipelineResultsTabIcon";

        /// <summary>
        /// Keys into Owner.Configuration.Output.
        /// </summary>
        private const string outputOriginalMessage = "OriginalMessage";
        private const string outputPropertyAuditTrails = "AuditTrails";
        private const string outputPropertyPipelineOutput = "PipelineOutput";

        #region Interface Implementation

        /// <summary>
        /// The resource entry must be a string or null, otherwise the cast throws
        /// InvalidCastException. Icon below has the same rule for Icon.
        /// </summary>
        public override string TabCaption
        {
            get { return (string)Owner.Configuration.Resources[resourceTabCaption]; }
        }

        public override Icon Icon
        {
            get { return (Icon)Owner.Configuration.Resources[resourceTabIcon]; }
        }

        public override PPEObject PanelOwner
        {
            // The page reports the configuration's output instance as its owner, not the Feature
            // it is typed on.
            get { return Owner.Configuration.Output.Instance; }
        }

        public override ConsoleActionList Actions
        {
            get { return actions; }
        }

        public override void Initialize()
        {
            // This must run first, because diagramHost, diagramMenu and both info panels are
            // created in it.
            InitializeComponent();

            actionClickCommand = new Command();
            actionClickCommand.Executed += new EventHandler(actionClickCommand_Executed);

            diagram = new FlowDiagram.FlowDiagram();
            diagram.FocusedCellChanged += new EventHandler(diagram_FocusedCellChanged);
            // The diagram keeps diagramMenu as its menu, but showing it is left to
            // diagram_ShowContextMenu, which pops it up at the clicked point.
            diagram.ContextMenu = diagramMenu;
            diagram.ShowContextMenu += diagram_ShowContextMenu;

            // diagramHost has AutoScroll on, so a diagram larger than the host scrolls inside it.
            // This is why UIFromConfiguration resets the scroll position.
            diagramHost.Controls.Add(diagram);

            actions = new ConsoleActionList();
            actions.Add(new CopyDataAction(Owner));
        
            // Together with the two emptied panels, this leaves the page blank until the first
            // result is loaded. The Refresh calls repaint the panels at once.
            diagram.Clear();
            
            messageInfoPanel.Text = string.Empty;
            messageInfoPanel.Refresh();
            
            shapeInfoPanel.Text = string.Empty;
            shapeInfoPanel.Refresh();
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            TestingPipeline entities = (TestingPipeline)Owner.Configuration.Output[TestRulesPipelinePanel.outputPropertyPipelineOutput];

            // The diagram is cleared before the new inputs are set. Layout runs last because it
            // needs both the original message and the audit trail.
            diagram.Clear();
            // Both values are read with direct casts, so an entry of another type throws
            // InvalidCastException, while null passes through to the diagram.
            diagram.OriginalMessage = (PipelineSubmittedMessage)Owner.Configuration.Output[TestRulesPipelinePanel.outputOriginalMessage];
            diagram.AuditTrail = (Dictionary<PipelineSubmittedMessage, List<AuditItem>>)Owner.Configuration.Output[TestRulesPipelinePanel.outputPropertyAuditTrails];

            // The scroll position is reset so that a new result starts at the top-left corner.
            diagramHost.AutoScrollPosition = new System.Drawing.Point(0, 0);

            diagram.PerformDiagramLayout();           
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Each of the four navigate handlers passes one NavigateDirection to the diagram and does
        /// nothing before Initialize.
        /// </summary>
        private void navigateUpButton_Click(object sender, EventArgs e)
        {
            // diagram is null until Initialize has run.
            if (diagram != null)
            {
                diagram.Navigate(NavigateDirection.Up);
            }
        }

        private void navigateDownButton_Click(object sender, EventArgs e)
        {
            if (diagram != null)
            {
                diagram.Navigate(NavigateDirection.Down);
            }
        }

        private void navigateLeftButton_Click(object sender, EventArgs e)
        {
            if (diagram != null)
            {
                diagram.Navigate(NavigateDirection.Left);
            }
        }

        private void navigateRightButton_Click(object sender, EventArgs e)
        {
            if (diagram != null)
            {
                diagram.Navigate(NavigateDirection.Right);
            }
        }

        private void diagram_FocusedCellChanged(object sender, EventArgs e)
        {
            // Runs on every focus change, so the panels always describe the currently focused
            // cell, or nothing when no cell is focused.
            this.RefreshInfoPanels();
        }

        private void actionClickCommand_Executed(object sender, EventArgs e)
        {
            // Only a BaseItem whose Tag is a ShapeAction is handled. Anything else is ignored.
            BaseItem item = sender as BaseItem;

            if (item != null && item.Tag is ShapeAction)
            {
                ((ShapeAction)item.Tag).ClickHander(sender, e);
            }
        }

        private void diagram_ShowContextMenu(object sender, MouseEventArgs e)
        {
            // e.Location is in the diagram's client coordinates and has to be converted to screen
            // coordinates for the popup.
            this.diagramMenu.Popup(diagram.PointToScreen(e.Location));
        }

        #endregion

        #region Info Panels

        /// <summary>
        /// Reads diagram.FocusedCell without a null check on diagram. It is reached only through
        /// the diagram's own event, by which point the diagram exists.
        /// </summary>
        private void RefreshInfoPanels()
        {
            // Both panels are cleared first. A focused cell with no FlowShape, or with output that
            // is not a PipelineMessage, then shows nothing rather than the previous step's text.
            this.messageInfoPanel.Text = string.Empty;
            this.shapeInfoPanel.Text = string.Empty;

            if (diagram.FocusedCell != null)
            {
                FlowShape flowShape = diagram.FocusedCell.Shape as FlowShape;
                
                if (flowShape != null)
                {
                    // The message preview is built only for steps whose output is a
                    // PipelineMessage. The shape details below are shown for every FlowShape.
                    if (flowShape.Element != null && flowShape.Element.Output is PipelineMessage)
                    {            
                        messageInfoPanel.Text = GetPipelineMessagePreviewAsMarkup(flowShape.Element.Output as PipelineMessage);
                    }
                    
                    // The shape builds its own markup. This panel shows it unchanged.
                    shapeInfoPanel.Text = flowShape.ToMiniMarkup();
                }
            }
        }

        /// <summary>
        /// Builds the markup by calling FlowShape.AddCaption and then AddValue for each section, in
        /// a fixed order. From, To and Delivered To are always added, even when they are empty.
        /// Reply To, CC, BCC, Subject, headers and attachments are added only when they have
        /// content. For example, a message with no CC, no BCC, no subject, no headers and no
        /// unlisted attachments, whose Reply To matches the sender, yields just the three caption
        /// and value pairs.
        /// </summary>
        private string GetPipelineMessagePreviewAsMarkup(PipelineMessage message)
        {
            StringBuilder stringBuilder = new StringBuilder();

            FlowShape.AddCaption(stringBuilder, "From:");
            // From shows only the bare address and never the display name, unlike the lists built
            // by AddressesToString.
            FlowShape.AddValue(stringBuilder, message.Envelope.Message.From.MailAddress.Address);

            FlowShape.AddCaption(stringBuilder, "To:");
            FlowShape.AddValue(stringBuilder, AddressesToString(message.Envelope.Message.To));

            FlowShape.AddCaption(stringBuilder, "Delivered To:");
            // Delivered To comes from the envelope's recipient list rather than from the message's
            // To field, so the two sections may show different addresses.
            FlowShape.AddValue(stringBuilder, AddressesToString(message.Envelope.Recipients));

            // Reply To is shown only when its first address differs from the envelope sender. Any
            // further Reply To addresses play no part in this test.
            if (message.Envelope.Message.ReplyTo.Count > 0 && !message.Envelope.Sender.Equals(message.Envelope.Message.ReplyTo.First()))
            {
                FlowShape.AddCaption(stringBuilder, "Reply To:");
                FlowShape.AddValue(stringBuilder, AddressesToString(message.Envelope.Message.ReplyTo));
            }
            
            if (message.Envelope.Message.Cc.Count > 0)
            {
                FlowShape.AddCaption(stringBuilder, "CC:");
                FlowShape.AddValue(stringBuilder, AddressesToString(message.Envelope.Message.Cc));
            }

            if (message.Envelope.Message.Bcc.Count > 0)
            {
                FlowShape.AddCaption(stringBuilder, "BCC:");
                FlowShape.AddValue(stringBuilder, AddressesToString(message.Envelope.Message.Bcc));
            }

            if (!string.IsNullOrEmpty(message.Envelope.Message.Subject))
            {
                FlowShape.AddCaption(stringBuilder, "Subject:");
                FlowShape.AddValue(stringBuilder, message.Envelope.Message.Subject);
            }

            if (message.Envelope.Message.Headers.Count > 0)
            {
                FlowShape.AddCaption(stringBuilder, "Message Headers:");

                foreach (string key in message.Envelope.Message.Headers.AllKeys)
                {
                    // The header name and value are HTML-encoded before they go inside the <i>
                    // markup, so angle brackets in header text are not read as markup by the
                    // panel.
                    FlowShape.AddValue(stringBuilder, string.Format("{0}:<i>{1}</i>", key.HtmlEncode(), message.Envelope.Message.Headers[key].HtmlEncode()), false);
                }
            }

            string attachmentList = AttachmentsToList(message.Envelope.Message.Attachments);
            // The list is empty when there are no attachments or when every attachment has a
            // Content-ID. In that case the caption is omitted as well.
            if (!string.IsNullOrEmpty(attachmentList.Trim()))
            {
                FlowShape.AddCaption(stringBuilder, "Attachments:");
                FlowShape.AddValue(stringBuilder, attachmentList);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Entries are joined with "; ", and the display name is used when it is set, otherwise the
        /// address. For example, "Ann" plus a bare "b@x" gives "Ann; b@x". An empty list gives an
        /// empty string.
        /// </summary>
        private string AddressesToString(Melmeto.Messaging.MailUserList addresses)
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (Melmeto.Messaging.MailUser address in addresses)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append("; ");
                }

                if (string.IsNullOrEmpty(address.MailAddress.DisplayName))
                {
                    stringBuilder.Append(address.MailAddress.Address);
                }
                else
                {
                    stringBuilder.Append(address.MailAddress.DisplayName);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Entries are joined with "; ". For example, two attachments without a Content-ID named
        /// "a.pdf" and "dir/b.txt" give "a.pdf; b.txt".
        /// </summary>
        private string AttachmentsToList(Melmeto.Messaging.AttachmentList attachments)
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (Melmeto.Messaging.IAttachment attachment in attachments)
            {
                // Only attachments without a Content-ID are listed. Parts that carry a Content-ID
                // are left out of the list.
                if (string.IsNullOrEmpty(attachment.ContentID))
                {
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Append("; ");
                    }

                    // Keeps only the part after the last '\' or '/'. When neither occurs,
                    // LastIndexOf gives -1, so the start index is 0 and the whole name is kept.
                    // For example, "C:\in\a/report.pdf" becomes "report.pdf".
                    stringBuilder.AppendFormat("{0}", attachment.Filename.Substring(Math.Max(0, Math.Max(attachment.Filename.LastIndexOf('\\'), attachment.Filename.LastIndexOf('/')) + 1)));
                }
            }

            return stringBuilder.ToString();
        }

        #endregion
                
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // With disposing true, the designer components container is released. The base call
            // then handles the control's own cleanup in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the child controls and sets their properties between SuspendLayout or BeginInit
        /// and the matching ResumeLayout or EndInit, so layout runs once at the end. The sizes fit
        /// together. A page height of 394 with the splitter at 231 leaves 159 for the info area
        /// after the 4-pixel splitter. Across the 550 width, the message panel takes 208 and the
        /// shape panel the remaining 338.
        /// </summary>
        private void InitializeComponent()
        {
            this.node1 = new Melmeto.Common.UI.DotNetBar.AdvTree.Node();
            this.node2 = new Melmeto.Common.UI.DotNetBar.AdvTree.Node();
            this.splitContainer = new Melmeto.Common.UI.MelmetoSplitContainer();
            this.diagramHost = new Melmeto.Common.UI.ScrollablePanel();
            this.contextMenuBar = new Melmeto.Common.UI.DotNetBar.ContextMenuBar();
            this.diagramMenu = new Melmeto.Common.UI.DotNetBar.ButtonItem();
            this.infoSplitContainer = new Melmeto.Common.UI.MelmetoSplitContainer();
            this.messageInfoPanel = new Melmeto.Common.UI.DotNetBar.PanelEx();
            this.shapeInfoPanel = new Melmeto.Common.UI.DotNetBar.PanelEx();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar)).BeginInit();
            this.infoSplitContainer.Panel1.SuspendLayout();
            this.infoSplitContainer.Panel2.SuspendLayout();
            this.infoSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // node1
            // 
            this.node1.Expanded = true;
            this.node1.Name = "node1";
            this.node1.Text = "node1";
            // 
            // node2
            // 
            this.node2.Expanded = true;
            this.node2.Name = "node2";
            this.node2.Text = "node1";
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer.Panel1.Controls.Add(this.diagramHost);
            this.splitContainer.Panel1.Controls.Add(this.contextMenuBar);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer.Panel2.Controls.Add(this.infoSplitContainer);
            this.splitContainer.Panel2MinSize = 50;
            this.splitContainer.Size = new System.Drawing.Size(550, 394);
            this.splitContainer.SplitterDistance = 231;
            this.splitContainer.TabIndex = 0;
            // 
            // diagramHost
            // 
            this.diagramHost.AutoScroll = true;
            this.diagramHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.diagramHost.Location = new System.Drawing.Point(0, 0);
            this.diagramHost.Margin = new System.Windows.Forms.Padding(0);
            this.diagramHost.Name = "diagramHost";
            this.diagramHost.Size = new System.Drawing.Size(550, 231);
            this.diagramHost.TabIndex = 1;
            // 
            // contextMenuBar
            // 
            this.contextMenuBar.Items.AddRange(new Melmeto.Common.UI.DotNetBar.BaseItem[] {this.diagramMenu});
            this.contextMenuBar.Location = new System.Drawing.Point(347, 180);
            this.contextMenuBar.Name = "contextMenuBar";
            this.contextMenuBar.Size = new System.Drawing.Size(124, 25);
            this.contextMenuBar.Stretch = true;
            this.contextMenuBar.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.contextMenuBar.TabIndex = 0;
            this.contextMenuBar.TabStop = false;
            // 
            // diagramMenu
            // 
            this.diagramMenu.AutoExpandOnClick = true;
            this.diagramMenu.ImagePaddingHorizontal = 8;
            this.diagramMenu.Name = "diagramMenu";
            this.diagramMenu.Text = "Diagram Menu";
            // 
            // infoSplitContainer
            // 
            this.infoSplitContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
            this.infoSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.infoSplitContainer.Name = "infoSplitContainer";
            // 
            // infoSplitContainer.Panel1
            // 
            this.infoSplitContainer.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.infoSplitContainer.Panel1.Controls.Add(this.messageInfoPanel);
            // 
            // infoSplitContainer.Panel2
            // 
            this.infoSplitContainer.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.infoSplitContainer.Panel2.Controls.Add(this.shapeInfoPanel);
            this.infoSplitContainer.Size = new System.Drawing.Size(550, 159);
            this.infoSplitContainer.SplitterDistance = 208;
            this.infoSplitContainer.TabIndex = 0;
            // 
            // messageInfoPanel
            // 
            this.messageInfoPanel.AutoScroll = true;
            this.messageInfoPanel.AutoScrollMinSize = new System.Drawing.Size(0, 100);
            this.messageInfoPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.messageInfoPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.messageInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.messageInfoPanel.MarkupUsesStyleAlignment = true;
            this.messageInfoPanel.Name = "messageInfoPanel";
            this.messageInfoPanel.Size = new System.Drawing.Size(208, 159);
            // 
            // 
            // 
            this.messageInfoPanel.Style.BackColor1.Color = System.Drawing.SystemColors.Window;
            this.messageInfoPanel.Style.ForeColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.MenuText;
            this.messageInfoPanel.Style.GradientAngle = 90;
            this.messageInfoPanel.Style.LineAlignment = System.Drawing.StringAlignment.Near;
            this.messageInfoPanel.Style.WordWrap = true;
            this.messageInfoPanel.TabIndex = 1;
            // 
            // shapeInfoPanel
            // 
            this.shapeInfoPanel.AutoScroll = true;
            this.shapeInfoPanel.AutoScrollMinSize = new System.Drawing.Size(0, 100);
            this.shapeInfoPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.shapeInfoPanel.ColorSchemeStyle = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.shapeInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.shapeInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.shapeInfoPanel.MarkupUsesStyleAlignment = true;
            this.shapeInfoPanel.Name = "shapeInfoPanel";
            this.shapeInfoPanel.Size = new System.Drawing.Size(338, 159);
            // 
            // 
            // 
            this.shapeInfoPanel.Style.BackColor1.Color = System.Drawing.SystemColors.Window;
            this.shapeInfoPanel.Style.ForeColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.MenuText;
            this.shapeInfoPanel.Style.GradientAngle = 90;
            this.shapeInfoPanel.Style.LineAlignment = System.Drawing.StringAlignment.Near;
            // 
            // 
            // 
            this.shapeInfoPanel.StyleMouseDown.BorderSide = Melmeto.Common.UI.DotNetBar.eBorderSide.None;
            this.shapeInfoPanel.StyleMouseDown.LineAlignment = System.Drawing.StringAlignment.Near;
            this.shapeInfoPanel.StyleMouseDown.WordWrap = true;
            this.shapeInfoPanel.TabIndex = 0;
            // 
            // TestRulesPipelinePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(217)))), ((int)(((byte)(247)))));
            this.Controls.Add(this.splitContainer);
            this.Name = "TestRulesPipelinePanel";
            this.Size = new System.Drawing.Size(550, 394);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar)).EndInit();
            this.infoSplitContainer.Panel1.ResumeLayout(false);
            this.infoSplitContainer.Panel2.ResumeLayout(false);
            this.infoSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
