/*
 * Own class, written from its caller (OriginalMessageCorrespondentImprint, marked
 * [SuppressField("Now")]): names an inherited imprint field that a template of this imprint does not
 * offer.
 */
using System;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class SuppressFieldAttribute : Attribute
    {
        public SuppressFieldAttribute(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; private set; }
    }
}
