/*
 * Base for list records that hold a single string: each subclass names one string property, and
 * Record reads and writes it. DefineProperties registers that property, as a PowerShell-mapped one
 * when PSPropertyName is not null, with ValidateProperty as its validator, which calls the
 * overridable CheckValid. The XmlInclude list lets XML serialization of a DataRecord reference
 * write and read back the listed subclasses.
 */
using System;
using System.Xml.Serialization;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features
{
	[
	XmlInclude(typeof (Classification.Commtouch.CommtouchBypassedRecipient)),
	XmlInclude(typeof (Classification.Exchange.IPListProviders.IPAddressMatch)),
	XmlInclude(typeof (Classification.Exchange.Content.FilterPhrase)),
	XmlInclude(typeof (Classification.Exchange.Attachments.FileNameAttachmentFilterEntry)),
	XmlInclude(typeof(Classification.Exchange.Content.BypassedRecipient)),
	XmlInclude(typeof(Classification.Exchange.Content.BypassedSenderDomain)),
	XmlInclude(typeof(Classification.Exchange.Content.BypassedSender)),
	XmlInclude(typeof(Classification.Exchange.Senders.BlockedSender)),
	XmlInclude(typeof(Rules.RecipientWhiteList.RecipientWhiteListAccount)),
	XmlInclude(typeof(Classification.Exchange.IPListProviders.IPBlockListExceptionAddress)),
	XmlInclude(typeof(Classification.Exchange.Attachments.ContentTypeAttachmentFilterEntry)),
	XmlInclude(typeof(Classification.Exchange.Senders.BlockedDomain)),
	XmlInclude(typeof(Classification.Exchange.Senders.BlockedDomainAndSubdomains))
	]
	public abstract class DataRecord : PPEPSObject, IComparable, IComparable<DataRecord>
	{
		public abstract string PropertyName { get; }

		public virtual string PSPropertyName
		{
			get { return null; }
		}

		public override PPEPSCmd GetCmdlet
		{
			get { return null; }
		}

		public override PPEPSCmd SetCmdlet
		{
			get { return null; }
		}

		public override void InitializeFromString(string s)
		{
			this.Record = s;
		}

		public string Record
		{
			get { return (string) this.Properties[this.PropertyName].Value; }
			set { this.Properties[this.PropertyName].Value = value.Trim(); }
		}

		[XmlIgnore]
		public object Tag { get; set; }

		protected override void DefineProperties()
		{
			if (this.PSPropertyName != null)
				this.DefinePSProperty(this.PropertyName,
				                      this.PSPropertyName,
				                      typeof (string),
				                      string.Empty,
				                      (PSSetter) null,
				                      ValidateProperty);
			else
				this.DefineProperty(this.PropertyName, typeof (string), string.Empty, ValidateProperty);
		}

		public override string ToString()
		{
			return this.Record;
		}

		/// <summary>
		/// By default a record must be a valid SMTP address; subclasses override this to check
		/// other formats, such as domains.
		/// </summary>
		protected virtual bool CheckValid()
		{
			return SmtpAddress.IsValidSmtpAddress(this.Record);
		}

		protected ValidationResult ValidateProperty(PPEProperty property)
		{
			if (CheckValid())
				return property.CreateValidationResult(Validity.Valid);
			return property.CreateValidationResult(Validity.Invalid);
		}

		public int CompareTo(object obj)
		{
			return this.CompareTo(obj as DataRecord);
		}

		public int CompareTo(DataRecord other)
		{
			// A null other, or one with a null Record, sorts after this record.
			if (other == null || other.Record == null) return -1;

			// Compares other to this rather than this to other, so sorting gives descending order:
			// for this "b" and other "a", "a".CompareTo("b") is negative, so "b" sorts first.
			return other.Record.CompareTo(this.Record);
		}
	}
}
