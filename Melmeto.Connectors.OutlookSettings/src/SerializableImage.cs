/*
 * Wraps an EmbeddedImage for XmlSerializer, exposing a per-process serial number and the image's
 * two address strings instead of the image itself.
 */
using Melmeto.Data.Converters;
using System.Xml.Serialization;
using System.Threading;

namespace Melmeto.Connectors.OutlookSettings
{
    public class SerializableImage
    {
        private static int serialBase = 0;

        public SerializableImage() { }

        public int Serial { get; set; }
        public SerializableImage(EmbeddedImage image)
        {
            // Interlocked keeps serials distinct across threads; the first wrapped image gets 1,
            // the next 2, while the parameterless constructor leaves Serial at 0.
            this.Serial = Interlocked.Increment(ref serialBase);
            this.Image = image;
        }
        [XmlIgnore]
        public EmbeddedImage Image { get; set; }
        public string Uri 
        { 
            get { 
                return this.Image.Uri.ToString(); 
            }
            set { }
        }

        public string UriInMarkup 
        {
            get { 
                return this.Image.UrlInMarkup; 
            }
            set { }
        }
    }
}
