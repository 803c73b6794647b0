/*
 * Requires a check box's Checked state to differ from InitialValue, so with the default of false
 * the box must be ticked. Setting ControlToValidate at run time attaches the inherited Validating
 * handler to the chosen control.
 */
namespace Melmeto.Common.UI
{
    #region Using Directives

    using System.Windows.Forms;
    using System.Drawing.Design;
    using System.Drawing;
    using System.ComponentModel;


    #endregion
   
    /// <summary>
    /// Validator that requires a check box to differ from its initial checked state
    /// </summary>
    [ToolboxBitmap(typeof(CheckFieldValidator), "Validation.RequiredFieldValidator.ico")]
    public class CheckFieldValidator : BaseValidator
	{
		#region Public Properties

        /// <summary>
        /// The override swaps in CheckBoxControlConverter, so the designer offers only check boxes.
        /// </summary>
        [Category("Behavior")]
        [Description("Sets or returns the input control to validate.")]
        [DefaultValue(null)]
        [TypeConverter(typeof(CheckBoxControlConverter))]
        public override Control ControlToValidate
        {
            get { return _controlToValidate; }
            set
            {
                if (_controlToValidate != null)
                {
                    _controlToValidate.Validating -= new CancelEventHandler(this.ControlToValidate_Validating);
                }
                _controlToValidate = value;
                // No handler is attached in the designer, so validation never runs while the form
                // is being designed.
                if ((_controlToValidate != null) && (!this.DesignMode))
                {
                    // Only the currently assigned control carries the handler.
                    _controlToValidate.Validating += new CancelEventHandler(this.ControlToValidate_Validating);
                }
            }
        }

        private bool _initialValue;
        /// <summary>
        /// Gets/sets the initial value of the control being validated.
        /// </summary>
        [Category("Behavior")]
        [Description("Sets or returns the base value for the validator. The default value is null.")]
        [DefaultValue(false)]
        public bool InitialValue
        {
            get { return _initialValue; }
            set { _initialValue = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A null target, or a control that is not a CheckBox, counts as valid.
        /// </summary>
        protected override bool EvaluateIsValid()
        {
            bool valid = true;

            CheckBox c = this.ControlToValidate as CheckBox;
            if (c != null)
            {
                // With InitialValue true, the box must be cleared to pass.
                valid = (c.Checked != this.InitialValue);
            }
            return valid;
        }

        #endregion
    }
}
