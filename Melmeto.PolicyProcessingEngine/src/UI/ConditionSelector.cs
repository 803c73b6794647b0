/*
 * Keeps a checked list of condition declarations in step with a bound ConditionList. Assigning
 * Conditions fills the list with every declaration, ticks each row whose type has a condition in
 * the list, and selects the radio button matching the list's Logic. Add, remove, rebuild and
 * content-change events from the list re-run that tick pass, which raises a guard flag so the
 * ItemCheck events it causes are not taken as user edits. A user tick creates and adds a condition
 * and an untick removes the matching one, each wrapped in Before/After events; the radio buttons
 * write Logic back, and ExceptionMode swaps the wording and forwards the mode to the condition
 * builder.
 */
namespace Melmeto.PolicyProcessingEngine.UI
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Melmeto.Common;
    using Melmeto.Common.UI;
    
    public partial class ConditionSelector : UserControl 
    {
        private readonly Dictionary<Guid, bool> _conditionSuitability = new Dictionary<Guid, bool>();
        private ConditionList _conditions;
        /// <summary>
        /// True only while CheckConditionList sets ticks from code. lstConditions_ItemCheck tests
        /// it so those ticks do not add or remove conditions.
        /// </summary>
        private bool _checkingConditionList;
        private bool _exceptionMode;
        private IConditionBuilderResources _resources;

        public event EventHandler<ConditionEventArgs> BeforeAddCondition
        {
            add
            {
                m_BeforeAddCondition.AddHandler(value);
            }
            remove
            {
                m_BeforeAddCondition.RemoveHandler(value);
            }
        }

        protected virtual void OnBeforeAddCondition(ConditionEventArgs e)
        {
            m_BeforeAddCondition.Raise(this, e);
        }

        public event EventHandler<ConditionEventArgs> AfterAddCondition
        {
            add
            {
                m_AfterAddCondition.AddHandler(value);
            }
            remove
            {
                m_AfterAddCondition.RemoveHandler(value);
            }
        }

        protected virtual void OnAfterAddCondition(ConditionEventArgs e)
        {
            m_AfterAddCondition.Raise(this, e);
        }

        public event EventHandler<ConditionEventArgs> BeforeRemoveCondition
        {
            add
            {
                m_BeforeRemoveCondition.AddHandler(value);
            }
            remove
            {
                m_BeforeRemoveCondition.RemoveHandler(value);
            }
        }

        protected virtual void OnBeforeRemoveCondition(ConditionEventArgs e)
        {
            m_BeforeRemoveCondition.Raise(this, e);
        }

        public event EventHandler<ConditionEventArgs> AfterRemoveCondition
        {
            add
            {
                m_AfterRemoveCondition.AddHandler(value);
            }
            remove
            {
                m_AfterRemoveCondition.RemoveHandler(value);
            }
        }

        protected virtual void OnAfterRemoveCondition(ConditionEventArgs e)
        {
            m_AfterRemoveCondition.Raise(this, e);
        }

        /// <summary>
        /// Each event keeps its handlers in its own EventRaiser. Field initializers run before the
        /// constructor body, so every raiser exists before any handler can subscribe.
        /// </summary>
        private EventRaiser<ConditionEventArgs> m_BeforeAddCondition = EventRaiser<ConditionEventArgs>.Create();
        private EventRaiser<ConditionEventArgs> m_AfterAddCondition = EventRaiser<ConditionEventArgs>.Create();
        private EventRaiser<ConditionEventArgs> m_BeforeRemoveCondition = EventRaiser<ConditionEventArgs>.Create();
        private EventRaiser<ConditionEventArgs> m_AfterRemoveCondition = EventRaiser<ConditionEventArgs>.Create();

        public ConditionSelector()
        {
            InitializeComponent();

            // The designer sets rbOr.Checked to true inside InitializeComponent, before these
            // handlers are attached. Both handlers read Conditions, which is still null at that
            // point.
            rbOr.CheckedChanged += rbOr_CheckedChanged;
            rbAnd.CheckedChanged += rbAnd_CheckedChanged;

            conditionsLabel.Image = IconLibrary.ToSmallBitmap(PolicyProcessingEngine.Resources.Icons.Checks);
            parametersLabel.Image = IconLibrary.ToSmallBitmap(PolicyProcessingEngine.Resources.Icons.Checkbox);
        }

        [DefaultValue(false)]
        public bool ExceptionMode
        {
            get
            {
                return _exceptionMode;
            }
            set
            {
                // An unchanged value returns early, so the builder is not updated and the texts
                // are not rewritten.
                if (ExceptionMode != value)
                {
                    _exceptionMode = value;
                    
                    flowLayoutPanel1.ExceptionMode = ExceptionMode;

                    UpdateExceptionModeUI();
                }
            }
        }

        private void UpdateExceptionModeUI()
        {
            if (ExceptionMode)
            {
                conditionsLabel.Text = "Select exception(s)";
                parametersLabel.Text = "Edit an exception by clicking an underlined value";

                rbOr.Text = "Do not apply policy when any condition is met";
                rbAnd.Text = "Do not apply policy when all conditions are met";
            }
            else
            {
                conditionsLabel.Text = "Select condition(s)";
                parametersLabel.Text = "Edit a condition by clicking an underlined value";

                rbOr.Text = "Apply policy when any condition is met";
                rbAnd.Text = "Apply policy when all conditions are met";
            }
        }

        public IConditionBuilderResources Resources
        {
            get
            {
                return _resources;
            }
            set
            {
                _resources = value;
                // The builder gets the same resources object on every set, null included.
                flowLayoutPanel1.Resources = this.Resources;
            }
        }

        public ConditionList Conditions
        {
            get
            {
                return _conditions;
            }

            set
            {
                // Handlers come off the old list before it is replaced, so that list stops
                // refreshing this control.
                if (Conditions != null)
                {
                    Conditions.PPEObjectContentChanged -= Conditions_PPEObjectContentChanged;
                    Conditions.ObjectAdded -= Conditions_ObjectAdded;
                    Conditions.ObjectRemoved -= Conditions_ObjectRemoved;
                    Conditions.Rebuild -= Conditions_Rebuild;
                }

                _conditions = value;
                flowLayoutPanel1.Conditions = Conditions;

                if (Conditions != null)
                {
                    Conditions.PPEObjectContentChanged += Conditions_PPEObjectContentChanged;
                    Conditions.ObjectAdded += Conditions_ObjectAdded;
                    Conditions.ObjectRemoved += Conditions_ObjectRemoved;
                    Conditions.Rebuild += Conditions_Rebuild;

                    // The list must be filled before it is ticked, because CheckConditionList
                    // addresses rows by the index each declaration received here.
                    FillConditionList();
                    CheckConditionList();
                }
            }
        }

        private void CheckLogic()
        {
            // Logic.All checks rbAnd; any other value checks rbOr. Setting Checked from here also
            // runs the CheckedChanged handlers, which write a Logic back.
            if (Conditions.Logic == Logic.All)
            {
                rbAnd.Checked = true;
            }
            else
            {
                rbOr.Checked = true;
            }
        }

        /// <summary>
        /// Each radio handler maps only its own button's state. For example, if rbAnd is checked,
        /// Logic becomes All; if rbOr then reports unchecked, its handler also yields All, so a
        /// consistent pair agrees.
        /// </summary>
        private void rbAnd_CheckedChanged(object sender, EventArgs e)
        {
            if (rbAnd.Checked)
            {
                Conditions.Logic = Logic.All;
            }
            else
            {
                Conditions.Logic = Logic.Any;
            }
        }

        private void rbOr_CheckedChanged(object sender, EventArgs e)
        {
            if (rbOr.Checked)
            {
                Conditions.Logic = Logic.Any;
            }
            else
            {
                Conditions.Logic = Logic.All;
            }
        }

        /// <summary>
        /// Ticks the row when Conditions holds a condition of this declaration's type and unticks
        /// it otherwise. listIndex must be the declaration's row in lstConditions.
        /// </summary>
        private void CheckCondition(ConditionDeclaration conditionDeclaration, int listIndex)
        {
            Condition condition = Conditions.GetConditionOfType(conditionDeclaration);
            if (condition != null)
            {
                this.lstConditions.SetItemChecked(listIndex, true);
                return;
            }
            this.lstConditions.SetItemChecked(listIndex, false);
        }

        private bool CheckingConditionList
        {
            get
            {
                return _checkingConditionList;
            }
            set
            {
                _checkingConditionList = value;
            }
        }

        private void CheckConditionList()
        {
            if (Conditions != null)
            {
                try
                {
                    CheckingConditionList = true;

                    int index = 0;
                    // The counter pairs each declaration with its row, so Values must enumerate in
                    // the same order FillConditionList used when adding rows.
                    foreach (ConditionDeclaration conditionDeclaration in Conditions.ConditionDeclarations.Values)
                    {
                        CheckCondition(conditionDeclaration, index);
                        ++index;
                    }

                    CheckLogic();
                }
                finally
                {
                    // The finally block clears the flag even if a tick or the Logic update throws.
                    // Otherwise every later user tick would be ignored.
                    CheckingConditionList = false;
                }
            }
        }

        private Dictionary<Guid, bool> ConditionSuitability
        {
            get
            {
                return _conditionSuitability;
            }
        }

        private void FillConditionList()
        {
            lstConditions.Items.Clear();
            // With Sorted off, rows stay in insertion order, so a row's index matches the
            // declaration's position in ConditionDeclarations.Values.
            lstConditions.Sorted = false;

            if (Conditions != null)
            {
                foreach (ConditionDeclaration conditionDeclaration in Conditions.ConditionDeclarations.Values)
                {
                    lstConditions.Items.Add(conditionDeclaration);
                }
            }
        }

        /// <summary>
        /// Every collection event re-runs the whole tick pass instead of updating a single row.
        /// </summary>
        private void Conditions_ObjectRemoved(object sender, PPECollectionChangeEventArgs eventArgs)
        {
            CheckConditionList();
        }

        private void Conditions_Rebuild(object sender, EventArgs eventArgs)
        {
            CheckConditionList();
        }

        private void Conditions_ObjectAdded(object sender, PPECollectionChangeEventArgs eventArgs)
        {
            CheckConditionList();
        }

        private void Conditions_PPEObjectContentChanged(object sender, EventArgs args)
        {
            CheckConditionList();
        }

        private void lstConditions_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            using (WaitCursor cursor = new WaitCursor())
            {
                // Changes made by CheckConditionList are skipped, and so is any change while no
                // list is bound.
                if (!CheckingConditionList && Conditions != null)
                {
                    // NewValue is the state the row is about to take, because ItemCheck fires
                    // before the checked state changes.
                    if (e.NewValue == CheckState.Checked)
                    {
                        // The condition is built from the declaration in the clicked row and the
                        // list's Policy. The Before and After events share one args object, so
                        // their handlers see the same condition.
                        Condition newCondition = new Condition((lstConditions.Items[e.Index] as ConditionDeclaration), Conditions.Policy);
                        ConditionEventArgs args = new ConditionEventArgs(newCondition);

                        OnBeforeAddCondition(args);
                        Conditions.Add(newCondition);
                        OnAfterAddCondition(args);
                    }
                    else
                    {
                        // An untick removes the existing condition of the row's type rather than
                        // building a new one.
                        Condition removedCondition =
                            Conditions.GetConditionOfType((lstConditions.Items[e.Index] as ConditionDeclaration));
                        ConditionEventArgs args = new ConditionEventArgs(removedCondition);
                        OnBeforeRemoveCondition(args);
                        Conditions.Remove(removedCondition);
                        OnAfterRemoveCondition(args);
                    }
                }
            }
        }
    }
}
