using System;

namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// The text shown for a recipient type (a field of <see cref="ADObjectPresentationType"/>);
    /// the presentation reads <see cref="recipientTypeDescription"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class RecipientTypeDescription : Attribute
    {
        public RecipientTypeDescription(string description)
        {
            recipientTypeDescription = description;
        }

        public string recipientTypeDescription;
    }
}
