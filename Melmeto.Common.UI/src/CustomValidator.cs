/*
 * Hands the validity decision to the subscribers of its Validating event. EvaluateIsValid builds
 * arguments with Valid set to false and the target control, raises the event, and returns whatever
 * Valid holds afterwards. With no subscribers, validation always fails.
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

    [ToolboxBitmap(typeof(CustomValidator), "Validation.CustomValidator.ico")]
    [DefaultEvent("Validating")]
    public class CustomValidator : BaseValidator
    {
        public delegate void ValidatingEventHandler(object sender, ValidatingCancelEventArgs e);

        [Category("Action")]
        [Description("Occurs when the CustomValidator validates the value of the ControlToValidate property.")]
        public event ValidatingEventHandler Validating;

		/// <summary>
		/// Subscribers run in order on the same arguments object, so the last one to set Valid
		/// decides the result.
		/// </summary>
		public void OnValidating(ValidatingCancelEventArgs e) 
		{
			if( this.Validating!=null ) 
			{
				this.Validating(this,e);
			}
		}
        
        #region Public Properties

        /// <summary>
        /// Carries the verdict in both directions: handlers read the target control and write
        /// Valid.
        /// </summary>
        public class ValidatingCancelEventArgs
        {
            private bool _valid;
            private Control _controlToValidate;

            public ValidatingCancelEventArgs(bool valid, Control controlToValidate)
            {
                _valid = valid;
                _controlToValidate = controlToValidate;
            }

            public bool Valid
            {
                get { return _valid; }
                set { _valid = value; }
            }

            public Control ControlToValidate
            {
                get { return _controlToValidate; }
                set { _controlToValidate = value; }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
		/// Determins if the control is valid.
		/// </summary>
		/// <returns>A bool indicating whether the control is valid.</returns>
		protected override bool EvaluateIsValid() 
		{
			// Valid starts false, so a handler must set it to true for the control to pass.
			ValidatingCancelEventArgs eventArgs = new ValidatingCancelEventArgs(
				false,
				this.ControlToValidate);

			this.OnValidating(eventArgs);

			return eventArgs.Valid;
		}

        #endregion
    }
}
