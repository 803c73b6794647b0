// Own engine code: the console's panels (tabs of a sheet, pages of a wizard), written from the callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Console.Elements
{
    /// <summary>
    /// The base of the console's panels for an object of type T.
    /// </summary>
    /// <remarks>
    /// The console sets <see cref="Owner"/>, calls <see cref="Initialize"/> once, then
    /// <see cref="LoadUI"/> and <see cref="UIFromConfiguration"/>; when the user applies or saves,
    /// it calls <see cref="ConfigurationFromUI"/>.
    /// </remarks>
    public class PagePanel<T> : UserControl, IMelmetoConsolePanel<T>
    {
        private readonly ConsoleActionList m_Actions = new ConsoleActionList();
        private readonly Dictionary<string, Control> m_PropertyControlMap = new Dictionary<string, Control>();
        private T m_Owner;
        private bool m_Initialized;

        public PagePanel()
        {
        }

        public virtual ConsoleActionList Actions
        {
            get { return m_Actions; }
        }

        public virtual string TabCaption
        {
            get { return Text; }
        }

        /// <summary>
        /// The sheet's tab the panel is shown on; null when it is on none.
        /// </summary>
        public DevComponents.DotNetBar.TabItem TabPage { get; internal set; }

        public virtual string WizardTitle
        {
            get { return TabCaption; }
        }

        public virtual string WizardDescription
        {
            get { return string.Empty; }
        }

        public virtual string WizardName
        {
            get { return string.Empty; }
        }

        public virtual Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// The object the panel edits; the owner itself when it is a PPE object.
        /// </summary>
        public virtual PPEObject PanelOwner
        {
            get { return m_Owner as PPEObject; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual T Owner
        {
            get { return m_Owner; }
            set { m_Owner = value; }
        }

        [Browsable(false)]
        public virtual Dictionary<string, Control> PropertyControlMap
        {
            get { return m_PropertyControlMap; }
        }

        /// <summary>
        /// Whether <see cref="Initialize"/> has run (the engine runs it once).
        /// </summary>
        [Browsable(false)]
        public bool IsInitialized
        {
            get { return m_Initialized; }
        }

        public virtual void Initialize()
        {
        }

        public virtual void LoadUI()
        {
        }

        public virtual void UIFromConfiguration(UpdateHint hint)
        {
        }

        public virtual void ConfigurationFromUI()
        {
        }

        /// <summary>
        /// Whether the user changed the panel since it was filled or scraped.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Modified { get; set; }

        /// <summary>
        /// Takes the panel's values into the configuration, and marks the panel unchanged.
        /// </summary>
        public void ScrapeUI()
        {
            ConfigurationFromUI();
            Modified = false;
        }

        /// <summary>
        /// Called when the panel becomes the visible tab or page.
        /// </summary>
        public virtual void Activate()
        {
        }

        /// <summary>
        /// Called when the panel stops being the visible tab or page.
        /// </summary>
        public virtual void Deactivate()
        {
        }

        /// <summary>
        /// Links a property of the panel owner to the control that edits it.
        /// </summary>
        public virtual void SetControlProperty(Control control, string propertyName)
        {
            PropertyControlMap[propertyName] = control;
        }

        /// <summary>
        /// Runs the panel's start once, and fills it from the configuration.
        /// </summary>
        public void EnsureLoaded(UpdateHint hint)
        {
            if (!m_Initialized)
            {
                m_Initialized = true;
                PanelLayout.StartAtOwnSize(this, delegate
                {
                    Initialize();
                    LoadUI();
                });
            }
            UIFromConfiguration(hint);
            WatchPanelOwner();
            Modified = false;
        }

        private PPEObject m_WatchedOwner;

        /// <summary>
        /// A change to the edited object after the panel was filled marks the panel modified.
        /// </summary>
        private void WatchPanelOwner()
        {
            PPEObject owner = PanelOwner;
            if (ReferenceEquals(owner, m_WatchedOwner))
                return;
            if (m_WatchedOwner != null)
                m_WatchedOwner.PPEObjectContentChanged -= PanelOwner_ContentChanged;
            m_WatchedOwner = owner;
            if (owner != null)
                owner.PPEObjectContentChanged += PanelOwner_ContentChanged;
        }

        private void PanelOwner_ContentChanged(object sender, EventArgs e)
        {
            Modified = true;
        }
    }

    /// <summary>
    /// Runs a panel's first start (Initialize, LoadUI: where most panels build their controls) with the panel
    /// laid out at its own size, then puts it back in its host's layout. Mono fixes a control's anchors against
    /// its parent's size when the control is added: a panel built while docked in its host (a tab, a wizard
    /// page), at whatever size the host had then, kept its right-anchored controls that far off its edge.
    /// </summary>
    internal static class PanelLayout
    {
        public static void StartAtOwnSize(Control panel, System.Action start)
        {
            DockStyle dock = panel.Dock;
            panel.Dock = DockStyle.None;
            try
            {
                start();
            }
            finally
            {
                panel.Dock = dock;
            }
        }
    }

    /// <summary>
    /// A panel that can stand inside a <see cref="ContainerPagePanel{T}"/>.
    /// </summary>
    public class ContainablePagePanel<T> : PagePanel<T>
    {
        public override PPEObject PanelOwner
        {
            get { return PanelOwnerImpl; }
        }

        /// <summary>
        /// The object the child panel edits; the owner itself when it is a PPE object.
        /// </summary>
        protected virtual PPEObject PanelOwnerImpl
        {
            get { return Owner as PPEObject; }
        }
    }

    /// <summary>
    /// A panel made of child panels; the console's calls are passed on to each child.
    /// </summary>
    public abstract class ContainerPagePanel<T> : PagePanel<T>
    {
        protected abstract IEnumerable<ContainablePagePanel<T>> ChildPanels { get; }

        public override T Owner
        {
            get { return base.Owner; }
            set
            {
                base.Owner = value;
                // Before Initialize a container's child panels may not exist yet: Initialize gives them the owner.
                foreach (ContainablePagePanel<T> child in ChildPanels)
                    if (child != null)
                        child.Owner = value;
            }
        }

        public override void Initialize()
        {
            foreach (ContainablePagePanel<T> child in ChildPanels)
            {
                child.Owner = Owner;
                child.Initialize();
            }
        }

        public override void LoadUI()
        {
            foreach (ContainablePagePanel<T> child in ChildPanels)
                child.LoadUI();
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            foreach (ContainablePagePanel<T> child in ChildPanels)
                child.UIFromConfiguration(hint);
        }

        public override void ConfigurationFromUI()
        {
            foreach (ContainablePagePanel<T> child in ChildPanels)
                child.ConfigurationFromUI();
        }
    }
}

namespace Melmeto.Console
{
    using Melmeto.Console.Elements;

    /// <summary>
    /// A panel the console shows for an object of type T: as a tab of the object's sheet, in a
    /// form or as a wizard page.
    /// </summary>
    public interface IMelmetoConsolePanel<T>
    {
        ConsoleActionList Actions { get; }
        string TabCaption { get; }
        string WizardTitle { get; }
        string WizardDescription { get; }
        Icon Icon { get; }
        PPEObject PanelOwner { get; }
        T Owner { get; set; }
        Dictionary<string, Control> PropertyControlMap { get; }
        void Initialize();
        void LoadUI();
        void UIFromConfiguration(UpdateHint hint);
        void ConfigurationFromUI();
    }

    /// <summary>
    /// Hosts a panel that implements <see cref="IMelmetoConsolePanel{T}"/> without deriving from
    /// <see cref="PagePanel{T}"/>, so the console can treat it as one.
    /// </summary>
    public class MelmetoConsolePanelHost<T> : PagePanel<T>
    {
        private readonly IMelmetoConsolePanel<T> m_Panel;

        public MelmetoConsolePanelHost(IMelmetoConsolePanel<T> panel)
        {
            if (panel == null)
                throw new ArgumentNullException("panel");
            m_Panel = panel;
            Control control = panel as Control;
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                Controls.Add(control);
            }
        }

        public IMelmetoConsolePanel<T> Panel
        {
            get { return m_Panel; }
        }

        public override ConsoleActionList Actions { get { return m_Panel.Actions; } }
        public override string TabCaption { get { return m_Panel.TabCaption; } }
        public override string WizardTitle { get { return m_Panel.WizardTitle; } }
        public override string WizardDescription { get { return m_Panel.WizardDescription; } }
        public override Icon Icon { get { return m_Panel.Icon; } }
        public override PPEObject PanelOwner { get { return m_Panel.PanelOwner; } }

        public override T Owner
        {
            get { return m_Panel.Owner; }
            set { m_Panel.Owner = value; }
        }

        public override void Initialize()
        {
            Control control = m_Panel as Control;
            if (control != null)
                PanelLayout.StartAtOwnSize(control, m_Panel.Initialize);
            else
                m_Panel.Initialize();
            foreach (KeyValuePair<string, Control> pair in m_Panel.PropertyControlMap)
                PropertyControlMap[pair.Key] = pair.Value;
        }

        public override void LoadUI() { m_Panel.LoadUI(); }
        public override void UIFromConfiguration(UpdateHint hint) { m_Panel.UIFromConfiguration(hint); }
        public override void ConfigurationFromUI() { m_Panel.ConfigurationFromUI(); }
    }

    /// <summary>
    /// The general page of a policy: its name and description.
    /// </summary>
    public class PolicyGeneralPanel : PagePanel<Policy>
    {
        public override PPEObject PanelOwner
        {
            get { return Owner == null ? null : Owner.GeneralInfo; }
        }
    }

    /// <summary>
    /// The date range page of a policy: the schedule it applies by (always, between two dates, or
    /// by its advanced weekly schedules, which the panel lists unless <see cref="SchedulesVisible"/> is off).
    /// </summary>
    public class PolicyDateRangePanel : PagePanel<Policy>
    {
        private const string DateFormat = "dd MMM yyyy HH:mm";
        private bool m_SchedulesVisible = true;
        private bool m_Filling;
        private RadioButton rbContinuous;
        private RadioButton rbDateRange;
        private RadioButton rbAdvanced;
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private GroupBox grpSchedules;
        private ListBox lstSchedules;

        /// <summary>
        /// Whether the list of the policy's advanced schedules shows (a wizard edits them on a page of its own).
        /// </summary>
        [DefaultValue(true)]
        public bool SchedulesVisible
        {
            get { return m_SchedulesVisible; }
            set
            {
                m_SchedulesVisible = value;
                if (grpSchedules != null)
                    grpSchedules.Visible = value;
            }
        }

        public override string TabCaption
        {
            get { return "Date Range"; }
        }

        public override string WizardTitle
        {
            get { return string.IsNullOrEmpty(WizardName) ? TabCaption : WizardName; }
        }

        public override PPEObject PanelOwner
        {
            get { return Owner == null ? null : Owner.DatePattern; }
        }

        public override void Initialize()
        {
            base.Initialize();
            SuspendLayout();
            rbContinuous = new RadioButton { Name = "rbContinuous", Text = "Always active", Location = new Point(12, 12), AutoSize = true };
            rbDateRange = new RadioButton { Name = "rbDateRange", Text = "Active between these dates:", Location = new Point(12, 40), AutoSize = true };
            dtpFrom = new DateTimePicker { Name = "dtpFrom", Format = DateTimePickerFormat.Custom, CustomFormat = DateFormat, Location = new Point(32, 66), Width = 160 };
            dtpTo = new DateTimePicker { Name = "dtpTo", Format = DateTimePickerFormat.Custom, CustomFormat = DateFormat, Location = new Point(212, 66), Width = 160 };
            rbAdvanced = new RadioButton { Name = "rbAdvanced", Text = "Active on an advanced schedule", Location = new Point(12, 100), AutoSize = true };
            lstSchedules = new ListBox { Name = "lstSchedules", Dock = DockStyle.Fill };
            grpSchedules = new GroupBox { Name = "grpSchedules", Text = "Schedules", Location = new Point(32, 128), Size = new Size(340, 120), Visible = m_SchedulesVisible };
            grpSchedules.Controls.Add(lstSchedules);
            Controls.AddRange(new Control[] { rbContinuous, rbDateRange, dtpFrom, dtpTo, rbAdvanced, grpSchedules });
            ResumeLayout(false);

            rbContinuous.CheckedChanged += PatternStyle_CheckedChanged;
            rbDateRange.CheckedChanged += PatternStyle_CheckedChanged;
            rbAdvanced.CheckedChanged += PatternStyle_CheckedChanged;

            SetControlProperty(rbContinuous, NewDatePattern.PropertyNames.PatternStyle);
            SetControlProperty(dtpFrom, NewDatePattern.PropertyNames.RangeFrom);
            SetControlProperty(dtpTo, NewDatePattern.PropertyNames.RangeTo);
            SetControlProperty(lstSchedules, NewDatePattern.PropertyNames.AdvancedSchedule);
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            base.UIFromConfiguration(hint);
            NewDatePattern datePattern = Owner.DatePattern;
            m_Filling = true;
            rbContinuous.Checked = datePattern.PatternStyle == NewDatePattern.DatePatternStyle.Continuous;
            rbDateRange.Checked = datePattern.PatternStyle == NewDatePattern.DatePatternStyle.DateRange;
            rbAdvanced.Checked = datePattern.PatternStyle == NewDatePattern.DatePatternStyle.Advanced;
            dtpFrom.Value = datePattern.RangeFrom;
            dtpTo.Value = datePattern.RangeTo;
            lstSchedules.Items.Clear();
            foreach (WeeklySchedule schedule in datePattern.AdvancedSchedules)
                lstSchedules.Items.Add(schedule.Name);
            m_Filling = false;
            UpdateUI();
        }

        public override void ConfigurationFromUI()
        {
            base.ConfigurationFromUI();
            NewDatePattern datePattern = Owner.DatePattern;
            PatternStyleFromUI(datePattern);
            datePattern.RangeFrom = dtpFrom.Value;
            datePattern.RangeTo = dtpTo.Value;
        }

        private void PatternStyleFromUI(NewDatePattern datePattern)
        {
            // A legacy pattern with no choice made stays as it is.
            if (rbContinuous.Checked)
                datePattern.PatternStyle = NewDatePattern.DatePatternStyle.Continuous;
            else if (rbDateRange.Checked)
                datePattern.PatternStyle = NewDatePattern.DatePatternStyle.DateRange;
            else if (rbAdvanced.Checked)
                datePattern.PatternStyle = NewDatePattern.DatePatternStyle.Advanced;
        }

        /// <summary>
        /// The style is written at once: a scenario wizard decides on its next pages from it before
        /// the page is scraped.
        /// </summary>
        private void PatternStyle_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_Filling && ((RadioButton)sender).Checked && Owner != null)
                PatternStyleFromUI(Owner.DatePattern);
            UpdateUI();
        }

        private void UpdateUI()
        {
            dtpFrom.Enabled = dtpTo.Enabled = rbDateRange.Checked;
            lstSchedules.Enabled = rbAdvanced.Checked;
        }
    }

    /// <summary>
    /// A panel for a connector.
    /// </summary>
    public class ConnectorPagePanel : PagePanel<Connector>
    {
    }

    /// <summary>
    /// A panel for the whole configuration.
    /// </summary>
    public class MelmetoConfigurationPagePanel : PagePanel<MelmetoConfiguration>
    {
    }
}
