/*
 * Base of the validators: watches one control (ControlToValidate), evaluates it when the control
 * validates or when Validate is called, and shows ErrorMessage beside an invalid control through
 * an error provider (with Icon when set). Derived validators supply EvaluateIsValid.
 */
namespace Melmeto.Common.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public abstract class BaseValidator : Component, ISupportInitialize
    {
        protected Control _controlToValidate;
        private ErrorProvider errorProvider;
        private bool isValid = true;

        [Category("Behavior")]
        [Description("Sets or returns the input control to validate.")]
        [DefaultValue(null)]
        [TypeConverter(typeof(ValidatableControlConverter))]
        public virtual Control ControlToValidate
        {
            get { return _controlToValidate; }
            set
            {
                if (_controlToValidate != null)
                {
                    _controlToValidate.Validating -= new CancelEventHandler(this.ControlToValidate_Validating);
                }
                _controlToValidate = value;
                if ((_controlToValidate != null) && (!this.DesignMode))
                {
                    _controlToValidate.Validating += new CancelEventHandler(this.ControlToValidate_Validating);
                }
            }
        }

        [Category("Appearance")]
        [Description("Sets or returns the message shown when the control is not valid.")]
        [DefaultValue("")]
        public string ErrorMessage { get; set; } = string.Empty;

        [Category("Appearance")]
        [Description("Sets or returns the icon shown beside a control that is not valid.")]
        [DefaultValue(null)]
        public Icon Icon { get; set; }

        [Browsable(false)]
        public bool IsValid
        {
            get { return isValid; }
            protected set { isValid = value; }
        }

        /// <summary>
        /// The tab order of the control through all its containers, for ordering validators the
        /// way the user tabs through the form: each level's TabIndex is one two-digit place.
        /// </summary>
        [Browsable(false)]
        public long FlattenedTabIndex
        {
            get
            {
                List<int> indices = new List<int>();
                for (Control c = _controlToValidate; c != null && !(c is Form); c = c.Parent)
                    indices.Insert(0, c.TabIndex);
                long value = 0;
                for (int i = 0; i < indices.Count && i < 9; i++)
                    value = value * 100 + Math.Min(indices[i], 99);
                return value;
            }
        }

        protected abstract bool EvaluateIsValid();

        /// <summary>
        /// Evaluates the control and shows or clears the error beside it.
        /// </summary>
        public void Validate()
        {
            isValid = _controlToValidate == null || EvaluateIsValid();

            if (_controlToValidate == null || DesignMode)
                return;

            if (errorProvider == null)
            {
                errorProvider = new ErrorProvider();
                errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            }
            if (Icon != null)
                errorProvider.Icon = Icon;
            errorProvider.SetError(_controlToValidate, isValid ? string.Empty : ErrorMessage);
        }

        protected void ControlToValidate_Validating(object sender, CancelEventArgs e)
        {
            Validate();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && errorProvider != null)
                errorProvider.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Data of a validation summary: the validators that failed, in tab order.
    /// </summary>
    public class SummarizeEventArgs : EventArgs
    {
        public SummarizeEventArgs(IList<BaseValidator> invalidValidators)
        {
            InvalidValidators = invalidValidators;
        }

        public IList<BaseValidator> InvalidValidators { get; private set; }
    }
}
