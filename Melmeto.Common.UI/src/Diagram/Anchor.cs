/*
 * Holds a diagram point with an optional label and label position. The constructors chain, so any
 * value not passed keeps its default: TextLocation (0, 0) and Text null.
 */
namespace Melmeto.Common.UI.Diagram
{
    using System;
    using System.Drawing;

    public class Anchor
    {
        /* Settings */
        
        public PointF Location { get; set; }

        public String Text { get; set; }

        public PointF TextLocation { get; set; }

        public Anchor(PointF location)
        {
            Location = location;
        }

        public Anchor (PointF location, PointF textLocation) : this (location)
        {
            TextLocation = textLocation;
        }

        public Anchor(PointF location, PointF textLocation, String text) : this (location, textLocation)
        {
            Text = text;
        }

    }
}
