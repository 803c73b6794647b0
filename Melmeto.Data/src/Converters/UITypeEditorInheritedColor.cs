using System;

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;

using System.Security.Permissions;
using Melmeto.Common.UI.TypeEditors;
namespace Melmeto.Data.Converters
{
	/// <summary>
	/// A pure version of the UITypeEditorColor that renders a rectangle with a cross through it
	/// if it (or an inherited value) is Color.Empty.
	/// </summary>
	public class UITypeEditorInheritedColor : UITypeEditorColor
	{
		/// <summary>
		/// Draws the value the property actually takes, inherited if need be, rather than the raw
		/// value the grid passes.
		/// </summary>
		public override void PaintValue(PaintValueEventArgs e)
		{
			Rectangle r = e.Bounds;
			
			if (e.Value == null) return;

			object instance = e.Context.Instance;
			PropertyDescriptor propDescriptor = e.Context.PropertyDescriptor;
			
			// Unwrap nested DesignProperty layers to reach the real component and descriptor.
			while (propDescriptor is DesignProperty)
			{
				instance = ((DesignProperty)propDescriptor).Component;
				propDescriptor = ((DesignProperty)propDescriptor).BaseDescriptor;
			}
			
			InheritedPropertyHelper.InheritedPropertyValue value = InheritedPropertyHelper.FindEffectiveValue(instance, propDescriptor);
			
			if (value.IsNull)
            {
				base.PaintValue(e);	
				return;
			}
			
			// Assumes the property is a Color; any other effective value type throws here.
			Color color = (Color)value.Value;

			if (color.Equals(Color.Empty))
			{
					e.Graphics.FillRectangle(SystemBrushes.Window, r);	// Just fill with the w/b window colour
					Pen p = new Pen(Color.FromArgb(255,195,116));	    // Don't like the default red - too severe.
					// Drawn one pixel inside the bounds on each edge so the cross stays clear of
					// the swatch border.
					e.Graphics.DrawLine(p, r.Left+1, r.Top+1, r.Right-2, r.Bottom-2);		// Put a big diagonal cross in
					e.Graphics.DrawLine(p, r.Right-2, r.Top+1, r.Left+1, r.Bottom-2);
					p.Dispose();
					return;
			}
				
			SolidBrush brush = new SolidBrush(color);
			e.Graphics.FillRectangle(brush, r);
			brush.Dispose();
		}
	}
}
