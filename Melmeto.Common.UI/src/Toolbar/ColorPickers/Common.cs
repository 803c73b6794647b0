/*
 * Internal colour picker types: the unit a colour component's value is shown in, and handler
 * signatures whose sender is the colour space or component itself.
 */
using System;

namespace Melmeto.Common.UI.Toolbar.ColorPickers
{
	internal enum ComponentUnit
	{
        Degree,
		Percentage,
		Value
    }
	
	internal delegate void ColorSpaceEventHandler(ColorSpace sender, EventArgs e);
	internal delegate void ColorSpaceComponentEventHandler(ColorSpaceComponent sender, EventArgs e);    
}
