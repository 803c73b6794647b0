/*
 * Checks the target control's trimmed text against ValidationExpression, ignoring case. Blank text
 * always passes, so a field that must be filled in also needs a RequiredFieldValidator.
 */
namespace Melmeto.Common.UI
{
    #region Using Directives

    using System;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Drawing.Design;
    using System.Drawing;
    using System.ComponentModel;
   
    #endregion

    [ToolboxBitmap(typeof(RegularExpressionValidator), "Validation.RegularExpressionValidator.ico")]
    public class RegularExpressionValidator : BaseValidator
    {
        #region Private Fields

        /// <summary>
        /// Starts empty, and an empty pattern matches any text.
        /// </summary>
        private string _validationExpression = String.Empty;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets/sets the regular expression that must be used to verify if the contents of the validated control.
        /// </summary>
        [Category("Behavior")]
        [Description("Sets or returns the regular expression that determines the pattern used to validate a field.")]
        [DefaultValue("")]
        public string ValidationExpression
        {
            get { return _validationExpression; }
            set { _validationExpression = value; }
        }
        #endregion

        #region Public Methods

        protected override bool EvaluateIsValid()
        {
            bool valid = true;
            // Blank or whitespace-only text skips the pattern and is valid.
            if (this.ControlToValidate.Text.Trim() != String.Empty)
            {
                // IsMatch succeeds if the pattern matches anywhere in the text; for example, \d+
                // accepts "abc1" unless the pattern is anchored with ^ and $. Singleline lets a
                // dot match line breaks.
                valid = (Regex.IsMatch(this.ControlToValidate.Text.Trim(), 
                    this._validationExpression.Trim(), 
                    (RegexOptions.Singleline | RegexOptions.IgnoreCase)));
            }
            return valid;
        }

        #endregion
    }
}
