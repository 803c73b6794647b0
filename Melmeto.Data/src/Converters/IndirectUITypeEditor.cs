/*
 * Lets one grid row use the UITypeEditor of a property on another component. GetEditor looks up
 * the real editor on the target descriptor and wraps it. Each call then gives the real editor an
 * IndirectDescriptorContext whose Instance and PropertyDescriptor point at the target, while
 * container, services and change notifications go to the grid's own context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Melmeto.Data.Converters
{
	public class IndirectUITypeEditor : UITypeEditor
	{
		public class IndirectDescriptorContext : ITypeDescriptorContext
		{
			public IndirectDescriptorContext (IndirectUITypeEditor indirectEditor, ITypeDescriptorContext baseContext)
			{
				IndirectEditor = indirectEditor;
				BaseContext = baseContext;
			}
			public IndirectUITypeEditor IndirectEditor { get; private set; } 
			public ITypeDescriptorContext BaseContext { get; private set; }

			#region ITypeDescriptorContext Members

			public IContainer Container
			{
				get { return BaseContext.Container; }
			}

			public object Instance
			{
				// Instance and PropertyDescriptor report the target rather than the grid row, so
				// the wrapped editor reads and inspects the target property.
				get { return IndirectEditor.Component; }
			}

			public void OnComponentChanged()
			{
				if (BaseContext != null)
					BaseContext.OnComponentChanged();
			}

			public bool OnComponentChanging()
			{
				// With no base context the change is allowed.
				return BaseContext == null || BaseContext.OnComponentChanging();
			}

			public PropertyDescriptor PropertyDescriptor
			{
				get { return IndirectEditor.PropertyDescriptor; }
			}

			#endregion

			#region IServiceProvider Members

			public object GetService(Type serviceType)
			{
				return BaseContext.GetService(serviceType);
			}

			#endregion
		}

		private IndirectUITypeEditor(object component, PropertyDescriptor propDescriptor, UITypeEditor baseEditor)
		{
			BaseEditor = baseEditor;
			Component = component;
			PropertyDescriptor = propDescriptor;
		}

		public static IndirectUITypeEditor GetEditor(object component, PropertyDescriptor propDescriptor, Type editorType)
		{
			// Returns null when the descriptor has no editor of the requested kind or it is not a
			// UITypeEditor, so callers can fall back to default editing.
			var x = propDescriptor.GetEditor(editorType) as UITypeEditor;
			if (x == null)
				return null;

			return new IndirectUITypeEditor(component, propDescriptor, x);
		}

		public object Component { get; set; }
		public PropertyDescriptor PropertyDescriptor { get; set; }
		private UITypeEditor BaseEditor { get; set; }

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The target property's current value is edited and written back to the target; the
			// incoming value is returned unchanged, so the grid row's own value stays as it was.
			PropertyDescriptor.SetValue(Component, 
				BaseEditor.EditValue(new IndirectDescriptorContext(this, context), provider, 
				  PropertyDescriptor.GetValue(Component)));
			
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return BaseEditor.GetEditStyle(new IndirectDescriptorContext(this, context));
		}
		
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return BaseEditor.GetPaintValueSupported(new IndirectDescriptorContext(this, context));
			
		}
		
		public override bool IsDropDownResizable
		{
			get
			{
				return BaseEditor.IsDropDownResizable;
			}
		}
		
		public override void PaintValue(PaintValueEventArgs e)
		{
			// Paints the target property's value rather than e.Value.
			BaseEditor.PaintValue(new PaintValueEventArgs(new IndirectDescriptorContext(this, e.Context), PropertyDescriptor.GetValue(Component), e.Graphics, e.Bounds));
		}
	}
}
