/*
 * Keeps an icon as bytes in the GDIObjectHolder backing stream and can carry a second holder,
 * Modifier, whose image is drawn over it when rendered. SaveToBacking stores an Icon by saving it
 * into a new MemoryStream. CreateObject rebuilds an Icon from a copy of that stream. Id joins the
 * holder's id with the modifier's, and GetHashCode follows Id.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Melmeto.Common.Imaging.Icons
{
    [Serializable]
    public class IconHolder : GDIObjectHolder<Icon>
    {
        internal IconHolder Modifier { get; private set; }

        public IconHolder()
            : base()
        {
        }

        public IconHolder(IconHolder other)
            : base(other)
        {
            // The copy shares the same Modifier instance rather than copying it.
            Modifier = other.Modifier;
        }

        public IconHolder(Stream backingStream)
            : base(backingStream)
        {
        }

        public IconHolder(Icon icon)
            : base(icon)
        {
        }

        public IconHolder(IconHolder other, IconHolder modifier)
            : this(other)
        {
            Modifier = modifier;
        }

        public IconHolder(Icon icon, IconHolder modifier)
            : this(icon)
        {
            Modifier = modifier;
        }

        /// <summary>
        /// The modifier Icon is wrapped in its own holder so that Id and rendering can treat it
        /// like any other modifier.
        /// </summary>
        public IconHolder(Icon icon, Icon modifier)
            : this(icon, new IconHolder(modifier))
        {
        }

        public IconHolder(Type resourceType, string propertyName)
            : base(resourceType, propertyName)
        {
        }

        public IconHolder(Type resourceType, string propertyName, IconHolder modifier)
            : this(resourceType, propertyName)
        {
            Modifier = modifier;
        }

        public override void SaveToBacking(Icon obj)
        {
            // Save leaves the MemoryStream positioned at its end, so CreateObject rewinds it
            // before reading.
            MemoryStream ms = new MemoryStream();
            obj.Save(ms);
            BackingStream = ms;
        }

        public override Icon CreateObject()
        {
            Stream stream = this.BackingStream;
            // CopyTo reads from the current position, so without this rewind the copy could be
            // empty or partial.
            stream.Position = 0;
            // Mono's Icon closes the stream it reads: it reads a copy, so the holder can make the icon again.
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            return new Icon(copy);
        }

        public override string Id
        {
            get
            {
                // For example, a base id A with modifier id B gives "A+B". Modifiers nest, so a
                // chain gives "A+B+C".
                if (Modifier != null)
                    return String.Format("{0}+{1}", base.Id, Modifier.Id);
                return base.Id;
            }
        }

        public Bitmap ToSmallBitmap()
        {
            return this.ToBitmap(SystemInformation.SmallIconSize);
        }

        public override int GetHashCode()
        {
            // Holders whose Id strings match hash alike, which includes their modifier chain.
            return this.Id.GetHashCode();
        }
    }
}
