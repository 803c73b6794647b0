/*
 * Passes only when the target control's trimmed text differs from the trimmed InitialValue. A null
 * InitialValue counts as empty, so by default any non-blank text passes.
 */
namespace Melmeto.Common.UI
{
    #region Using Directives

    using System;
    using System.Windows.Forms;
    using System.Drawing.Design;
    using System.Drawing;
    using System.ComponentModel;


    #endregion
   
    /// <summary>
    /// Validator that requires the text of a control to differ from its initial value
    /// </summary>
    [ToolboxBitmap(typeof(RequiredFieldValidator), "Validation.RequiredFieldValidator.ico")]
    public class RequiredFieldValidator : BaseValidator
    {
        #region Public Properties

        private string _initialValue;
        /// <summary>
        /// Gets/sets the initial value of the control being validated.
        /// </summary>
        [Category("Behavior")]
        [Description("Sets or returns the base value for the validator. The default value is null.")]
        [DefaultValue(null)]
        public string InitialValue
        {
            get { return _initialValue; }
            set { _initialValue = value; }
        }

        #endregion

        #region Public Methods

        protected override bool EvaluateIsValid()
        {
            // ControlToValidate must be set before validation, since its Text is read directly.
            string value = this.ControlToValidate.Text.Trim();
            string testValue = (this._initialValue == null) ? String.Empty : this._initialValue.Trim();
            // The comparison is ordinal and case-sensitive. For example, with InitialValue
            // "Select" the text "  Select " fails, while "select" passes.
            return (value != testValue);
        }

        #endregion
    }
}
