/*
 * Maps each colour to a description and raises Modified after each add, remove or clear done
 * through these methods, and after an InsertFixed that changes the contents. These methods hide
 * the Dictionary members rather than override them, so calls made through a Dictionary reference
 * raise no event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Melmeto.Common.Imaging
{
    public class ColorSet : Dictionary<Color, String>
    {
        public void Add(Color color, string description)
        {
            // On a duplicate key, base.Add throws before Modified is raised.
            base.Add(color, description);
            OnModified(this, new EventArgs());
        }

        public void Add(Color color)
        {
            // The description is the colour's Name: a colour name for named colours, or a hex ARGB
            // string for FromArgb ones.
            this.Add(color, color.Name);
        }

        public void Remove(Color color)
        {
            base.Remove(color);
            OnModified(this, new EventArgs());
        }

        public void InsertFixed(Color color, string colorName, int maximumNumberOfItems)
        {
            bool found = false;

            // Matches by ToArgb, so a named colour and a FromArgb colour of equal value count as
            // duplicates. A match changes nothing and raises no event.
            foreach (var value in this.Keys)
            {
                if (value.ToArgb() == color.ToArgb())
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                // Rebuilds the set with the new colour first, followed by at most
                // maximumNumberOfItems - 1 existing entries in enumeration order. For example, a
                // limit of 3 with four entries keeps the new colour and the first two. A limit of
                // 1 or less keeps only the new colour.
                Dictionary<Color, string> newcolors = new Dictionary<Color, string>();

                newcolors.Add(color, colorName);

                int i = 0;

                foreach (Color cl in this.Keys)
                {
                    if (i < maximumNumberOfItems - 1) //first position is taken by our insert
                    {
                        newcolors.Add(cl, this[cl]);
                        i += 1; //take into account the current item added
                    }
                }

                // Using base here, rather than this class's Clear and Add, raises a single
                // Modified after the refill instead of one per step.
                base.Clear();
                foreach (var cl in newcolors.Keys)
                {
                    base.Add(cl, newcolors[cl]);
                }

                OnModified(this, new EventArgs());
            }
        }

        public void Clear()
        {
            base.Clear();
            OnModified(this, new EventArgs());
        }

        protected void OnModified(Object sender, EventArgs e)
        {
            if (Modified != null)
                Modified(sender, e);
        }

        public event EventHandler Modified;
    }
}
