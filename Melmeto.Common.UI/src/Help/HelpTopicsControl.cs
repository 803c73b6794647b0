/*
 * Builds a scrolling help panel from a FeatureHelp object, and every assignment to FeatureHelp
 * clears the two-column table and rebuilds it. Each topic gets three auto-sized rows: an icon with
 * a clickable header, body text with markup links, and a divider. A non-empty reference list adds
 * a final header and a vertical list of clickable titles. New rows are always inserted just above
 * a 100% filler row, which stays last and takes up leftover height. All links open through
 * HelpRegistrar.OpenUrl, and on resize the rows holding tagged header and body panels switch to
 * absolute heights taken from those panels' preferred sizes.
 */
namespace Melmeto.Common.UI.Help
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using DevComponents.DotNetBar;

    using Melmeto.Common.Help;
    using Melmeto.Common.UI.Resources;

    public partial class HelpTopicsControl : UserControl
    {
        /// <summary>
        /// Backing field, written only through the property so that each assignment rebuilds the
        /// table.
        /// </summary>
        private FeatureHelp featureHelp;

        public FeatureHelp FeatureHelp
        {
            get
            {
                return featureHelp;
            }
            set
            {
                featureHelp = value;
                // The whole table is rebuilt on every assignment, even when the same object is
                // assigned again; assigning null leaves only the empty filler row.
                LoadControl();
            }
        }

        public HelpTopicsControl()
        {
            InitializeComponent();
        }

        private void LoadControl()
        {
            // Layout is suspended while rows and controls are added, so the table lays out once at
            // ResumeLayout instead of after every insertion.
            tableLayout.SuspendLayout();

            // Clearing both controls and row styles also drops the row styles set up in the
            // designer, so the table starts again from a single filler row.
            List<Control> oldControls = new List<Control>();
            List<IDisposable> oldResources = new List<IDisposable>();
            foreach (Control control in tableLayout.Controls)
            {
                oldControls.Add(control);
                CollectOwnedResources(control, oldResources);
            }

            tableLayout.Controls.Clear();
            tableLayout.RowStyles.Clear();

            foreach (Control control in oldControls)
            {
                control.Dispose();
            }

            foreach (IDisposable resource in oldResources)
            {
                resource.Dispose();
            }

            // This percent row is the filler; every later insertion goes in front of it, so it
            // always remains the last row.
            tableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            if (FeatureHelp != null)
            {
                // HelpTopics is enumerated directly, so it has to be a collection, possibly empty,
                // whenever FeatureHelp is non-null.
                foreach (HelpTopic helpTopic in FeatureHelp.HelpTopics)
                {
                    LoadHelpTopic(helpTopic);
                }

                // The references block is added only for a non-null, non-empty array, and always
                // after all topics, so it is the last content above the filler.
                if (FeatureHelp.HelpReferences != null && FeatureHelp.HelpReferences.Length > 0)
                {
                    LoadHelpReference(FeatureHelp.HelpReferencesTitle, FeatureHelp.HelpReferences);
                }
            }

            tableLayout.ResumeLayout();
        }

        /// <summary>
        /// Gathers fonts set directly on a control or its children, and icon bitmaps of labels.
        /// </summary>
        private static void CollectOwnedResources(Control control, List<IDisposable> resources)
        {
            if (control.Parent != null && !ReferenceEquals(control.Font, control.Parent.Font))
            {
                resources.Add(control.Font);
            }

            LabelX label = control as LabelX;
            if (label != null && label.Image != null)
            {
                resources.Add(label.Image);
            }

            foreach (Control child in control.Controls)
            {
                CollectOwnedResources(child, resources);
            }
        }

        private void LoadHelpTopic(HelpTopic helpTopic)
        {
            // Inserting at Count - 1 puts the new row just before the filler, so after the insert
            // it sits at Count - 2. Starting from the filler alone (Count 1), the three inserts
            // give header row 0, body row 1, divider row 2 and filler row 3; a second topic then
            // gets rows 3, 4 and 5, and the filler moves to 6.
            tableLayout.RowStyles.Insert(tableLayout.RowStyles.Count - 1, new RowStyle(SizeType.AutoSize));
            int headerRow = tableLayout.RowStyles.Count - 2;
            tableLayout.RowStyles.Insert(tableLayout.RowStyles.Count - 1, new RowStyle(SizeType.AutoSize));
            int bodyRow = tableLayout.RowStyles.Count - 2;
            tableLayout.RowStyles.Insert(tableLayout.RowStyles.Count - 1, new RowStyle(SizeType.AutoSize));
            int dividerRow = tableLayout.RowStyles.Count - 2;

            // The icon goes into the header row but spans two rows, so it sits beside both the
            // header and the body.
            AddHelpTopicIcon(headerRow, LookupIcon(helpTopic.Icon), helpTopic.HeaderUrl);
            AddHelpTopicHeader(headerRow, helpTopic.HeaderText, helpTopic.HeaderUrl);
            AddHelpTopicBody(bodyRow, helpTopic.BodyText);
            AddDividerLine(dividerRow);
        }

        /// <summary>
        /// Places a 24x24 bitmap of the icon in the 33-pixel first column, spanning the header and
        /// body rows.
        /// </summary>
        private void AddHelpTopicIcon(int row, Icon icon, string url)
        {
            LabelX iconLabel = new LabelX
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                ImagePosition = eImagePosition.Top,
                Margin = new Padding(0, 8, 0, 0),
                Size = new Size(30, 30),
                TextLineAlignment = System.Drawing.StringAlignment.Near,
                Image = IconLibrary.ToBitmap(icon, new Size(24, 24))
            };

            // With an empty url the icon stays a plain picture, which is how the references header
            // uses it.
            if (!string.IsNullOrEmpty(url))
            {
                iconLabel.Cursor = Cursors.Hand;
                iconLabel.Click += (sender, e) => HelpRegistrar.OpenUrl(sender as Control, url);
            }

            this.tableLayout.SetRowSpan(iconLabel, 2);
            this.tableLayout.Controls.Add(iconLabel, 0, row);
        }

        private void AddHelpTopicHeader(int row, string text, string url)
        {
            // Tag "1" marks this panel for HelpTopicsControl_Resize, which sizes its row from the
            // panel's preferred height; untagged controls such as the icon, the divider and the
            // reference list never drive a row height.
            PanelEx headerPanel = new PanelEx
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                CanvasColor = SystemColors.Window,
                ColorSchemeStyle = eDotNetBarStyle.Office2007,
                Font = new Font("Arial", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204))),
                Margin = new Padding(0, 6, 0, 0),
                Padding = new Padding(0, 4, 0, 0),
                Size = new Size(490, 23),
                TabIndex = 0,
                AutoSize = true,
                Tag = "1",
                Text = text
            };

            headerPanel.Style.ForeColor.Color = SystemColors.WindowText;
            headerPanel.Style.GradientAngle = 90;
            headerPanel.Style.LineAlignment = StringAlignment.Near;
            headerPanel.Style.WordWrap = true;

            // Same rule as for the icon: the header is clickable only when url is non-empty.
            if (!string.IsNullOrEmpty(url))
            {
                headerPanel.Cursor = Cursors.Hand;
                headerPanel.Click += (sender, e) => HelpRegistrar.OpenUrl(sender as Control, url);
            }

            tableLayout.Controls.Add(headerPanel, 1, row);
        }

        private void AddHelpTopicBody(int row, string bodyText)
        {
            // Body text can carry DotNetBar markup; the panel is tagged like the header so its row
            // height follows the wrapped text on resize.
            PanelEx bodyPanel = new PanelEx
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                CanvasColor = SystemColors.Window,
                ColorSchemeStyle = eDotNetBarStyle.Office2007,
                Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204))),
                Margin = new Padding(0),
                MarkupUsesStyleAlignment = true,
                Padding = new Padding(0, 4, 0, 0),
                Size = new Size(490, 84),
                TabIndex = 0,
                Tag = "1",
                Text = bodyText
            };

            bodyPanel.Style.ForeColor.Color = SystemColors.WindowText;
            bodyPanel.Style.GradientAngle = 90;
            bodyPanel.Style.LineAlignment = StringAlignment.Near;
            bodyPanel.Style.WordWrap = true;
            // Links inside the body markup open through HelpRegistrar, and a link with an empty
            // HRef is ignored.
            bodyPanel.MarkupLinkClick +=
                (sender, e) =>
                    {
                        if (!string.IsNullOrEmpty(e.HRef))
                        {
                            HelpRegistrar.OpenUrl(sender as Control, e.HRef);
                        }
                    };

            this.tableLayout.Controls.Add(bodyPanel, 1, row);
        }

        private void AddDividerLine(int row)
        {
            // A 1-pixel-high panel spanning both columns; its only visible part is the top border
            // line set below.
            PanelEx dividerPanel = new PanelEx
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                CanvasColor = SystemColors.Window,
                ColorSchemeStyle = eDotNetBarStyle.Office2007,
                Margin = new Padding(0),
                Size = new Size(520, 1)
            };

            dividerPanel.Style.Border = eBorderType.SingleLine;
            dividerPanel.Style.BorderColor.Color = Color.FromArgb(127, 157, 185);
            dividerPanel.Style.BorderSide = eBorderSide.Top;
            dividerPanel.Style.ForeColor.Color = SystemColors.WindowText;
            dividerPanel.Style.GradientAngle = 90;
            dividerPanel.Style.LineAlignment = StringAlignment.Near;

            this.tableLayout.SetColumnSpan(dividerPanel, 2);
            tableLayout.Controls.Add(dividerPanel, 0, row);
        }

        /// <summary>
        /// Maps a HelpIcon to an image; any value not listed, including enum members added later,
        /// falls back to the information icon.
        /// </summary>
        private static Icon LookupIcon(HelpIcon icon)
        {
            switch (icon)
            {
                case HelpIcon.Help:
                    return Icons.HelpHelp;
                case HelpIcon.Idea:
                    return Icons.HelpIdea;
                case HelpIcon.SignPost:
                    return Icons.HelpSignPost;
                default:
                    return Icons.HelpInformation;
            }
        }

        /// <summary>
        /// Adds a header row with the signpost icon and the title, neither clickable, and a body
        /// row holding a top-down flow of reference titles. Unlike a topic, it gets no divider row.
        /// </summary>
        private void LoadHelpReference(string title, IEnumerable<HelpReference> helpReferences)
        {
            tableLayout.RowStyles.Insert(tableLayout.RowStyles.Count - 1, new RowStyle(SizeType.AutoSize));
            int headerRow = tableLayout.RowStyles.Count - 2;
            tableLayout.RowStyles.Insert(tableLayout.RowStyles.Count - 1, new RowStyle(SizeType.AutoSize));
            int bodyRow = tableLayout.RowStyles.Count - 2;

            AddHelpTopicIcon(headerRow, Icons.HelpSignPost, string.Empty);
            AddHelpTopicHeader(headerRow, title, string.Empty);

            FlowLayoutPanel bodyPanel = new FlowLayoutPanel
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                    AutoSize = true,
                    FlowDirection = FlowDirection.TopDown,
                };

            // The flow panel has no Tag, so the resize handler leaves its row auto-sized, and the
            // labels inside it are not direct children of the table.
            this.tableLayout.Controls.Add(bodyPanel, 1, bodyRow);

            foreach (HelpReference helpReference in helpReferences)
            {
                bodyPanel.Controls.Add(CreateHelpReferenceLabel(helpReference.Title, helpReference.Url));
            }
        }

        private static Control CreateHelpReferenceLabel(string title, string url)
        {
            // A single-line label (WordWrap off) with a hand cursor that opens the reference url
            // when clicked.
            PanelEx bodyPanel = new PanelEx
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                CanvasColor = SystemColors.Window,
                ColorSchemeStyle = eDotNetBarStyle.Office2007,
                Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204))),
                Margin = new Padding(0, 4, 0, 0),
                MarkupUsesStyleAlignment = true,
                Padding = new Padding(0, 0, 0, 0),
                Size = new Size(490, 24),
                Style = { ForeColor = { Color = SystemColors.WindowText }, GradientAngle = 90, LineAlignment = StringAlignment.Near, WordWrap = false},
                TabIndex = 0,
                Text = title,
                Cursor = Cursors.Hand
            };

            bodyPanel.Click += (sender, e) => HelpRegistrar.OpenUrl(sender as Control, url);

            return bodyPanel;
        }

        /// <summary>
        /// The designer wires this method to the control's own Resize event. It walks only the
        /// table's direct children and acts only on the tagged header and body panels.
        /// </summary>
        private void HelpTopicsControl_Resize(object sender, EventArgs e)
        {
            foreach (Control control in tableLayout.Controls)
            {
                if (control.Tag != null)
                {
                    TableLayoutPanelCellPosition pos = tableLayout.GetCellPosition(control);
                    // The target height is the preferred height plus the vertical margins. For
                    // example, a header with preferred height 23 and top margin 6 gives a 29-pixel
                    // row, and a body with preferred height 84 and no margin gives 84.
                    int desiredHeight = control.GetPreferredSize(Size.Empty).Height + control.Margin.Top + control.Margin.Bottom;

                    // A row changes only when its height differs and the control occupies that
                    // single row, so a control spanning several rows never sets one row's height.
                    if ((tableLayout.RowStyles[pos.Row].Height != desiredHeight) && (tableLayout.GetRowSpan(control) == 1))
                    {
                        // The first change turns the auto-sized row into an absolute one, and the
                        // row keeps that fixed height until the next resize or rebuild.
                        if (tableLayout.RowStyles[pos.Row].SizeType != SizeType.Absolute)
                        {
                            tableLayout.RowStyles[pos.Row].SizeType = SizeType.Absolute;
                        }
                        tableLayout.RowStyles[pos.Row].Height = desiredHeight;
                    }
                }
            }
        }
    }
}
