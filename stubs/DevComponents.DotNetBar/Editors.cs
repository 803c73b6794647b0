// Stand-in for DevComponents DotNetBar's editors (IntegerInput, ComboItem, DateTimeInput and their enums)
// over NumericUpDown and DateTimePicker.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.Editors
{
    using Melmeto.Common.UI.DotNetBar;
#else
namespace DevComponents.Editors
{
    using DevComponents.DotNetBar;
#endif
    public enum eDateTimePickerFormat { Short, Long, Time, Custom, ShortDate, LongDate }
    public enum eInputFieldNavigation { None, Tab, Arrow, Enter, All }

    /// <summary>Settings of an editor's built-in button.</summary>
    public class InputButtonSettings
    {
        public bool Visible { get; set; }
        public string Text { get; set; }
        public Image Image { get; set; }
        public Keys Shortcut { get; set; }
    }

    /// <summary>An integer editor: a spin box with bounds; ShowUpDown shows the spin buttons.</summary>
    [ToolboxItem(true), DefaultEvent("ValueChanged")]
    public class IntegerInput : UserControl, ISupportInitialize
    {
        private readonly NumericUpDown upDown = new NumericUpDown();
        private readonly ElementStyle backgroundStyle = new ElementStyle();
        private readonly InputButtonSettings buttonFreeText = new InputButtonSettings();
        private readonly InputButtonSettings buttonClear = new InputButtonSettings();

        public IntegerInput()
        {
            upDown.Minimum = int.MinValue;
            upDown.Maximum = int.MaxValue;
            upDown.Dock = DockStyle.Fill;
            upDown.ValueChanged += delegate { OnValueChanged(EventArgs.Empty); };
            Controls.Add(upDown);
            Height = upDown.PreferredHeight;
        }

        public ElementStyle BackgroundStyle { get { return backgroundStyle; } }
        public InputButtonSettings ButtonFreeText { get { return buttonFreeText; } }
        public InputButtonSettings ButtonClear { get { return buttonClear; } }
        public bool AllowEmptyState { get; set; }
        public bool AutoOverwrite { get; set; }
        public string DisplayFormat { get; set; }
        public eInputFieldNavigation FieldNavigation { get; set; }

        /// <summary>Spin buttons shown or not; the value can always be typed.</summary>
        public bool ShowUpDown { get; set; }

        public int Value
        {
            get { return (int)upDown.Value; }
            set { upDown.Value = Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, value)); }
        }

        public object ValueObject
        {
            get { return Value; }
            set { Value = value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture); }
        }

        public int MinValue
        {
            get { return (int)upDown.Minimum; }
            set { upDown.Minimum = value; }
        }

        public int MaxValue
        {
            get { return (int)upDown.Maximum; }
            set { upDown.Maximum = value; }
        }

        public int Increment
        {
            get { return (int)upDown.Increment; }
            set { upDown.Increment = value; }
        }

        [Browsable(true)]
        public override string Text
        {
            get { return upDown.Text; }
            set { upDown.Text = value; }
        }

        public event EventHandler ValueChanged;

        public void BeginInit() { }
        public void EndInit() { }

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null) ValueChanged(this, e);
        }
    }

    /// <summary>An item of a ComboBoxEx: shows its Text.</summary>
    [ToolboxItem(false), DesignTimeVisible(false)]
    public class ComboItem : Component
    {
        public ComboItem() { }
        public ComboItem(string text) { Text = text; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public object Value { get; set; }
        public Image Image { get; set; }
        public int ImageIndex { get; set; } = -1;
        public Color ForeColor { get; set; }
        public string FontName { get; set; }
        public float FontSize { get; set; }
        public FontStyle FontStyle { get; set; }
        public StringAlignment TextAlignment { get; set; }
        public StringAlignment TextLineAlignment { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar.Editors.DateTimeAdv
{
    using Melmeto.Common.UI.DotNetBar;
    using Melmeto.Common.UI.Editors;
#else
namespace DevComponents.DotNetBar.Editors.DateTimeAdv
{
    using DevComponents.DotNetBar;
    using DevComponents.Editors;
#endif

    /// <summary>The drop-down calendar's settings; the dates are kept and shown bold where the picker can.</summary>
    public class MonthCalendarSettings
    {
        private readonly ElementStyle backgroundStyle = new ElementStyle();
        private readonly ElementStyle commandsBackgroundStyle = new ElementStyle();
        private readonly ElementStyle navigationBackgroundStyle = new ElementStyle();
        public ElementStyle BackgroundStyle { get { return backgroundStyle; } }
        public ElementStyle CommandsBackgroundStyle { get { return commandsBackgroundStyle; } }
        public ElementStyle NavigationBackgroundStyle { get { return navigationBackgroundStyle; } }
        public DateTime[] MarkedDates { get; set; }
        public DateTime[] MonthlyMarkedDates { get; set; }
        public DateTime[] AnnuallyMarkedDates { get; set; }
        public DateTime DisplayMonth { get; set; }
        public DayOfWeek FirstDayOfWeek { get; set; }
        public bool TodayButtonVisible { get; set; }
        public bool ClearButtonVisible { get; set; }
    }

    /// <summary>A date/time editor over DateTimePicker.</summary>
    [ToolboxItem(true), DefaultEvent("ValueChanged")]
    public class DateTimeInput : DateTimePicker, ISupportInitialize
    {
        private readonly ElementStyle backgroundStyle = new ElementStyle();
        private readonly InputButtonSettings buttonDropDown = new InputButtonSettings();
        private readonly MonthCalendarSettings monthCalendar = new MonthCalendarSettings();
        private eDateTimePickerFormat format = eDateTimePickerFormat.Short;

        public ElementStyle BackgroundStyle { get { return backgroundStyle; } }
        public InputButtonSettings ButtonDropDown { get { return buttonDropDown; } }
        public MonthCalendarSettings MonthCalendar { get { return monthCalendar; } }
        /// <summary>Whether the editor may show no value (kept; the picker always shows one).</summary>
        public bool AllowEmptyState { get; set; }
        public eInputFieldNavigation FieldNavigation { get; set; }

        public new eDateTimePickerFormat Format
        {
            get { return format; }
            set
            {
                format = value;
                switch (value)
                {
                    case eDateTimePickerFormat.Long:
                    case eDateTimePickerFormat.LongDate: base.Format = DateTimePickerFormat.Long; break;
                    case eDateTimePickerFormat.Time: base.Format = DateTimePickerFormat.Time; break;
                    case eDateTimePickerFormat.Custom: base.Format = DateTimePickerFormat.Custom; break;
                    default: base.Format = DateTimePickerFormat.Short; break;
                }
            }
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>The culture whose formats the editor shows.</summary>
        public static CultureInfo GetActiveCulture()
        {
            return CultureInfo.CurrentCulture;
        }
    }
}

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar.SuperGrid
#else
namespace DevComponents.DotNetBar.SuperGrid
#endif
{
    /// <summary>The grid control (imported by some files; no member is called).</summary>
    public class SuperGridControl : System.Windows.Forms.Control
    {
    }
}

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar.Designer
#else
namespace DevComponents.DotNetBar.Designer
#endif
{
    /// <summary>Only holds the namespace, which 028's YearlyAlgorithmPanel imports; it uses none of its types.</summary>
    internal static class NamespaceHolder
    {
    }
}
