/*
 * Lets the property grid edit a vCard property's value text in a multi-line drop-down box.
 * GetEditStyle asks for a drop-down, and EditValue writes the text back into the same property
 * object it was given.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	/// <summary>
	/// Edits the value text of a vCard property (placeholders and free text) in a drop-down box.
	/// </summary>
	public sealed class vCardPropertyEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			vCardPropertyBase property = value as vCardPropertyBase;
			// If the value is not a vCard property or there is no editor service, the value comes
			// back unchanged and no box is shown.
			IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			if (property == null || service == null)
				return value;

			using (TextBox box = new TextBox())
			{
				box.Multiline = true;
				box.Height = 60;
				box.Text = property.Value;
				// DropDownControl blocks until the drop-down closes; the text is then copied back
				// whether or not it changed.
				service.DropDownControl(box);
				property.Value = box.Text;
			}

			return property;
		}
	}
}
