/*
 * Holds one auto-reply attachment as a policy object with a single external-file property. A path
 * string goes in through the setter, and the getter returns the file name of the PPEFileHolder
 * that the property keeps.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    [Serializable]
    public class AutoReplyAttachment : PPEObject
    {
        public AutoReplyAttachment() : base() { }
        public AutoReplyAttachment(String attachmentPath) { AttachmentPath = attachmentPath; }
        [SecurityPermission( SecurityAction.Demand, SerializationFormatter=true )]
        protected AutoReplyAttachment( SerializationInfo info, StreamingContext context ) : base() { }
        
        protected override void DefineProperties()
        {
            // The property starts as String.Empty and is defined as an external file property, not
            // a plain string property.
            DefineExternalFileProperty(PropertyNames.AttachmentPath, String.Empty);
        }

        public String AttachmentPath
        {
            // The stored value is cast to PPEFileHolder here, although the setter assigns a plain
            // string.
            get { return ((PPEFileHolder)Properties[PropertyNames.AttachmentPath].Value).FileName; }
            set { Properties[PropertyNames.AttachmentPath].Value = value; }
        }
        
        public static class PropertyNames
        {
            public const string AttachmentPath = "AutoReplyAttachment.AttachmentPath";
        }
    }
}
