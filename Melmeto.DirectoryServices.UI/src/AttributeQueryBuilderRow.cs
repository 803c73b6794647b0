/*
 * Builds one editable row of a directory query editor inside a TableLayoutPanel and turns its
 * selections into an LDAP filter fragment. Each standard row places a remove button, an Add/Remove
 * choice, an attribute combo, an operator combo and an operand box in columns 0 to 6 of its panel
 * row, and the Filter property reads them back. Control changes are passed to the owner as
 * RemoveRow, ValidityChange and SenseChange events that carry the row number. An adder-row
 * subclass uses only the button and raises AddNewRow. A shared "More..." helper lets the user pick
 * extra attributes and inserts them into every combo registered with it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Melmeto.DirectoryServices.UI
{
	/// <summary>
	/// One condition line of the query builder; it only creates and places the controls, and the
	/// owner decides what to do when its events fire.
	/// </summary>
	public class AttributeQueryBuilderRow 
	{
        // Define the event.
        public delegate void RemoveRowEventHandler(object sender, AttributeQueryBuilderRowEventArgs args);
        /// <summary>
        /// Raised for any edit that can change whether the row is complete: attribute, operator,
        /// operand text or resolver status.
        /// </summary>
        public delegate void ValidityChangeEventHandler(object sender, AttributeQueryBuilderRowEventArgs args);
        /// <summary>
        /// Carries the row number together with the Add/Remove choice that is now selected.
        /// </summary>
        public delegate void SenseChangeEventHandler(object sender, AttributeQueryBuilderRowSenseChangeEventArgs args);
        
        // Events that gets raised when user is removing this row.
        public event RemoveRowEventHandler RemoveRow;
        /// <summary>
        /// Subscribers should re-read Valid or Filter, since the event carries only the row number.
        /// </summary>
        public event ValidityChangeEventHandler ValidityChange;
        /// <summary>
        /// Fired only from the Add/Remove combo's selection handler, which is attached after its
        /// initial selection is set.
        /// </summary>
        public event SenseChangeEventHandler SenseChange;

        /// <summary>
        /// Shared with the adder subclass, which uses this same button as its add button.
        /// </summary>
        protected Melmeto.Common.UI.DotNetBar.ButtonX _btnRemoveRow = new Melmeto.Common.UI.DotNetBar.ButtonX();
        protected Label _lblThen = new Label();
        protected Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx _cbAddRemove = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
        protected Label _lblUsersWhere = new Label();
        protected Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx _cbADField = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
        protected Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx _cbComparator = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
        protected Melmeto.Common.UI.DotNetBar.Controls.TextBoxX _txtOperand = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
        /// <summary>
        /// Set up and enabled like the text box, but only the text box is added to the panel by
        /// ShowCorrectOperandControl.
        /// </summary>
        protected DirectoryEntryResolver _drOperand = new DirectoryEntryResolver();

        /// <summary>
        /// Each entry pairs display text with a format string in which {0} is the attribute name
        /// and {1} the operand; for example "starts with" on cn with Smi gives (cn=Smi*). The unary
        /// entries use only {0}.
        /// </summary>
        private AttributeQueryOperator[] _operators = new AttributeQueryOperator[]{
            new AttributeQueryOperator("equals", "({0}={1})"),
            new AttributeQueryOperator("does not equal", "(!({0}={1}))"),
            new AttributeQueryOperator("starts with", "({0}={1}*)"),
            new AttributeQueryOperator("does not start with", "(!({0}={1}*))"),
            new AttributeQueryOperator("ends with", "({0}=*{1})"),
            new AttributeQueryOperator("does not end with", "(!({0}=*{1}))"),
            new AttributeQueryOperator("contains", "({0}=*{1}*)"),
            new AttributeQueryOperator("does not contain", "(!({0}=*{1}*))"),
            new AttributeQueryOperator("is less than", "({0}<{1})"),
            new AttributeQueryOperator("is less than or equal to", "({0}<={1})"),
            new AttributeQueryOperator("is greater than", "({0}>{1})"),
            new AttributeQueryOperator("is greater than or equal to", "({0}>={1})"),
            new AttributeQueryUnaryOperator("is present", "({0}=*)"),
            new AttributeQueryUnaryOperator("is not present", "(!({0}=*))")
        };

        /// <summary>
        /// Static, so every row reads the same property list when it fills its attribute combo.
        /// </summary>
        private static AttributeQueryPropertyList _properties = new AttributeQueryPropertyList();

        /// <summary>
        /// Leaves the panel null and adds no controls; the adder subclass relies on it and sets
        /// _panel and _row itself.
        /// </summary>
        public AttributeQueryBuilderRow()
        {
        }

        /// <summary>
        /// The panel needs at least seven columns, because the controls go into columns 0 to 6 of
        /// the given row.
        /// </summary>
        public AttributeQueryBuilderRow(TableLayoutPanel panel, int row)
        {
            _panel = panel;
            Row = row;

            _btnRemoveRow.Location = new System.Drawing.Point(0, 0);
            _btnRemoveRow.Name = "pushButton1";
            _btnRemoveRow.Size = new System.Drawing.Size(20, 20);
            _btnRemoveRow.TabIndex = 3;
            _btnRemoveRow.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Office2007;
            _btnRemoveRow.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
            _btnRemoveRow.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Resources.Icons.Remove);
            _btnRemoveRow.FocusCuesEnabled = false;
            _btnRemoveRow.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            _btnRemoveRow.Click += new System.EventHandler(_btnRemoveRow_Click);
            // 
            // label2
            // 
            _lblThen.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom));
            _lblThen.AutoSize = true;
            _lblThen.Location = new System.Drawing.Point(20, 10);
            _lblThen.Margin = new System.Windows.Forms.Padding(0);
            _lblThen.Name = "label2";
            _lblThen.Size = new System.Drawing.Size(28, 27);
            _lblThen.TabIndex = 1;
            _lblThen.Text = "then";
            _lblThen.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox1
            // 
            _cbAddRemove.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)); 
            _cbAddRemove.FormattingEnabled = true;
            _cbAddRemove.Items.AddRange(new object[] {
            "Add",
            "Remove"});
            _cbAddRemove.Location = new System.Drawing.Point(48, 0);
            _cbAddRemove.Name = "comboBox1";
            _cbAddRemove.Size = new System.Drawing.Size(80, 21);
            _cbAddRemove.TabIndex = 2;
            _cbAddRemove.Margin = new System.Windows.Forms.Padding(1, 0, 0, 1);
            _cbAddRemove.ForeColor = System.Drawing.Color.Blue;
            _cbAddRemove.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            // Set before the handler is attached at the end of this block, so building the row
            // raises no SenseChange.
            _cbAddRemove.SelectedIndex = 0;
            _cbAddRemove.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList; 
            _cbAddRemove.SelectedIndexChanged += new System.EventHandler(_cbAddRemove_SelectedIndexChanged);
            // 
            // label3
            // 
            _lblUsersWhere.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom));
            _lblUsersWhere.AutoSize = true;
            _lblUsersWhere.Location = new System.Drawing.Point(128, 0);
            _lblUsersWhere.Margin = new System.Windows.Forms.Padding(0);
            _lblUsersWhere.Name = "label3";
            _lblUsersWhere.Size = new System.Drawing.Size(64, 27);
            _lblUsersWhere.TabIndex = 4;
            _lblUsersWhere.Text = "users where";
            _lblUsersWhere.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox2
            // 
            _cbADField.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
            _cbADField.FormattingEnabled = true;
            _cbADField.Location = new System.Drawing.Point(192, 0);
            _cbADField.Name = "comboBox2";
            _cbADField.Size = new System.Drawing.Size(111, 180);
            _cbADField.TabIndex = 5;
            _cbADField.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);  
            _cbADField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _cbADField.DropDownHeight = 300;
           
            _cbADField.ForeColor = System.Drawing.Color.Green;
            _cbADField.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            // The placeholder is a plain string, so the "as AttributeQueryProperty" casts give
            // null and Valid stays false until a real attribute is picked.
            _cbADField.Items.Add("(select)");
            // Selected while "(select)" is still the only item, before the shared properties are
            // appended.
            _cbADField.SelectedIndex = 0;
            foreach (AttributeQueryProperty prop in _properties.Properties)
                _cbADField.Items.Add(prop);
            _cbADField.SelectedIndexChanged += new System.EventHandler(_cbADField_SelectedIndexChanged);
            // 
            // comboBox3
            // 
            _cbComparator.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
            _cbComparator.FormattingEnabled = true;
            _cbComparator.Location = new System.Drawing.Point(303, 0);
            _cbComparator.Name = "comboBox3";
            _cbComparator.Size = new System.Drawing.Size(180, 180);
            _cbComparator.TabIndex = 6;
            _cbComparator.Margin = new System.Windows.Forms.Padding(2, 0, 0, 1);
            _cbComparator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _cbComparator.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;     
            _cbComparator.ForeColor = System.Drawing.Color.Blue; 
            // Same placeholder technique as the attribute combo; the operator objects are appended
            // after it.
            _cbComparator.Items.Add("(select)");
            _cbComparator.DropDownHeight = 300;

            foreach (AttributeQueryOperator op in _operators)
                _cbComparator.Items.Add(op);

            // Set before the handler is attached, so construction raises no ValidityChange.
            _cbComparator.SelectedIndex = 0;
            _cbComparator.SelectedIndexChanged += new System.EventHandler(_cbComparator_SelectedIndexChanged);
            // 
            // TextBox1
            // 
            _txtOperand.Location = new System.Drawing.Point(414, 0);
            _txtOperand.Name = "TextBox1";
            _txtOperand.Size = new System.Drawing.Size(112, 21);
            _txtOperand.TabIndex = 7;
            _txtOperand.Margin = new System.Windows.Forms.Padding(2, 0, 0, 1);
            _txtOperand.ForeColor = System.Drawing.Color.Red;

            _txtOperand.WatermarkText = "<enter data>";
            // Stays disabled until CheckOperandEnabling finds an attribute and a binary operator
            // selected.
            _txtOperand.Enabled = false;
            _txtOperand.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));    
                         
            _txtOperand.Border.Class = "TextBoxBorder";
                       
            _txtOperand.TextChanged += new EventHandler(_txtOperand_TextChanged);

            _drOperand.Location = new System.Drawing.Point(414, 0);
            _drOperand.Name = "Directory Resolver";
            _drOperand.Size = new System.Drawing.Size(112, 21);
            _drOperand.TabIndex = 7;
            _drOperand.Margin = new System.Windows.Forms.Padding(2, 0, 0, 1);
            _drOperand.ForeColor = System.Drawing.Color.Red;
            _drOperand.Enabled = false;
            _drOperand.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));    
                         
            // Narrows the resolver's search to entries that have a distinguished name and asks for
            // that attribute, which Filter later reads as its first value.
            _drOperand.DirectoryEntryResolution.Filter = "(distinguishedname=*)";
            _drOperand.DirectoryEntryResolution.RequiredProperties.Add(DirectoryAttributes.DistinguishedName);
                       
            // A change in resolution status is reported as a validity change, just like a text
            // edit.
            _drOperand.DirectoryEntryResolution.ResolutionStatusChange += new DirectoryEntryResolution.ResolutionStatusChangeHandler(DirectoryEntryResolution_ResolutionStatusChange);

            // Each row adds one panel row. The Suspend/Resume pair batches the control additions
            // into a single layout pass.
            panel.RowCount += 1;
            panel.SuspendLayout();
            panel.Controls.Add(_btnRemoveRow, 0, Row);
            panel.Controls.Add(_lblThen, 1, Row);
            panel.Controls.Add(_cbAddRemove, 2, Row);
            panel.Controls.Add(_lblUsersWhere, 3, Row);
            panel.Controls.Add(_cbADField, 4, Row);
            panel.Controls.Add(_cbComparator, 5, Row);
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // Puts the operand control into column 6; it is the only control not added directly
            // above.
            ShowCorrectOperandControl();
            panel.ResumeLayout();
        }

        void _txtOperand_TextChanged(object sender, EventArgs e)
        {
            if (ValidityChange != null)
                ValidityChange(this, new AttributeQueryBuilderRowEventArgs(Row));
        }     

        void DirectoryEntryResolution_ResolutionStatusChange(object sender, EventArgs args)
        {
            if (ValidityChange != null)
                ValidityChange(this, new AttributeQueryBuilderRowEventArgs(Row));
        }
      
        /// <summary>
        /// Only raises the event; the owner must call Remove to take the controls off the panel.
        /// </summary>
        private void _btnRemoveRow_Click(object sender, EventArgs e)
        {
            if (RemoveRow != null)
                RemoveRow(this, new AttributeQueryBuilderRowEventArgs(Row));
        }

        /// <summary>
        /// Removes this row's controls from the panel but leaves their event handlers attached.
        /// Panel rows and the Row numbers of other rows are not changed here.
        /// </summary>
        public void Remove()
        {
            this._panel.Controls.Remove(_btnRemoveRow);
            this._panel.Controls.Remove(_lblThen);
            this._panel.Controls.Remove(_cbAddRemove);
            this._panel.Controls.Remove(_lblUsersWhere);
            this._panel.Controls.Remove(_cbADField);
            this._panel.Controls.Remove(_cbComparator);
            this._panel.Controls.Remove(_currentOperand);
        }

        protected System.Windows.Forms.Control _currentOperand;
        protected int _row;
        private AttributeQueryBuilderMore _more;
        protected TableLayoutPanel _panel;
       
        /// <summary>
        /// Settable so the owner can renumber rows; every event reads the current value when it is
        /// raised.
        /// </summary>
        public int Row
        {
            get { return _row; }
            set { _row = value; }
        }
  
        private void _cbAddRemove_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SenseChange != null)
                SenseChange(this, new AttributeQueryBuilderRowSenseChangeEventArgs(Row, Sense));
        }

        /// <summary>
        /// Removes the current operand control if it differs from the target, then adds the target
        /// to column 6 of this row. The target is always the text box, so after the first call the
        /// current control already matches and nothing is changed.
        /// </summary>
        private void ShowCorrectOperandControl()
        {
            object item = _cbADField.SelectedItem;
            System.Windows.Forms.Control showThis = _txtOperand;

            if ((_currentOperand != null) && (_currentOperand != showThis))
            {
                _panel.Controls.Remove(_currentOperand);
                _currentOperand = null;
            }
            if (_currentOperand == null)
            {
                _panel.Controls.Add(showThis, 6, _row);
                _currentOperand = showThis;
            }
        }

        /// <summary>
        /// Order matters: the operand control is placed, then enabled or disabled from the new
        /// selection, and only then are listeners told.
        /// </summary>
        private void _cbADField_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowCorrectOperandControl();
            CheckOperandEnabling();

            if (ValidityChange != null)
                ValidityChange(this, new AttributeQueryBuilderRowEventArgs(Row));
        }

        /// <summary>
        /// Both operand controls are disabled unless an attribute and an operator are chosen; after
        /// that they are enabled exactly when the operator takes an operand. For example, "is
        /// present" disables them and "equals" enables them.
        /// </summary>
        private void CheckOperandEnabling()
        {
            if (this.Valid == false)
            {
                _drOperand.Enabled = _txtOperand.Enabled = false;
                return;
            }


            AttributeQueryOperator comparison = _cbComparator.SelectedItem as AttributeQueryOperator;
            if (comparison != null)
                _drOperand.Enabled = _txtOperand.Enabled = !(comparison.IsUnary);
        }


        private void _cbComparator_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckOperandEnabling();

            if (ValidityChange != null)
                ValidityChange(this, new AttributeQueryBuilderRowEventArgs(Row));
        }

        /// <summary>
        /// True only when both combos hold real items. The "(select)" string and the "More..."
        /// entry fail the casts, so either one selected makes the row incomplete.
        /// </summary>
        public virtual bool Valid
        {
            get
            {
                AttributeQueryProperty field = this._cbADField.SelectedItem as AttributeQueryProperty;
                AttributeQueryOperator comparison = this._cbComparator.SelectedItem as AttributeQueryOperator;
                return ((comparison != null) && (field != null));
            }
            set
            {
                // Assigning to a standard row always throws; only the adder subclass supports
                // setting this property.
                throw new NotImplementedException("Valid property is read only for a standard row");
            }

        }

        /// <summary>
        /// Works with the raw format string, not the display text. The getter returns an empty
        /// string while the placeholder is selected.
        /// </summary>
        public string Comparator
        {
            get
            {
                AttributeQueryOperator op = this._cbComparator.SelectedItem as AttributeQueryOperator;
                if (op == null)
                    return "";
                return op.LDAPSpecification;
            }
            set
            {
                foreach (object item in this._cbComparator.Items)
                {
                    AttributeQueryOperator op = item as AttributeQueryOperator;
                    // This reset runs on every pass before any match, so a value that matches no
                    // operator leaves "(select)" selected.
                    this._cbComparator.SelectedIndex = 0;
                    if (op == null)
                        continue;
                    if (op.LDAPSpecification == value)
                    {
                        this._cbComparator.SelectedItem = op;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads and writes the attribute by PropertyName. The getter returns an empty string for
        /// the placeholder or the "More..." entry.
        /// </summary>
        public string Field
        {
            get
            {
                AttributeQueryProperty prop = _cbADField.SelectedItem as AttributeQueryProperty;
                if (prop == null)
                    return "";
                return prop.PropertyName;
            }

            set
            {
                bool found = false;
                foreach (object item in this._cbADField.Items)
                {
                    AttributeQueryProperty prop = item as AttributeQueryProperty;
                    _cbADField.SelectedIndex = 0;
                    if (prop == null)
                        continue;
                    if (prop.PropertyName == value)
                    {
                        _cbADField.SelectedItem = prop;
                        found = true;
                        break;
                    }
                }
                // An unknown non-empty name is added as a new entry rather than dropped. With
                // items "(select)", A, B and "More..." (count 4), it is inserted at index 3, just
                // ahead of "More...", and then selected.
                if ((!found) && (!string.IsNullOrEmpty(value)))
                {
                    int index = _cbADField.Items.Count - 1;
                    _cbADField.Items.Insert(index, new AttributeQueryProperty(value));
                    _cbADField.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Uses only the text box; a value from the resolver is not seen here.
        /// </summary>
        public string Operand
        {
            get { return _txtOperand.Text; }
            set { _txtOperand.Text = value; }
        }
        /// <summary>
        /// Index 1 maps to Remove, and any other index, including none, maps to Add. In the setter,
        /// values other than Add and Remove leave the combo unchanged.
        /// </summary>
        public Sense Sense
        {
            get
            {
                Sense theSense = Sense.Add;
                if (this._cbAddRemove.SelectedIndex == 1)
                    theSense = Sense.Remove;
                return theSense;
            }
            set
            {
                switch (value)
                {
                    case Sense.Add:
                        this._cbAddRemove.SelectedIndex = 0;
                        break;
                    case Sense.Remove:
                        this._cbAddRemove.SelectedIndex = 1;
                        break;
                }
            }
        }

        public AttributeQueryBuilderMore More
        {
            set 
            { 
                // Must be stored first, because the next line reaches the helper through the More
                // getter.
                this._more = value;
                More.FillCombo(_cbADField);
            }
            get
            {
                return _more;
            }
        }

        /// <summary>
        /// Returns an empty string while the row is incomplete. For example, attribute cn,
        /// "contains", operand abc and sense Remove give (cn=*abc*), which is then wrapped as
        /// (!(cn=*abc*)).
        /// </summary>
        public string Filter
        {
            get
            {
                string s = "";
                if (this.Valid == true)
                {      
                    AttributeQueryProperty field = this._cbADField.SelectedItem as AttributeQueryProperty;
                    AttributeQueryOperator comparison = this._cbComparator.SelectedItem as AttributeQueryOperator;
                    if (comparison.IsUnary)
                        s = string.Format(comparison.LDAPSpecification, field.PropertyName);
                    else                    
                    {
                        string operand;
                        // The resolver's value is used only when the resolver is on the panel. If
                        // nothing is resolved the operand becomes "*", and otherwise it is the
                        // first distinguishedname value of the resolved entry.
                        if (_panel.Controls.Contains(_drOperand))
                        {
                            if (_drOperand.DirectoryEntryResolution.ResolvedLDE == null)
                                operand = "*";
                            else 
                                operand = ((List<object>)_drOperand.DirectoryEntryResolution.ResolvedLDE.PropertyValues["distinguishedname"])[0] as string;
                        }
                        else
                            operand = this._txtOperand.Text;
                        
                        // Directory filters have no strict "<" or ">". These comparisons keep their
                        // stored specification and go out as "<=" or ">=" without equality.
                        string specification = comparison.LDAPSpecification;
                        // For example, age "is greater than" 5 turns into (&(age>=5)(!(age=5))).
                        if (specification == "({0}<{1})")
                            specification = "(&({0}<={1})(!({0}={1})))";
                        else if (specification == "({0}>{1})")
                            specification = "(&({0}>={1})(!({0}={1})))";
                        s = string.Format(specification, field.PropertyName, operand);                                                                   
                    }
                    // Remove negates the whole fragment, including the unary forms, so "is
                    // present" on mail becomes (!(mail=*)).
                    if (this.Sense == Sense.Remove)
                        s = "(!" + s + ")";    
                }
                return s;
            }
        }
	}

    /// <summary>
    /// A row that only holds an add button. The implicit base constructor runs the field
    /// initializers, so all controls are created, but only the button is put on the panel.
    /// </summary>
    class AttributeQueryBuilderAdderRow : AttributeQueryBuilderRow
    {
		public delegate void AddNewRowEventHandler(object sender, EventArgs args);

        public event AddNewRowEventHandler AddNewRow;

        public AttributeQueryBuilderAdderRow(TableLayoutPanel panel, int row)
        {
            _panel = panel;
            _row = row;
            // The button goes into column 0 of the given row and gets the Add icon. Unlike a
            // standard row, no RowStyle is added.
            panel.Controls.Add(_btnRemoveRow, 0, Row);
            panel.RowCount += 1;

            _btnRemoveRow.Location = new System.Drawing.Point(0, 0);
            _btnRemoveRow.Margin = new System.Windows.Forms.Padding(0);
            _btnRemoveRow.Name = "pushButton1";
            _btnRemoveRow.Size = new System.Drawing.Size(20, 20);
            _btnRemoveRow.TabIndex = 3;
            _btnRemoveRow.Image = Melmeto.Common.UI.IconLibrary.ToSmallBitmap(Resources.Icons.Add);
            _btnRemoveRow.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            
            // Attaches this class's own handler. The base handler is never attached, because only
            // the base's two-argument constructor wires it.
            this._btnRemoveRow.Click += new System.EventHandler(this._btnRemoveRow_Click);
        }

        /// <summary>
        /// Sends plain EventArgs, so listeners get no row index from this event.
        /// </summary>
        private void _btnRemoveRow_Click(object sender, EventArgs e)
        {
            if (AddNewRow != null)
                AddNewRow(this, new EventArgs());
        }
        /// <summary>
        /// Maps validity onto the button's Enabled state, so the owner can turn adding off and on
        /// by assigning Valid.
        /// </summary>
        public override bool Valid
        {
            get
            {
                return this._btnRemoveRow.Enabled;
            }
            set
            {
                this._btnRemoveRow.Enabled = value;
            }

        }
    }

    /// <summary>
    /// The "More" combo in a row. Behaves like one of the other columns,
    /// but the two comboboxes can only be in one of two states - base, and base plus a new
    /// attribute in this built instance
    /// </summary>
    public class AttributeQueryBuilderMore
    {   
        /// <summary>
        /// List of attribute queries in addition to the standard set - this is what will be re-displayed
        /// when switching back and forwards between base and more modes
        /// </summary>
        private List<AttributeQueryProperty> _properties = new List<AttributeQueryProperty>();
        /// <summary>
        /// All the comboboxes this lot deals with - used to add an extra attribute
        /// </summary>
        private List<ComboBox> _combos = new List<ComboBox>();

        public AttributeQueryBuilderMore()
        {
        }

        /// <summary>
        /// Returns the live list, so attributes picked through the dialog build up here until Reset
        /// clears it.
        /// </summary>
        public List<AttributeQueryProperty> Properties
        {
            get 
            {
                return _properties;
            }
        }

        /// <summary>
        /// This text is what the combos show for the helper's own entry.
        /// </summary>
        public override string ToString()
        {
            return "More...";
        }

        /// <summary>
        /// Appends the extra attributes chosen so far, then the helper itself as the last item, and
        /// registers the combo. Keeping "More..." last is what lets both the insertion below and
        /// the Field setter place new attributes just ahead of it.
        /// </summary>
        public void FillCombo(ComboBox cb)
        {
            foreach (AttributeQueryProperty prop in this.Properties)
                cb.Items.Add(prop);
            cb.Items.Add(this);
            cb.SelectedIndexChanged += new EventHandler(Combo_SelectedIndexChanged);
            cb.ParentChanged += new EventHandler(Combo_ParentChanged);
            _combos.Add(cb);
        }

        /// <summary>
        /// When a combo is taken off its parent, it is unhooked and unregistered, so later picks no
        /// longer insert into it. A newly built delegate unsubscribes correctly because delegates
        /// with the same target and method compare equal.
        /// </summary>
        private void Combo_ParentChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.Parent != null)
                return;
            cb.SelectedIndexChanged -= new EventHandler(Combo_SelectedIndexChanged);
            cb.ParentChanged -= new EventHandler(Combo_ParentChanged);
            _combos.Remove(cb);
        }

        /// <summary>
        /// Choosing "More..." opens the picker dialog over the combo's third ancestor. On OK the
        /// picked attribute is added to the shared list and inserted ahead of "More..." in every
        /// registered combo.
        /// </summary>
        void Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // Requires the combo to sit three parent levels deep; the cursor is set on that
            // ancestor and reset to the default at the end.
            cb.Parent.Parent.Parent.Cursor = Cursors.WaitCursor;

            if (cb.SelectedItem == this)
            {
                PickAttributeForm paf = new PickAttributeForm();
                using (Melmeto.Common.UI.WaitCursor cur = new Melmeto.Common.UI.WaitCursor())
                {
                    // Lets pending messages run, so the wait cursor is drawn before the dialog is
                    // built.
                    Application.DoEvents();
                
                    using (paf)
                    {
                        paf.More = this;
                        paf.StartPosition = FormStartPosition.CenterParent;
                        if (DialogResult.OK == paf.ShowDialog(cb.Parent.Parent.Parent))
                        {
                            // Remember which one was selected.
                            int index = cb.SelectedIndex;
                            
                            this.Properties.Add(paf.SelectedProperty);
                            foreach (ComboBox combo in _combos)
                            {
                                // Each combo is searched for its own "More..." position, since the
                                // number of items before it can differ between combos.
                                combo.Items.Insert(combo.Items.IndexOf(this), paf.SelectedProperty);
                            }

                            // Ensure that the item that was selected stays selected.
                            cb.SelectedIndex = index;
                        }
                    }
                }
            }

            cb.Parent.Parent.Parent.Cursor = Cursors.Default;  
        }

        /// <summary>
        /// Clears only the remembered list; entries already inserted into combos stay in place.
        /// </summary>
        public void Reset()
        {
            this.Properties.Clear();
        }
    }

    // Provide EventArgs type for which attribute builder row was selected
    public class AttributeQueryBuilderRowEventArgs : EventArgs
    {
        private readonly int _row;
        /// <summary>
        /// Internal, so only this assembly can create these arguments; the row number is fixed when
        /// the event is raised.
        /// </summary>
        internal AttributeQueryBuilderRowEventArgs(int row)
        {
            _row = row;
        }
        public int Row
        {
            get { return _row; }
        }

    }

    public class AttributeQueryBuilderRowSenseChangeEventArgs : AttributeQueryBuilderRowEventArgs
    {
        private readonly Sense _sense;
        /// <summary>
        /// Records the sense at the moment the event is raised, which the row reads from its
        /// Add/Remove combo.
        /// </summary>
        internal AttributeQueryBuilderRowSenseChangeEventArgs(int row, Sense sense) : base(row)
        {
            _sense = sense;
        }
        public Sense Sense
        {
            get { return _sense; }
        }
    }
}
