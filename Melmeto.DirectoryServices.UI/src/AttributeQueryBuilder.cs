using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace Melmeto.DirectoryServices.UI
{
    
    ///<summary>

    ///The AttributeQueryBuilder class represents the entire attribute logic section of the UI.

    ///</summary>
    ///<remarks>

    ///The class adds and removes rows to the AttributeQueryBuilderRow list, <c>Rows</c>.

    ///</remarks>

    public class AttributeQueryBuilder : TableLayoutPanel
    {
        
        ///<summary>

        ///The delegate for the first row's Sense change event handler.

        ///</summary>
        ///<param name = "sender">The object that fired the event, an AttributeQueryBuilderRow the controlling this event.</param>

        ///<param name = "args">Event arguments which contains the row number and the row's new Sense.</param>

        public delegate void FirstRowSenseChangeEventHandler(
            object sender, AttributeQueryBuilderRowSenseChangeEventArgs args);

        private FirstRowSenseChangeEventHandler _firstRowSenseChange;

        ///<summary>
        ///The first row Sense change event handler.
        ///</summary>
        ///<remarks>
        ///Row zero is the only row relevant to the Add/Remove user lists; it determines whether a user is added to or removed from Add/Remove.
        ///</remarks>
        ///<seealso cref = "FirstRowSenseChangeEventHandler" />
        public event FirstRowSenseChangeEventHandler FirstRowSenseChange
        {
            // Delegate.Combine and Delegate.Remove on a field have the same effect as += and -= as
            // used for ValidityChange, with no locking.
            add { _firstRowSenseChange = (FirstRowSenseChangeEventHandler) Delegate.Combine(_firstRowSenseChange, value); }
            remove
            {
                _firstRowSenseChange = (FirstRowSenseChangeEventHandler) Delegate.Remove(_firstRowSenseChange, value);
            }
        }

        ///<summary>
        ///The delegate for the validity change event handler for the Query Builder.
        ///</summary>
        ///<param name="sender">
        ///The object that fired the event.
        ///</param>
        ///<param name = "args">Event arguments.</param>
        ///<seealso cref = "ValidityChange" />
        public delegate void ValidityChangeHandler(object sender, EventArgs args);

        private ValidityChangeHandler _validityChange;

        ///<summary>
        ///The Query Builder row validity change event handler.
        ///</summary>
        ///<remarks>
        ///This event is triggered whenever one of the rows changes its validity as determined by its <c>Valid</c> property.
        ///</remarks>
        ///<seealso cref = "ValidityChangeHandler" />
        ///<seealso cref = "Melmeto.DirectoryServices.UI.AttributeQueryBuilderRow.Valid">AttributeQueryBuilderRow.Valid</seealso>
        public event ValidityChangeHandler ValidityChange
        {
            add { _validityChange += value; }
            remove { _validityChange -= value; }
        }

        private IContainer components;

        ///<summary>
        ///Creates adder rows.
        ///</summary>
        private void AddAdderRow()
        {
            // The adder row is created with index Rows.Count, so it always sits one row below the
            // last attribute row. AddRow pushes it down before inserting.
            _AdderRow = new AttributeQueryBuilderAdderRow(this, Rows.Count);
            _AdderRow.AddNewRow += _AdderRow_AddNewRow;
        }

        private AttributeQueryBuilderAdderRow _AdderRow;

        ///<summary>
        ///Adds a new row to this AttributeQueryBuilder object.
        ///</summary>
        ///<returns>An AttributeQueryBuilderRow that represents the new row.</returns>
        ///<remarks>This function automatically offsets the rows after and including the last row.</remarks>
        ///<seealso cref = "OffsetRow" />
        public AttributeQueryBuilderRow AddRow()
        {
            // automatically move down the adder row, & all rows below 
            // the adder row, and place the new row above the
            // adder row. Layout operations are performed
            // automatically, since the fields are added to
            // this TableLayoutPanel already.

            OffsetRow(Rows.Count);
            // The new row takes index Rows.Count before it is added to the list, so its index
            // equals its list position.
            var newRow = new AttributeQueryBuilderRow(this, Rows.Count);
            newRow.RemoveRow += newRow_RemoveRow;
            // by adding it to the collection first, we don't trigger
            // a validity change in the row.
            Rows.Add(newRow);
            DoneOffsetRow(Rows.Count - 1);

            // The adder stays disabled until the new row reports valid through
            // newRow_ValidityChange.
            _AdderRow.Valid = false;

            // Each row gets the same shared More object as the builder.
            newRow.More = More;

            newRow.ValidityChange += newRow_ValidityChange;
            newRow.SenseChange += newRow_SenseChange;

            FireValidityChange();

            return newRow;
        }

        ///<summary>
        ///Offsets the specified row and all underlying rows.
        ///</summary>
        ///<param name="row"></param>
        ///<remarks>
        ///This function is used to move the row components to make room for a new row.
        ///</remarks>
        public void OffsetRow(int row)
        {
            // Move all the controls in all rows below this one down one row.


            int origRow;

            foreach (Control control in Controls)
            {
                // Any control at or below the given row moves, the adder row included. Controls
                // are hidden first so the overlap during the shift isn't drawn.
                origRow = GetRow(control);

                if (origRow >= row)
                {
                    // .Update() would cause "flashing" where you could see 
                    // the overlap.
                    control.Visible = false;

                    Update();

                    // Sets new row position.
                    SetRow(control, origRow + 1);
                }
            }
        }


        ///<summary>
        ///Adjusts the underlying from a removed row.
        ///</summary>
        ///<param name="row"></param>
        private void DeoffsetRow(int row)
        {
            // for each control, if it's a row's member, move it up.
            int origRow;

            foreach (Control control in Controls)
            {
                origRow = GetRow(control);

                // Controls whose row equals the removed index move up too. By this point the
                // removed row's controls must already be gone from Controls, which is why
                // DeoffsetRow runs after Remove.
                if (origRow >= row)
                {
                    Update();
                    SetRow(control, origRow - 1);
                }
            }
        }

        ///<summary>
        ///Finishes adjusting the underlying rows.
        ///</summary>
        ///<param name="row"></param>
        private void DoneOffsetRow(int row)
        {

            int origRow;

            foreach (Control control in Controls)
            {
                origRow = GetRow(control);

                // The strict ">" leaves the new row's own controls alone and shows only the
                // shifted ones that OffsetRow hid.
                if (origRow > row)
                {
                    // have to update after control is overlapping due to prior
                    // offsetRow function.
                    control.Visible = true;
                    Update();
                }
            }
        }

        ///<summary>
        ///Fires the FirstRowSenseChange event.
        ///</summary>
        ///<param name = "sender">The AttributeQueryBuilderRow for row 0.</param>

        ///<param name = "args">Event arguments containing information about row 0.</param>
        private void newRow_SenseChange(object sender, AttributeQueryBuilderRowSenseChangeEventArgs args)
        {
            // Only row 0's Sense is passed on. Any Sense change can still alter the filter, so
            // validity listeners are always told.
            if (args.Row == 0 && _firstRowSenseChange != null)
            {
                _firstRowSenseChange(this, args);
            }
            FireValidityChange();
        }

        ///<summary>
        ///Sets the valid property for the AdderRow
        ///</summary>
        private void CheckAdderValidity()
        {
            var valid = true;

            // The adder row is enabled only while every existing row is valid. This stops a second
            // row being added while one is incomplete.
            foreach (AttributeQueryBuilderRow row in this.Rows)
            {
                if (!row.Valid)
                {
                    valid = false;
                    break;
                }
            }

            _AdderRow.Valid = valid;
        }

        /// <summary>
        /// Handles new row validity change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void newRow_ValidityChange(object sender, AttributeQueryBuilderRowEventArgs args)
        {
            CheckAdderValidity();
            FireValidityChange();
        }

        ///<summary>
        ///Fires the ValidityChange event.
        ///</summary>
        ///<seealso cref = "ValidityChange" />
        private void FireValidityChange()
        {
            if (_validityChange != null)
            {
                _validityChange(this, new EventArgs());
            }
        }



        /// <summary>
        /// Handles row deletions.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void newRow_RemoveRow(object sender, AttributeQueryBuilderRowEventArgs args)
        {
            SuspendLayout();


            // Later rows are renumbered before the list shrinks, so each keeps Row equal to its
            // list index once RemoveAt runs.
            for (var i = args.Row + 1; i < Rows.Count; i++)
            {
                Rows[i].Row -= 1;
            }

            // Controls are removed before the handlers are unhooked and the row is taken out of
            // the list, and Rows[args.Row] must still point at the leaving row for all of these
            // steps.
            Rows[args.Row].Remove();

            // remove the underlying references
            Rows[args.Row].RemoveRow -= newRow_RemoveRow;
            Rows[args.Row].ValidityChange -= newRow_ValidityChange;
            Rows[args.Row].SenseChange -= newRow_SenseChange;

            Rows.RemoveAt(args.Row);


            DeoffsetRow(args.Row);
            ResumeLayout();

            if (Rows.Count == 0)
            {
                // With no rows left, nothing can block adding a row. CheckAdderValidity below
                // gives the same result for an empty list.
                _AdderRow.Valid = true;
            }
            else if (args.Row == 0 && _firstRowSenseChange != null)
            {
                _firstRowSenseChange(this, new AttributeQueryBuilderRowSenseChangeEventArgs(0, Rows[0].Sense));
            }
            CheckAdderValidity();
            FireValidityChange();
        }

        /// <summary>
        /// Handles 'Add New Rows' clicks.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void _AdderRow_AddNewRow(object sender, EventArgs args)
        {
            AddRow();
        }

        private List<AttributeQueryBuilderRow> _rows = new List<AttributeQueryBuilderRow>();

        private AttributeQueryBuilderMore _more = new AttributeQueryBuilderMore();

        /// <summary>
        /// Creates the query builder and its column layout.
        /// </summary>
        public AttributeQueryBuilder()
        {
            // Double buffering cuts flicker while OffsetRow and DeoffsetRow move controls between
            // rows.
            DoubleBuffered = true;
            InitializeComponent();
            // Seven columns, one per style added below. The last column fills the remaining width.
            ColumnCount = 7;
            AutoSize = true;
            ColumnStyles.Add(new ColumnStyle());
            ColumnStyles.Add(new ColumnStyle());
            ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 65f));
            ColumnStyles.Add(new ColumnStyle());
            ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120f));
            ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140f));
            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            AddAdderRow();
        }

        /// <summary>
        /// Gets a list of rows.
        /// </summary>
        public List<AttributeQueryBuilderRow> Rows
        {
            get { return _rows; }
        }

        /// <summary>

        ///Provides LDAP filter of users meeting the criteria in the logic component

        ///of the Add/Remove dialog box.

        ///</summary>
        ///<remarks>Returns an empty string when the component is not valid.</remarks>

        public string Filter
        {
            get
            {
                // An invalid builder or an empty row list gives an empty string, never a partial
                // filter.
                if (!Valid)
                {
                    return string.Empty;
                }

                var resultString = new StringBuilder();
                var i = 0;
                // lastSense starts as None and is set only from the second row on. So the second
                // row always differs and always opens a group, even when its Sense matches row 0.
                var lastSense = Sense.None;
                string rowString;

                foreach (AttributeQueryBuilderRow currentRow in Rows)
                {
                    rowString = currentRow.Filter;
                    // Apply subsequent filters from the Sense indicated for the
                    // prior row.

                    if (i > 0)
                    {
                        // Pre-pends parentheses with a Boolean operator when the
                        // Sense differs from the prior row's.
                        if (lastSense != currentRow.Sense)
                        {
                            // The operator is taken from the row being added, not the prior row,
                            // so a new group opens whenever the Sense flips. It relies on the
                            // built string ending in ")", which holds when the row filters end in
                            // one.
                            resultString.Insert(0, "(" + SetBooleanOperator(currentRow.Sense));
                            resultString.Append(")");
                        }
                        // Each later row's filter goes just inside the outermost closing
                        // parenthesis. With a Sense change it is wrapped first, so rows A, B
                        // (Add), C (Remove) become "(&(|AB)C)" when each row filter is itself
                        // parenthesised. Rows with the same Sense join the current group with no
                        // new operator.
                        resultString.Insert(resultString.Length - 1, rowString);
                        lastSense = currentRow.Sense;
                    }
                    else
                    {
                        resultString.Append(rowString);
                    }
                    i++;
                }
                return resultString.ToString();
            }
        }

        ///<summary>
        ///Inspects the boolean condition of the current row and translates it to use an LDAP filter.
        ///</summary>
        ///<param name="currentSense">The current expressing Sense.</param>
        private static string SetBooleanOperator(Sense currentSense)
        {
            // Any Sense other than Add, Remove and None included, maps to AND.
            return currentSense == Sense.Add ? "|" : "&";
        }

        /// <summary>

        /// Indicates whether the entire component is valid.

        /// </summary>

        public bool Valid
        {
            get
            {
                // With no rows the whole component is invalid, even though the adder row is then
                // marked valid.
                var valid = Rows.Count > 0;
                foreach (AttributeQueryBuilderRow i in Rows)
                {
                    if (!i.Valid)
                    {
                        valid = false;
                        break;
                    }
                }
                return valid;
            }
        }

        private AttributeQueryControl _owner;

        /// <summary>

        /// Gets or sets the AttributeQueryControl, the window UI the AttributeQueryBuilder class resides on.

        /// </summary>
        public AttributeQueryControl Owner
        {
            get { return _owner; }
            set
            {
                _owner = value;

                // Each assignment of a non-null owner subscribes again, and the previous owner is
                // never unsubscribed. Assigning the same owner twice makes the handler run twice.
                if (_owner != null)
                {
                    _owner.StartWithChange += _owner_StartWithChange;
                }
            }
        }

        /// <summary>

        /// Handles StartWith changes.

        /// </summary>

        /// <remarks>

        /// If there are rows present, this causes row 0's sense to be set.

        /// </remarks>

        private void _owner_StartWithChange(object sender, StartWithChangeEventArgs args)
        {
            // With no rows there is nothing to align. Any StartWith value besides Everyone and
            // Nobody leaves row 0 unchanged.
            if (Rows.Count <= 0)
            {
                return;
            }
            // Starting from everyone means the first row can only remove users, and starting from
            // nobody means it can only add them.
            if (args.StartWith == StartWith.Everyone)
            {
                Rows[0].Sense = Sense.Remove;
            }
            else if (args.StartWith == StartWith.Noone)
            {
                Rows[0].Sense = Sense.Add;
            }
        }

        /// <summary>
        /// Gets the AttributeQueryBuilderMore object.
        /// </summary>
        public AttributeQueryBuilderMore More
        {
            get { return _more; }
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
