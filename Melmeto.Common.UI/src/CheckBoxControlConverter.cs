/*
 * Limits the designer picker to CheckBox instances and their subclasses. CheckFieldValidator uses
 * it on its ControlToValidate property, so only check boxes can be chosen as its target.
 */
namespace Melmeto.Common.UI
{
    #region Namespaces
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    
    #endregion

    /// <summary>
    /// A class to convert a string to a control.
    /// </summary>
    public class CheckBoxControlConverter : ReferenceConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        public CheckBoxControlConverter(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Override to specify what controls are validatable.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override bool IsValueAllowed(
            System.ComponentModel.ITypeDescriptorContext context,
            Object value)
        {
            return (
                value is CheckBox);
        }


    }
}
