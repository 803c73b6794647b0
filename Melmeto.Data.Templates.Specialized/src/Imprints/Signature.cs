using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Melmeto.Common.Attributes;
using Melmeto.DirectoryServices;

namespace Melmeto.Data.Templates.Specialized
{
    /// <summary>
    /// The imprint of a signature, disclaimer or campaign template written into a user's Outlook
    /// settings: its fields are the directory attributes of User.
    /// </summary>
    public abstract class Signature : Imprint
    {
        /// <summary>The directory user the signature is written for.</summary>
        public LocalDirectoryEntry User { get; set; }

        /// <summary>The user's sequence number within one deployment run.</summary>
        public int UserSequential { get; set; }

        /// <summary>The directory attribute a field property reads (empty when it reads none).</summary>
        public string GetADFieldFrom(PropertyInfo property)
        {
            ADFieldNameAttribute attribute = Attribute.GetCustomAttribute(property, typeof(ADFieldNameAttribute)) as ADFieldNameAttribute;
            return attribute != null ? attribute.ADFieldName : string.Empty;
        }

        /// <summary>
        /// The directory fields a signature reads: its properties that name an attribute (the compiled template's own
        /// included), so its User is read with them; a compiled template adds the other properties it reads.
        /// </summary>
        public override List<PropertyInfo> UsedProperties
        {
            get { return new List<PropertyInfo>(Array.FindAll(GetType().GetProperties(), property => GetADFieldFrom(property).Length > 0)); }
        }

        /// <summary>The first value of the user's attribute as text; empty when there is no user or value.</summary>
        protected string GetStringValue(string adFieldName)
        {
            if (User == null || !User.PropertyValues.ContainsKey(adFieldName))
                return string.Empty;
            List<object> values = User.PropertyValues[adFieldName];
            if (values == null || values.Count == 0 || values[0] == null)
                return string.Empty;
            return values[0].ToString();
        }

        [DisplayName("Display name")]
        [Category("User")]
        [ADFieldName("displayName")]
        public string DisplayName
        {
            get { return GetStringValue("displayName"); }
        }

        [DisplayName("E-mail address")]
        [Category("User")]
        [ADFieldName("mail")]
        public string EmailAddress
        {
            get { return GetStringValue("mail"); }
        }

        [DisplayName("Job title")]
        [Category("User")]
        [ADFieldName("title")]
        public string JobTitle
        {
            get { return GetStringValue("title"); }
        }

        [DisplayName("Company")]
        [Category("User")]
        [ADFieldName("company")]
        public string CompanyName
        {
            get { return GetStringValue("company"); }
        }

        [DisplayName("Telephone")]
        [Category("User")]
        [ADFieldName("telephoneNumber")]
        public string Telephone
        {
            get { return GetStringValue("telephoneNumber"); }
        }

        [DisplayName("Other telephone")]
        [Category("User")]
        [ADFieldName("otherTelephone")]
        public string OtherTelephone
        {
            get { return GetStringValue("otherTelephone"); }
        }

        [DisplayName("Fax")]
        [Category("User")]
        [ADFieldName("facsimileTelephoneNumber")]
        public string Fax
        {
            get { return GetStringValue("facsimileTelephoneNumber"); }
        }

        [DisplayName("Mobile")]
        [Category("User")]
        [ADFieldName("mobile")]
        public string Mobile
        {
            get { return GetStringValue("mobile"); }
        }

        [DisplayName("IP phone")]
        [Category("User")]
        [ADFieldName("ipPhone")]
        public string IpPhone
        {
            get { return GetStringValue("ipPhone"); }
        }

        [DisplayName("Web page")]
        [Category("User")]
        [ADFieldName("wWWHomePage")]
        public string WebPage
        {
            get { return GetStringValue("wWWHomePage"); }
        }
    }

    /// <summary>The imprint of a disclaimer template.</summary>
    public abstract class Disclaimer : Signature
    {
    }

    /// <summary>The imprint of a campaign (banner) template.</summary>
    public abstract class Campaign : Signature
    {
    }
}
