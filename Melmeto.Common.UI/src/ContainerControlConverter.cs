/*
 * Limits a designer reference picker to controls that can hold others: group boxes, tab controls,
 * panels, tab pages, forms and user controls. ReferenceConverter offers only the candidates for
 * which IsValueAllowed returns true.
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
    public class ContainerControlConverter : ReferenceConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        public ContainerControlConverter(Type type) : base(type)
        {
        }

        /// <summary>
        /// Override to specify what controls are containers.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override bool IsValueAllowed(
            ITypeDescriptorContext context, Object value)
        {
            // Subclasses of these types pass as well, because is matches derived types.
            return (value is GroupBox ||
                    value is TabControl ||
                    value is Panel ||
                    value is TabPage ||
                    value is Form ||
                    value is UserControl);
        }
    }

}
