/*
 * Builds an XmlSerializer-friendly snapshot of an OutlookUser: the constructor wraps each of the
 * user's signatures once, while name, options, OWA signature and folder are read live from the
 * wrapped user whenever serialization asks for them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;

using Melmeto.DirectoryServices.UI;

namespace Melmeto.Connectors.OutlookSettings
{
    [Serializable]
    public class SerializableOutlookUser
    {
        private List<SerializableOutlookSignature> _signatures = new List<SerializableOutlookSignature>();

        public SerializableOutlookUser() { }

        private OutlookUser User { get; set; }

        public SerializableOutlookUser(OutlookUser user)
        {
            this.User = user;

            foreach (Signature signature in user.Signatures)
            {
                this.Signatures.Add(new SerializableOutlookSignature(signature));
            }
        }

        public List<SerializableOutlookSignature> Signatures
        {
            get
            {
                return this._signatures;
            }
        }

        public string UserName
        {
            get { 
                // The display name is derived from the user's directory entry on every read rather
                // than stored.
                return new LocalDirectoryEntryPresentation(this.User.DirectoryEntry).Name; 
            }
            set { }
        }

        public OutlookUserOptions UserOptions
        {
            get { 
                return this.User.Options; 
            }
            set { }
        }

        public SerializableOutlookSignature OWASignature
        {
            get { 
                // A new wrapper, with freshly numbered images, is built on each read; when the
                // user has no OWA signature, null is returned.
                if(this.User.OWASignature != null)
                    return new SerializableOutlookSignature((Signature)this.User.OWASignature); 
                   
                return null;
            }
            // The empty setter only makes the property visible to XmlSerializer.
            set { }
        }

        public string FolderGuid
        {
            get { 
                return this.User.SignatureFolder; 
            }
            set { }
        }
    }
}
