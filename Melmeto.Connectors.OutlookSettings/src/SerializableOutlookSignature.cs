/*
 * Flattens a Signature into XmlSerializer-friendly form: the constructor wraps each embedded image
 * in a SerializableImage once, and the other properties read the options and the HTML, RTF and
 * plain-text parts straight from the wrapped signature on each access.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Melmeto.Connectors.OutlookSettings
{
    public class SerializableOutlookSignature
    {
        private List<SerializableImage> _images = new List<SerializableImage>();

        public SerializableOutlookSignature() { }

        public SerializableOutlookSignature(Signature signature)
        {
            this.Signature = signature;

            foreach (Melmeto.Data.Converters.EmbeddedImage image in this.Signature.Images)
            {
                this.Images.Add(new SerializableImage(image));
            }
        }

        private Signature Signature { get; set; }

        public List<SerializableImage> Images
        {
            get
            {
                return _images;
            }
        }

        public SignatureOptions SignatureOptions 
        { 
            get { 
                return this.Signature.Options; 
            }
            // Each empty setter lets XmlSerializer treat the property as read/write so it is
            // written out; any value supplied during deserialization is dropped.
            set { }
        }

        public string HTML
        {
            get { 
                return this.Signature.HTMLPart; 
            }

            set { }
        }

        public string RTF
        {
            get { 
                return this.Signature.RTFPart; 
            }

            set { }
        }

        public string PlainText
        {
            get { 
                return this.Signature.TextPart; 
            }

            set { }
        }
    }
}
