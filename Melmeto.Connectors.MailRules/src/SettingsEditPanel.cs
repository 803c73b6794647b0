/*
 * Edits the connector's settings object from a property page: the enabled flag, two categorizer
 * cache limits, the list of handled message classes and whether unhandled ones are shown.
 * UIFromConfiguration copies the settings into the controls, and control event handlers write each
 * change straight back to the Settings instance returned through PanelOwner. The message class
 * list box is the working copy. Every add, edit or delete rebuilds the settings collection from it
 * through ItemsChanged, which also flags that property as modified. Initialize must run first,
 * because it builds the controls and hooks the value and selection handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.Editors;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules
{
    public class SettingsEditPanel : PagePanel<Connector>
    {
        private IContainer components;
        private IconLabel lblGeneral;
        private CheckBoxX cbEnabled;
        private ButtonX btnAdvanced;
        private IconLabel adCacheLabel;
        private Label lblSize;
        private Label lblDuration;
        private Label lblResults;
        private Label lblMinutes;
        private IntegerInput cacheSize;
        private IntegerInput cacheDuration;
        private IconLabel lblMessageClasses;
        private ListBox lbMessageClasses;
        private ButtonX btnAdd;
        private ButtonX btnEdit;
        private ButtonX btnDelete;
        private CheckBoxX cbShowMessageClasses;
        private PanelEx listHostPanel;

        /// <summary>
        /// PanelOwner is typed as PPEObject, so the `as` cast yields null if the owner's settings
        /// are not a Settings instance.
        /// </summary>
        private Settings Settings
        {
            get { return PanelOwner as Settings; }
        }

        public override string TabCaption
        {
            get { return "Settings"; }
        }

        public override Icon Icon
        {
            get { return Console.Resources.Icons.Settings; }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner.Settings; }
        }

        public override string WizardTitle
        {
            get { return TabCaption; }
        }

        public override void Initialize()
        {
            InitializeComponent();

            lblGeneral.Image = IconLibrary.ToSmallBitmap(Console.Resources.Icons.Preferences);
            lblMessageClasses.Image = IconLibrary.ToSmallBitmap(Resources.Icons.HandledMessageClass);
            adCacheLabel.Image = IconLibrary.ToSmallBitmap(Resources.Icons.Battery);

            // Registers controls against setting property names in the base page's map. The two
            // cache settings are tied to their unit labels rather than to the numeric inputs.
            PropertyControlMap[ConnectorSettings.PropertyNames.Enabled] = cbEnabled;

            PropertyControlMap[Settings.PropertyNames.CategorizerCacheDuration] = lblMinutes;
            PropertyControlMap[Settings.PropertyNames.CategorizerCacheSize] = lblResults;

            // These handlers are attached here, after InitializeComponent, because the designer
            // code does not wire them. The list's selection handler is attached the same way.
            cacheSize.ValueChanged += cacheSize_ValueChanged;
            cacheDuration.ValueChanged += cacheDuration_ValueChanged;

            lbMessageClasses.SelectedIndexChanged += lbMessageClasses_SelectedIndexChanged;

            // Replaces the designer's fixed caption with the text supplied by the settings'
            // resources.
            cbEnabled.Text = Owner.Settings.Resources.EnabledLabel;
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            cbEnabled.Checked = Settings.Enabled;

            cacheDuration.Value = Settings.CategorizerCacheDuration;
            cacheSize.Value = Settings.CategorizerCacheSize;
            // The list is refilled before CheckEnabling runs, so the button states follow the new
            // selection.
            FillHandledMessageClasses();
            cbShowMessageClasses.Checked = Settings.ShowUnhandledMessageClasses;

            CheckEnabling();
        }

        private void ItemsChanged()
        {
            // Rebuilds the settings collection wholesale from the list box, so the list's order
            // and contents become the stored ones. The property is then flagged as modified
            // explicitly.
            Settings.HandledMessageClasses.Clear();
            foreach (string s in lbMessageClasses.Items)
            {
                Settings.HandledMessageClasses.Add(s);
            }

            Settings.TriggerUpdate();
            Settings.Properties[Settings.PropertyNames.HandledMessageClasses].Modified = true;

            CheckEnabling();
        }

        private void FillHandledMessageClasses()
        {
            lbMessageClasses.Items.Clear();
            foreach (string s in Settings.HandledMessageClasses)
            {
                lbMessageClasses.Items.Add(s);
            }
            // Selects the last entry. On an empty list Count - 1 is -1, which leaves nothing
            // selected and so disables Edit and Delete.
            lbMessageClasses.SelectedIndex = lbMessageClasses.Items.Count - 1;
        }

        private static TabbedForm<Connector> CreateAdvancedSettingsForm(Connector connector)
        {
            // Builds a dialog holding the fault tolerance and diagnostics pages for the given
            // connector, with ClonePanelOwner set on each page.
            var form = new TabbedForm<Connector>
                           {
                               FormOwner = connector,
                               Text = Strings.captionAdvancedSettings
                           };

            form.Panels.Add(new FaultToleranceSettingsPanel
                                {
                                    ClonePanelOwner = true
                                });

            form.Panels.Add(new DiagnosticsSettingsPanel
                                {
                                    ClonePanelOwner = true
                                });

            return form;
        }

        private void ShowAdvancedSettings()
        {
            // The form is disposed once the modal dialog closes.
            using (TabbedForm<Connector> advCfg = CreateAdvancedSettingsForm(Owner))
                advCfg.ShowDialog(this);
        }

        /// <summary>
        /// Shows the message class dialog seeded with initializer (empty for Add, the current text
        /// for Edit) and applies its result to the list box. All comparisons ignore case.
        /// </summary>
        private void UpdateList(string initializer, bool edit)
        {
            // Captured before the dialog opens because the selection changes below would move it;
            // the Edit path uses it to find the entry being replaced.
            var initialSelectedIndex = lbMessageClasses.SelectedIndex;

            using (MessageClassEditForm editItemForm = new MessageClassEditForm())
            {
                editItemForm.MessageClass = initializer;

                if (editItemForm.ShowDialog() == DialogResult.OK)
                {
                    string messageClass = editItemForm.MessageClass;

                    // Nothing changes when the result matches the starting text ignoring case. An
                    // Add with an empty entry is dropped, and renaming IPM.Note to ipm.note is
                    // ignored.
                    if (string.Compare(messageClass, initializer, true) != 0)
                    {
                        //Check if item exist
                        bool exist = false;
                        for (int i = 0; i < lbMessageClasses.Items.Count; ++i)
                        {
                            // A duplicate is not inserted. The existing entry is selected instead,
                            // and on Edit the original entry is removed so only one copy remains.
                            if (string.Compare(messageClass, (string)lbMessageClasses.Items[i], true) == 0)
                            {
                                //Item already exist in the list
                                lbMessageClasses.SelectedItems.Clear();
                                lbMessageClasses.SelectedIndex = i;

                                if (edit)
                                {
                                    lbMessageClasses.Items.RemoveAt(initialSelectedIndex);
                                }

                                exist = true;
                                break;
                            }
                        }

                        if (!exist)
                        {
                            //It's a new item
                            if (edit)
                            {
                                // Edit replaces the text in place, so the entry keeps its
                                // position.
                                lbMessageClasses.Items[initialSelectedIndex] = messageClass;
                                lbMessageClasses.SelectedItems.Clear();
                                lbMessageClasses.SelectedIndex = initialSelectedIndex;
                            }
                            else
                            {
                                lbMessageClasses.Items.Add(messageClass);
                                lbMessageClasses.SelectedItems.Clear();
                                lbMessageClasses.SelectedIndex = lbMessageClasses.Items.Count - 1;
                            }
                        }

                        // Runs on both the duplicate path and the new-item path, pushing the list
                        // into the settings.
                        ItemsChanged();
                    }
                }
            }
        }

        private void CheckEnabling()
        {
            // The list allows extended multi-selection, so Edit needs exactly one selected item
            // while Delete accepts any number.
            btnEdit.Enabled = lbMessageClasses.SelectedItems.Count == 1;
            btnDelete.Enabled = lbMessageClasses.SelectedItems.Count > 0;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            UpdateList(string.Empty, false);
        }

        private void cbEnabled_CheckedChanged(object sender, EventArgs e)
        {
            Settings.Enabled = cbEnabled.Checked;
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                // SelectedIndex is the lowest selected index. A double-click on the list also
                // routes here, without the button's enabled check.
                int selectedIndex = lbMessageClasses.SelectedIndex;
                if (selectedIndex != -1)
                {
                    UpdateList((string)lbMessageClasses.Items[selectedIndex], true);
                }
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            using (new WaitCursor())
            {
                int firstSelectedIndex = lbMessageClasses.SelectedIndex;
                if (firstSelectedIndex != -1)
                {
                    if (MessageBox.Show("Are you sure that you want to delete the selected item(s)?", "Delete Item(s)", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        using (new WaitCursor())
                        {
                            // Each RemoveAt also drops that item from SelectedIndices, so the loop
                            // keeps removing the first selected item until none remain, tracking
                            // the lowest removed position.
                            while (lbMessageClasses.SelectedIndices.Count > 0)
                            {
                                firstSelectedIndex = Math.Min(firstSelectedIndex, lbMessageClasses.SelectedIndices[0]);
                                lbMessageClasses.Items.RemoveAt(lbMessageClasses.SelectedIndices[0]);
                            }

                            if (lbMessageClasses.Items.Count > 0)
                            {
                                // Selects the item that moved into the lowest removed position, or
                                // the last item if the deletion reached the end. Example: with A,
                                // B, C, D and B, D selected, the list becomes A, C, and index
                                // min(1, 1) = 1 selects C.
                                lbMessageClasses.SelectedIndex = Math.Min(firstSelectedIndex, lbMessageClasses.Items.Count - 1);
                            }

                            ItemsChanged();
                        }
                    }
                }
            }
        }

        private void cbShowMessageClasses_CheckedChanged(object sender, EventArgs e)
        {
            Settings.ShowUnhandledMessageClasses = cbShowMessageClasses.Checked;
        }

        private void lbMessageClasses_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            btnEdit_Click(btnEdit, new EventArgs());
        }

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            ShowAdvancedSettings();
        }

        private void cacheSize_ValueChanged(object sender, EventArgs e)
        {
            Settings.CategorizerCacheSize = cacheSize.Value;
        }

        private void lbMessageClasses_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckEnabling();
        }

        private void cacheDuration_ValueChanged(object sender, EventArgs e)
        {
            Settings.CategorizerCacheDuration = cacheDuration.Value;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Lays out the page. The cache size input is bounded to 0..250000, the duration input to
        /// 0..5000, and the list uses MultiExtended selection. The Enabled checkbox text set here
        /// is overwritten in Initialize.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbEnabled = new CheckBoxX();
            this.lblGeneral = new IconLabel();
            this.btnAdvanced = new ButtonX();
            this.adCacheLabel = new IconLabel();
            this.lblSize = new Label();
            this.lblDuration = new Label();
            this.lblResults = new Label();
            this.lblMinutes = new Label();
            this.cacheSize = new IntegerInput();
            this.cacheDuration = new IntegerInput();
            this.lblMessageClasses = new IconLabel();
            this.lbMessageClasses = new ListBox();
            this.btnAdd = new ButtonX();
            this.btnEdit = new ButtonX();
            this.btnDelete = new ButtonX();
            this.cbShowMessageClasses = new CheckBoxX();
            this.listHostPanel = new PanelEx();
            ((System.ComponentModel.ISupportInitialize)(this.cacheSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cacheDuration)).BeginInit();
            this.listHostPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbEnabled
            // 
            this.cbEnabled.AntiAlias = false;
            this.cbEnabled.Location = new System.Drawing.Point(23, 24);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(185, 23);
            this.cbEnabled.TabIndex = 1;
            this.cbEnabled.Text = "Enable Mail Disclaimers Policies";
            this.cbEnabled.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.cbEnabled_CheckedChanged);
            // 
            // lblGeneral
            // 
            this.lblGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lblGeneral.Location = new System.Drawing.Point(3, 0);
            this.lblGeneral.Name = "lblGeneral";
            this.lblGeneral.Size = new System.Drawing.Size(437, 23);
            this.lblGeneral.TabIndex = 0;
            this.lblGeneral.Text = "General";
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAdvanced.ColorTable = Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnAdvanced.Location = new System.Drawing.Point(23, 384);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(75, 23);
            this.btnAdvanced.TabIndex = 2;
            this.btnAdvanced.Text = "Advanced";
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // adCacheLabel
            // 
            this.adCacheLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.adCacheLabel.Location = new System.Drawing.Point(3, 53);
            this.adCacheLabel.Name = "adCacheLabel";
            this.adCacheLabel.Size = new System.Drawing.Size(437, 23);
            this.adCacheLabel.TabIndex = 0;
            this.adCacheLabel.Text = "Active Directory Cache";
            // 
            // lblSize
            // 
            this.lblSize.AutoSize = true;
            this.lblSize.Location = new System.Drawing.Point(23, 83);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(75, 13);
            this.lblSize.TabIndex = 3;
            this.lblSize.Text = "Cache the last";
            // 
            // lblDuration
            // 
            this.lblDuration.AutoSize = true;
            this.lblDuration.Location = new System.Drawing.Point(23, 108);
            this.lblDuration.Name = "lblDuration";
            this.lblDuration.Size = new System.Drawing.Size(89, 13);
            this.lblDuration.TabIndex = 3;
            this.lblDuration.Text = "Cache results for ";
            // 
            // lblResults
            // 
            this.lblResults.AutoSize = true;
            this.lblResults.Location = new System.Drawing.Point(173, 83);
            this.lblResults.Name = "lblResults";
            this.lblResults.Size = new System.Drawing.Size(37, 13);
            this.lblResults.TabIndex = 3;
            this.lblResults.Text = "results";
            // 
            // lblMinutes
            // 
            this.lblMinutes.AutoSize = true;
            this.lblMinutes.Location = new System.Drawing.Point(173, 108);
            this.lblMinutes.Name = "lblMinutes";
            this.lblMinutes.Size = new System.Drawing.Size(43, 13);
            this.lblMinutes.TabIndex = 3;
            this.lblMinutes.Text = "minutes";
            // 
            // cacheSize
            // 
            this.cacheSize.BackgroundStyle.Class = "DateTimeInputBackground";
            this.cacheSize.Location = new System.Drawing.Point(116, 78);
            this.cacheSize.MaxValue = 250000;
            this.cacheSize.MinValue = 0;
            this.cacheSize.Name = "cacheSize";
            this.cacheSize.ShowUpDown = true;
            this.cacheSize.Size = new System.Drawing.Size(55, 20);
            this.cacheSize.TabIndex = 5;
            // 
            // cacheDuration
            // 
            this.cacheDuration.BackgroundStyle.Class = "DateTimeInputBackground";
            this.cacheDuration.Location = new System.Drawing.Point(116, 105);
            this.cacheDuration.MaxValue = 5000;
            this.cacheDuration.MinValue = 0;
            this.cacheDuration.Name = "cacheDuration";
            this.cacheDuration.ShowUpDown = true;
            this.cacheDuration.Size = new System.Drawing.Size(55, 20);
            this.cacheDuration.TabIndex = 6;
            // 
            // lblMessageClasses
            // 
            this.lblMessageClasses.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lblMessageClasses.Location = new System.Drawing.Point(3, 144);
            this.lblMessageClasses.Name = "lblMessageClasses";
            this.lblMessageClasses.Size = new System.Drawing.Size(437, 23);
            this.lblMessageClasses.TabIndex = 0;
            this.lblMessageClasses.Text = "Handled Message Classes";
            // 
            // lbMessageClasses
            // 
            this.lbMessageClasses.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbMessageClasses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbMessageClasses.FormattingEnabled = true;
            this.lbMessageClasses.Location = new System.Drawing.Point(1, 1);
            this.lbMessageClasses.Name = "lbMessageClasses";
            this.lbMessageClasses.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbMessageClasses.Size = new System.Drawing.Size(334, 156);
            this.lbMessageClasses.TabIndex = 7;
            this.lbMessageClasses.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbMessageClasses_MouseDoubleClick);
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top)));
            this.btnAdd.ColorTable = Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnAdd.Location = new System.Drawing.Point(365, 172);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 8;
            this.btnAdd.Text = "Add...";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top)));
            this.btnEdit.ColorTable = Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnEdit.Location = new System.Drawing.Point(365, 202);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 23);
            this.btnEdit.TabIndex = 9;
            this.btnEdit.Text = "Edit...";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top)));
            this.btnDelete.ColorTable = Common.UI.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnDelete.Location = new System.Drawing.Point(365, 232);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 10;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // cbShowMessageClasses
            // 
            this.cbShowMessageClasses.Location = new System.Drawing.Point(23, 341);
            this.cbShowMessageClasses.Name = "cbShowMessageClasses";
            this.cbShowMessageClasses.Size = new System.Drawing.Size(236, 23);
            this.cbShowMessageClasses.TabIndex = 11;
            this.cbShowMessageClasses.Text = "Show unhandled messages in Status view";
            this.cbShowMessageClasses.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbShowMessageClasses.CheckedChanged += new System.EventHandler(this.cbShowMessageClasses_CheckedChanged);
            // 
            // listHostPanel
            // 
            this.listHostPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.listHostPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.listHostPanel.ColorSchemeStyle = Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            this.listHostPanel.Controls.Add(this.lbMessageClasses);
            this.listHostPanel.Location = new System.Drawing.Point(23, 172);
            this.listHostPanel.Name = "listHostPanel";
            this.listHostPanel.Padding = new System.Windows.Forms.Padding(1);
            this.listHostPanel.Size = new System.Drawing.Size(336, 160);
            // 
            // 
            // 
            this.listHostPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.listHostPanel.Style.BackColor1.Color = System.Drawing.SystemColors.Window;
            this.listHostPanel.Style.BackColor2.Color = System.Drawing.SystemColors.Window;
            this.listHostPanel.Style.Border = Common.UI.DotNetBar.eBorderType.Etched;
            this.listHostPanel.Style.BorderColor.ColorSchemePart = Common.UI.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.listHostPanel.Style.ForeColor.ColorSchemePart = Common.UI.DotNetBar.eColorSchemePart.ItemText;
            this.listHostPanel.Style.GradientAngle = 90;
            this.listHostPanel.TabIndex = 12;
            // 
            // SettingsEditPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listHostPanel);
            this.Controls.Add(this.cbShowMessageClasses);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.cacheDuration);
            this.Controls.Add(this.cacheSize);
            this.Controls.Add(this.lblDuration);
            this.Controls.Add(this.lblMinutes);
            this.Controls.Add(this.lblResults);
            this.Controls.Add(this.lblSize);
            this.Controls.Add(this.btnAdvanced);
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.lblMessageClasses);
            this.Controls.Add(this.adCacheLabel);
            this.Controls.Add(this.lblGeneral);
            this.Name = "SettingsEditPanel";
            this.Size = new System.Drawing.Size(444, 413);
            ((System.ComponentModel.ISupportInitialize)(this.cacheSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cacheDuration)).EndInit();
            this.listHostPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
