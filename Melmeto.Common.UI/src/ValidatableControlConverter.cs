/*
 * Limits the designer's reference picker for a validated control to text boxes, list boxes, combo
 * boxes and user controls. ReferenceConverter offers the components of the given type from the
 * design container and keeps only the values that IsValueAllowed accepts.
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
    public class ValidatableControlConverter : ReferenceConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        public ValidatableControlConverter(Type type)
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
            // The is checks also accept subclasses, so a derived text box or any user control can
            // be picked.
            return (
                value is TextBox ||
                value is ListBox ||
                value is ComboBox ||
                value is UserControl);
        }


    }
}
