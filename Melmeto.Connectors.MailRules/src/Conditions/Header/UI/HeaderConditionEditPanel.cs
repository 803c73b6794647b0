/*
 * Edits the list of header conditions held by a Text.Configuration and its any/all and ignore-case
 * flags. Each HeaderConditionItem in Configuration.Headers gets one HeaderConditionRow, whose four
 * controls sit in the shared scrolling Panel and write every edit straight back to that item. The
 * add button and each row's remove button change Configuration.Headers only; rows are rebuilt by
 * SynchronizeRows, which runs from Initialize, from UIFromConfiguration and whenever the owner
 * raises its content-changed event. Initialize must run first, because it builds the designer
 * controls, sets Panel and subscribes to the owner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Connectors.MailRules.Conditions.Header.Text;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Messaging.Mime;
using Melmeto.PolicyProcessingEngine;
using Operator = Melmeto.Connectors.MailRules.Conditions.Header.Text.Operator;

namespace Melmeto.Connectors.MailRules.Conditions.Header.UI
{
    /// <summary>
    /// Wraps one Operator so the combo box, which displays each item's ToString, shows readable
    /// text; values not listed in the switch show as "UNKNOWN".
    /// </summary>
    public class OperatorComboItem
    {
        public OperatorComboItem(Operator op)
        {
            Operator = op;
        }

        public Operator Operator { get; private set; }

        public override string ToString()
        {
            switch(Operator)
            {
                case Operator.StartsWith: return "starts with";
                case Operator.EndsWith: return "ends with";
                case Operator.Contains: return "contains";
                case Operator.DoesNotContain: return "does not contain";
                case Operator.IsEqualTo: return "is exactly";
                case Operator.IsPresent: return "is present";
                case Operator.IsNotPresent: return "is not present";
                default: return "UNKNOWN";
            }
        }
    }

    /// <summary>
    /// One editable line of the condition list: a remove button, a header-name box, an operator
    /// combo and a value box, all bound to a single HeaderConditionItem and added to the parent's
    /// Panel.
    /// </summary>
    public class HeaderConditionRow
    {
        /// <summary>
        /// Vertical step between rows: a row with index 2 in a frame whose top is 27 is placed at
        /// 27 + 2 * 28 = 83.
        /// </summary>
        const int RowHeight = 28;
        const int ControlMargin = 6;

        private ButtonX btnRemove = new ButtonX();
        private TextBoxX txtHeader = new TextBoxX();
        private ComboBoxEx cbOperator = new ComboBoxEx();
        /// <summary>
        /// Public because the panel's Initialize maps the Headers property to the first row's value
        /// box.
        /// </summary>
        public TextBoxX txtValue = new TextBoxX();

        public HeaderConditionRow(HeaderConditionEditPanel parent, HeaderConditionItem item)
        {
            Parent = parent;
            Item = item;
            ConfigureRow();
        }

        /// <summary>
        /// All four controls share one top, so the header box's bottom stands for the whole row.
        /// </summary>
        public int Bottom
        {
            get { return txtHeader.Bottom; }
        }

        public int Left
        {
            get
            {
                return btnRemove.Left;
            }
        }

        private void InitializeRemoveButton()
        {
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(20, 20);
            btnRemove.TabIndex = 0;
            btnRemove.Style = eDotNetBarStyle.Office2007;
            btnRemove.ColorTable = eButtonColor.OrangeWithBackground;
            btnRemove.Image = IconLibrary.ToSmallBitmap(Icons.Remove);
            btnRemove.FocusCuesEnabled = false;
            btnRemove.Margin = new Padding(0, 0, 0, 1);
            btnRemove.Click += new EventHandler(btnRemove_Click);
            btnRemove.Visible = true;
        }

        /// <summary>
        /// Each row builds its own suggestion list from the descriptions of every HeaderId value.
        /// </summary>
        private AutoCompleteStringCollection BuildAutoCompleteSource()
        {
            AutoCompleteStringCollection result = new AutoCompleteStringCollection();
            foreach(HeaderId id in Enum.GetValues(typeof (HeaderId)))
                result.Add(EnumDescriptionAttribute.GetDescription(id));
            return result;
        }

        private void InitializeHeaderTextBox()
        {
            txtHeader.Name = "txtHeader";
            txtHeader.Size = new Size(112, 20);
            txtHeader.TabIndex = 1;
            txtHeader.Margin = new Padding(0, 0, 0, 0);
            txtHeader.WatermarkText = "<Header Name>";
            txtHeader.Enabled = true;
            txtHeader.Border.Class = "TextBoxBorder";
            txtHeader.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            txtHeader.AutoCompleteSource = AutoCompleteSource.CustomSource;
            txtHeader.AutoCompleteCustomSource = BuildAutoCompleteSource();
            txtHeader.Visible = true;
            // The text is loaded before the TextChanged handler is attached, so filling the box
            // does not write back into Item.
            txtHeader.Text = Item.Header;
            txtHeader.TextChanged += new EventHandler(txtHeader_TextChanged);
        }

        /// <summary>
        /// Presence operators need no value: clearing the text here goes through
        /// txtValue_TextChanged once that handler is attached, so Item.Value is emptied too.
        /// </summary>
        private void CheckEnabling()
        {
            // do we need value textbox at all?  
            if(Item.Operator == Operator.IsPresent ||
               Item.Operator == Operator.IsNotPresent)
            {
                txtValue.Text = "";
                txtValue.Enabled = false;
            }
            else
            {
                txtValue.Enabled = true;
            }
        }

        private void InitializeOperatorCombo()
        {
            cbOperator.FormattingEnabled = true;
            cbOperator.Name = "cbOperator";
            cbOperator.Size = new Size(136, 180);
            cbOperator.Margin = new Padding(0, 0, 0, 0);
            cbOperator.TabIndex = 2;
            cbOperator.DropDownStyle = ComboBoxStyle.DropDownList;
            cbOperator.DropDownHeight = 300;
            cbOperator.DrawMode = DrawMode.OwnerDrawFixed;
            // Every Operator value is listed, and the one matching Item.Operator is selected
            // before the change handler is attached, so the initial selection is not written back;
            // if nothing matches, the combo stays unselected.
            foreach(Operator op in Enum.GetValues(typeof (Operator)))
            {
                OperatorComboItem comboItem = new OperatorComboItem(op);
                cbOperator.Items.Add(comboItem);
                if(op == Item.Operator)
                    cbOperator.SelectedItem = comboItem;
            }
            cbOperator.SelectedIndexChanged +=
                new EventHandler(cbOperator_SelectedIndexChanged);
        }

        private void InitializeValueTextBox()
        {
            txtValue.Name = "txtValue";
            txtValue.Size = new Size(112, 20);
            txtValue.TabIndex = 3;
            txtValue.Margin = new Padding(0, 0, 0, 0);
            txtValue.WatermarkText = "<Value>";
            txtValue.Enabled = true;
            txtValue.Border.Class = "TextBoxBorder";
            txtValue.Visible = true;
            txtValue.Text = Item.Value;
            txtValue.TextChanged += new EventHandler(txtValue_TextChanged);
        }

        private void txtValue_TextChanged(object sender, EventArgs e)
        {
            Item.Value = txtValue.Text;
        }

        /// <summary>
        /// Order matters: the initializers read Item, and CheckEnabling runs after the value box's
        /// handler exists so that a cleared value reaches Item.
        /// </summary>
        private void ConfigureRow()
        {
            InitializeRemoveButton();
            InitializeHeaderTextBox();
            InitializeOperatorCombo();
            InitializeValueTextBox();

            Parent.Panel.Controls.Add(btnRemove);
            Parent.Panel.Controls.Add(txtHeader);
            Parent.Panel.Controls.Add(cbOperator);
            Parent.Panel.Controls.Add(txtValue);

            txtHeader.Focus();
            CheckEnabling();
        }

        /// <summary>
        /// Copies the chosen operator into Item, then enables or clears the value box to suit it.
        /// </summary>
        private void cbOperator_SelectedIndexChanged(object sender, EventArgs e)
        {
            Item.Operator =
                ((OperatorComboItem) cbOperator.SelectedItem).Operator;
            CheckEnabling();
        }

        private void txtHeader_TextChanged(object sender, EventArgs e)
        {
            Item.Header = txtHeader.Text;
        }

        /// <summary>
        /// Only the configuration changes here; the controls stay until the next SynchronizeRows
        /// leaves this row at index -1 and LayoutRows disposes it.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            Parent.Configuration.Headers.Remove(Item);
        }

        /// <summary>
        /// Detaches and disposes all four controls; the row cannot be shown again afterwards.
        /// </summary>
        public void Remove()
        {
            Parent.Panel.Controls.Remove(btnRemove);
            Parent.Panel.Controls.Remove(txtHeader);
            Parent.Panel.Controls.Remove(cbOperator);
            Parent.Panel.Controls.Remove(txtValue);
            btnRemove.Dispose();
            txtHeader.Dispose();
            cbOperator.Dispose();
            txtValue.Dispose();
        }

        private int _rowIndex;

        #region Properties

        /// <summary>
        /// -1 marks a row whose item is gone; index 0 hides the remove button, so the first row
        /// cannot be removed through its own button.
        /// </summary>
        public int RowIndex
        {
            get { return _rowIndex; }
            set
            {
                _rowIndex = value;
                if(_rowIndex <= 0)
                    btnRemove.Visible = false;
                else
                    btnRemove.Visible = true;
            }
        }

        public HeaderConditionItem Item { get; private set; }

        public HeaderConditionEditPanel Parent { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Header and value boxes line up under the parent's labels, and the value box stretches to
        /// 20 pixels short of the frame's right edge: with Right 580 and lblValue.Left 311 its
        /// width is 249.
        /// </summary>
        public void Layout(Rectangle rFrame)
        {
            btnRemove.Location = new Point(rFrame.Left,
                                           rFrame.Top + (RowIndex)*RowHeight);
            txtHeader.Location = new Point(Parent.lblHeader.Left,
                                           btnRemove.Top);
            cbOperator.Location = new Point(txtHeader.Right + ControlMargin,
                                            btnRemove.Top);
            txtValue.Location = new Point(Parent.lblValue.Left,
                                          btnRemove.Top);
            txtValue.Width = rFrame.Right - txtValue.Left - 20;
        }

        #endregion
    }

    public class HeaderConditionEditPanel : PagePanel<Text.Configuration>
    {
        #region Properties

        private List<HeaderConditionRow> Rows
        {
            get { return _rows; }
        }

        #endregion

        #region Constructors

        public HeaderConditionEditPanel()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Discards stale rows, then positions the rest and puts the add button 8 pixels under the
        /// lowest row, aligned with the leftmost one.
        /// </summary>
        private void LayoutRows()
        {
            try
            {
                SuspendLayout();

                // Stale rows are collected first because Rows cannot be changed while the foreach
                // walks it.
                List<HeaderConditionRow> toRemove =
                    new List<HeaderConditionRow>();
                foreach(HeaderConditionRow row in Rows)
                {
                    if(row.RowIndex == -1)
                    {
                        toRemove.Add(row);
                        row.Remove();
                    }
                }
                foreach(HeaderConditionRow row in toRemove)
                    Rows.Remove(row);

                // The frame starts 10 pixels in and 4 below the header label; with a client width
                // of 590 and no vertical scrollbar its width is 570, and the scrollbar's width is
                // taken off when that bar is enabled.
                Rectangle r = new Rectangle(
                    10,
                    lblHeader.Bottom + 4,
                    ClientRectangle.Width - 20 -
                    // compensate for scrollbar:
                    (Panel.VerticalScroll.Enabled
                         ? SystemInformation.VerticalScrollBarWidth
                         : 0),
                    ClientRectangle.Height - 20
                    );
                int maxBottom = int.MinValue;
                int minLeft = int.MaxValue;
                foreach(HeaderConditionRow row in Rows)
                {
                    row.Layout(r);
                    maxBottom = Math.Max(maxBottom, row.Bottom);
                    minLeft = Math.Min(minLeft, row.Left);
                }
                btnAdd.Location = new Point(minLeft,
                                            maxBottom + 8);
            }
            finally
            {
                ResumeLayout(performLayout: true);
            }
        }

        /// <summary>
        /// Reconciles Rows with Configuration.Headers: every row is first marked -1, then each item
        /// either reuses the row whose Item equals it or gets a new row, and receives the next
        /// index in list order. Rows left at -1 are disposed by LayoutRows. Find returns the first
        /// match, so two items that compare equal map to the same row, which keeps the later index.
        /// </summary>
        private void SynchronizeRows()
        {
            int nextIndex = 0;
            foreach(HeaderConditionRow row in Rows)
                row.RowIndex = -1;

            foreach(HeaderConditionItem item in Configuration.Headers)
            {
                HeaderConditionRow row =
                    Rows.Find(delegate(HeaderConditionRow p)
                                  {
                                      return p.Item.Equals(item);
                                  }
                        );
                if(null == row)
                {
                    row = new HeaderConditionRow(this, item);
                    Rows.Add(row);
                }
                row.RowIndex = nextIndex;
                ++nextIndex;
            }
            // The second pass recomputes the frame using the scrollbar state that the first pass
            // may have changed.
            LayoutRows();
            LayoutRows();
        }

        /// <summary>
        /// The add button lives in Panel so it scrolls with the rows; Panel must already be set.
        /// </summary>
        private void InitializeAddButton()
        {
            btnAdd.Name = "btnRemove";
            btnAdd.Size = new Size(20, 20);
            btnAdd.Style = eDotNetBarStyle.Office2007;
            btnAdd.ColorTable = eButtonColor.OrangeWithBackground;
            btnAdd.Image = IconLibrary.ToSmallBitmap(Icons.Add);
            btnAdd.FocusCuesEnabled = false;
            btnAdd.Margin = new Padding(0, 0, 0, 0);
            btnAdd.Click += new EventHandler(btnAdd_Click);
            btnAdd.Visible = true;
            Panel.Controls.Add(btnAdd);
        }

        /// <summary>
        /// Only a blank item is added; its row appears when the rows are next synchronized.
        /// </summary>
        void btnAdd_Click(object sender, EventArgs e)
        {
            Configuration.Headers.Add(new HeaderConditionItem());
            Panel.ScrollControlIntoView(btnAdd);
            Panel.Refresh();
        }

#region UI Event Handlers

        /// <summary>
        /// Stops the owner from calling back into a panel whose handle is gone; removing a freshly
        /// built delegate works because delegates with the same target and method compare equal.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            Owner.PPEObjectContentChanged -=
                new PPEObject.PPEObjectContentChangedEventHandler(
                    Owner_PPEObjectContentChanged);
        }

#endregion

#endregion

        #region PagePanel<Text.Configuration> Implementation

        List<HeaderConditionRow> _rows = new List<HeaderConditionRow>();
        ButtonX btnAdd = new ButtonX();

        /// <summary>
        /// The designer controls must exist before Panel is assigned, and an empty header list gets
        /// one blank item so that Rows[0] exists when the Headers property is mapped to its value
        /// box below.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            InitializeComponent();
            if(UIInformation.IsLimitedDisplayCapabilities)
            {
                // On limited displays the transparent panel background is replaced with one solid
                // colour.
                panel.Style.BackColor1.Color = Color.FromArgb(194, 217, 247);
                panel.Style.BackColor2.Color = Color.FromArgb(194, 217, 247);
            }

            Panel = panel;

            if(Configuration.Headers.Count == 0)
                Configuration.Headers.Add(new HeaderConditionItem());
            
            InitializeAddButton();
            SizeChanged +=
                new EventHandler(HeaderConditionEditPanel_SizeChanged);
            Owner.PPEObjectContentChanged +=
                new PPEObject.PPEObjectContentChangedEventHandler(
                    Owner_PPEObjectContentChanged);
            SynchronizeRows();
            cbAny.CheckedChanged += new EventHandler(cbAny_CheckedChanged);
            cbIgnoreCase.CheckedChanged +=
                new EventHandler(cbIgnoreCase_CheckedChanged);
            PropertyControlMap[Header.Text.Configuration.PropertyNames.Headers] =
                Rows[0].txtValue;

            Panel.AutoScroll = true;
        }

        void cbIgnoreCase_CheckedChanged(object sender, EventArgs e)
        {
            Configuration.IgnoreCase = cbIgnoreCase.Checked;
        }

        void cbAny_CheckedChanged(object sender, EventArgs e)
        {
            // Checking "any" selects Or; unchecking it selects And.
            Configuration.Logic = cbAny.Checked ? Logic.Or : Logic.And;
        }

        /// <summary>
        /// Disables adding while the header list validates as Invalid; any other validity leaves
        /// the button enabled.
        /// </summary>
        private void CheckEnabling()
        {
            ValidationResult result =
                Configuration.ValidateHeaders(Configuration.Properties[
                                                  Header.Text.Configuration.
                                                      PropertyNames.Headers]);
            btnAdd.Enabled = result.Validity != Validity.Invalid;
        }

        void Owner_PPEObjectContentChanged(object sender, EventArgs args)
        {
            SynchronizeRows();
            CheckEnabling();
        }

        /// <summary>
        /// The panel keeps a 4-pixel inset and a fixed height of 294, and only its width follows
        /// the control, after which the rows are laid out again.
        /// </summary>
        void HeaderConditionEditPanel_SizeChanged(object sender, EventArgs e)
        {
            Panel.Location = new Point(4, 4);
            Panel.Width = Width - 8;
            Panel.Height = 294;
            LayoutRows();
        }

        /// <summary>
        /// Rows are rebuilt first, then the flags are pushed into the check boxes; setting Checked
        /// runs their handlers, which write the same values back.
        /// </summary>
        public override void UIFromConfiguration(UpdateHint hint)
        {
            SynchronizeRows();
            cbIgnoreCase.Checked = Configuration.IgnoreCase;
            cbAny.Checked = Configuration.Logic == Logic.Or;
            cbAll.Checked = Configuration.Logic == Logic.And;
            CheckEnabling();
        }

        /// <summary>
        /// The configuration under edit is the owner itself.
        /// </summary>
        public Text.Configuration Configuration
        {
            get
            {
                return Owner;
            }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner; }
        }

        /// <summary>
        /// Scrolling container for the rows and the add button; it is null until Initialize assigns
        /// it.
        /// </summary>
        public PanelEx Panel { get; private set; }

        public override string TabCaption
        {
            get
            {
                return "Message Headers";
            }
        }

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components;
        public Label lblHeader;
        public Label lblValue;
        private MelmetoCheckBoxX cbAll;
        private MelmetoCheckBoxX cbAny;
        private CheckBoxX cbIgnoreCase;
        public PanelEx panel;

        /// <summary>
        /// Releases designer components when disposing, then lets the base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The two labels sit inside panel so that rows can align to their Left edges, while the
        /// three check boxes stay on the outer control, anchored to the bottom-left below panel.
        /// </summary>
        private void InitializeComponent()
        {
            lblHeader = new Label();
            lblValue = new Label();
            panel = new PanelEx();
            cbAny = new MelmetoCheckBoxX();
            cbAll = new MelmetoCheckBoxX();
            cbIgnoreCase = new CheckBoxX();
            panel.SuspendLayout();
            SuspendLayout();
            // 
            // lblHeader
            // 
            lblHeader.AutoSize = true;
            lblHeader.Location = new Point(52, 7);
            lblHeader.Name = "lblHeader";
            lblHeader.Size = new Size(42, 13);
            lblHeader.TabIndex = 0;
            lblHeader.Text = "Header";
            // 
            // lblValue
            // 
            lblValue.AutoSize = true;
            lblValue.Location = new Point(311, 8);
            lblValue.Name = "lblValue";
            lblValue.Size = new Size(34, 13);
            lblValue.TabIndex = 1;
            lblValue.Text = "Value";
            // 
            // panel
            // 
            panel.CanvasColor = SystemColors.Control;
            panel.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            panel.Controls.Add(lblValue);
            panel.Controls.Add(lblHeader);
            panel.Location = new Point(8, 4);
            panel.Name = "panel";
            panel.Size = new Size(547, 292);
            panel.Style.Alignment = StringAlignment.Center;
            panel.Style.BackColor1.Color = Color.Transparent;
            panel.Style.BackColor2.Color = Color.Transparent;
            panel.Style.Border = eBorderType.SingleLine;
            panel.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            panel.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            panel.Style.GradientAngle = 90;
            panel.TabIndex = 0;
            // 
            // cbAny
            // 
            cbAny.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cbAny.AntiAlias = false;
            cbAny.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            cbAny.Location = new Point(12, 342);
            cbAny.Name = "cbAny";
            cbAny.RadioGroup = null;
            cbAny.Size = new Size(250, 19);
            cbAny.TabIndex = 2;
            cbAny.TabStop = false;
            cbAny.Text = "Policy applies when any condition is met";
            cbAny.TextColor = SystemColors.WindowText;
            // 
            // cbAll
            // 
            cbAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cbAll.AntiAlias = false;
            cbAll.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            cbAll.Location = new Point(12, 320);
            cbAll.Margin = new Padding(0);
            cbAll.Name = "cbAll";
            cbAll.RadioGroup = null;
            cbAll.Size = new Size(250, 19);
            cbAll.TabIndex = 1;
            cbAll.TabStop = false;
            cbAll.Text = "Policy applies when all conditions are met";
            cbAll.TextColor = SystemColors.WindowText;
            // 
            // cbIgnoreCase
            // 
            cbIgnoreCase.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cbIgnoreCase.AntiAlias = false;
            cbIgnoreCase.Location = new Point(272, 320);
            cbIgnoreCase.Margin = new Padding(0);
            cbIgnoreCase.Name = "cbIgnoreCase";
            cbIgnoreCase.Size = new Size(210, 19);
            cbIgnoreCase.TabIndex = 3;
            cbIgnoreCase.Text = "Ignore Case";
            cbIgnoreCase.TextColor = SystemColors.WindowText;
            // 
            // HeaderConditionEditPanel
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel);
            Controls.Add(cbAny);
            Controls.Add(cbAll);
            Controls.Add(cbIgnoreCase);
            Name = "HeaderConditionEditPanel";
            Size = new Size(590, 363);
            panel.ResumeLayout(false);
            panel.PerformLayout();
            ResumeLayout(false);

        }

#endregion
    }
}
