/*
 * Maps ShadedColor keys to descriptions and raises Modified after adds and removes made through
 * its own Add and Remove. These hide rather than override the base methods, so the event fires
 * only through a ShadedColorSet reference. Keys compare by reference, since ShadedColor keeps the
 * default equality.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Melmeto.Common.Imaging
{
    public class ShadedColorSet : Dictionary<ShadedColor, string>
    {
        public void Add(ShadedColor color, string description)
        {
            // A duplicate key throws here, before the event is raised.
            base.Add(color, description);
            OnModified(this, new EventArgs());
        }

        public void Add(ShadedColor color)
        {
            Add(color, color.Color.Name);
        }

        public void Remove(ShadedColor color)
        {
            base.Remove(color);
            // The event is raised even when the key was absent.
            OnModified(this, new EventArgs());
        }
        
        public bool ContainsKey(Color color)
        {
            foreach (ShadedColor key in Keys)
            {
                // Color equality also compares the name, so a named colour and the same value
                // built from ARGB do not match.
                if (key.Color == color)
                    return true;

                if (key.Shades != null && key.Shades.Count > 0)
                {
                    foreach (ColorShade shade in key.Shades)
                    {
                        if (shade.Color == color)
                            return true;
                    }
                }
            }
            return false;
        }

        public event EventHandler Modified;
        protected void OnModified(object sender, EventArgs e)
        {
            if (Modified != null)
                Modified(sender, e);
        }
    }
}
