/*
 * Defines the greylisting filter's five settings as engine properties: three periods kept as
 * time-span text and two integer entry limits. Each typed accessor reads or writes the property
 * stored under its key in PropertyNames, so the editor panel and the property table share one set
 * of keys. DefineProperties registers the defaults and attaches ValidateTimeSpan to the three
 * period properties only, so the entry limits get no validator here.
 */
using System;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting
{
	public class GreylistingSettings : PPEObject
	{
		public string VerifiedExpirationTime
		{
			get
			{
				return (string)Properties[PropertyNames.VerifiedExpirationTime].Value;
			}
			set
			{
				Properties[PropertyNames.VerifiedExpirationTime].Value = value;
			}
		}

		public string UnverifiedExpirationTime
		{
			get
			{
				return (string)Properties[PropertyNames.UnverifiedExpirationTime].Value;
			}
			set
			{
				Properties[PropertyNames.UnverifiedExpirationTime].Value = value;
			}
		}

		public string InitialBlockingPeriod
		{
			get
			{
				return (string)Properties[PropertyNames.InitialBlockingPeriod].Value;
			}
			set
			{
				Properties[PropertyNames.InitialBlockingPeriod].Value = value;
			}
		}

		public int MaxVerifiedEntries
		{
			get
			{
				return (int)Properties[PropertyNames.MaxVerifiedEntries].Value;
			}
			set
			{
				Properties[PropertyNames.MaxVerifiedEntries].Value = value;
			}
		}

		public int MaxUnverifiedEntries
		{
			get
			{
				return (int)Properties[PropertyNames.MaxUnverifiedEntries].Value;
			}
			set
			{
				Properties[PropertyNames.MaxUnverifiedEntries].Value = value;
			}
		}

		protected override void DefineProperties()
		{
			// Defaults come from TimeSpan.ToString, so 14 days is stored as "14.00:00:00", 4 hours
			// as "04:00:00" and 2 minutes as "00:02:00", the same text form the editor panel shows
			// and parses.
			DefineProperty(PropertyNames.VerifiedExpirationTime, typeof(string), new TimeSpan(14, 0, 0, 0).ToString(), ValidateTimeSpan);
			DefineProperty(PropertyNames.UnverifiedExpirationTime, typeof(string), new TimeSpan(0, 4, 0, 0).ToString(), ValidateTimeSpan);
			DefineProperty(PropertyNames.InitialBlockingPeriod, typeof(string), new TimeSpan(0, 0, 2, 0).ToString(), ValidateTimeSpan);
			DefineProperty(PropertyNames.MaxVerifiedEntries, typeof(int), 100000);
			DefineProperty(PropertyNames.MaxUnverifiedEntries, typeof(int), 10000);
		}
		
		/// <summary>
		/// Rejects a period whose text either fails to parse or parses to exactly zero, because
		/// TryParse leaves timeSpan at zero when it fails and both cases reach the same Error
		/// branch. For example "1.02:00:00" parses to one day two hours and is Ok, while "abc" and
		/// "00:00:00" both give Error.
		/// </summary>
		private ValidationResult ValidateTimeSpan(PPEProperty property)
		{
			TimeSpan timeSpan = TimeSpan.Zero;
			TimeSpan.TryParse(Convert.ToString(property.Value), out timeSpan);

			return timeSpan == TimeSpan.Zero ? property.CreateValidationResult(Validity.Invalid) : property.CreateValidationResult(Validity.Valid);
		}

		/// <summary>
		/// These keys index the property table and are also used by the editor panel to map each
		/// property to its control, so renaming one affects both.
		/// </summary>
		public static class PropertyNames
		{
			public const string VerifiedExpirationTime = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.GreylistingFilter.GreylistingSettings.VerifiedExpirationTime";
			public const string UnverifiedExpirationTime = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.GreylistingFilter.GreylistingSettings.UnverifiedExpirationTime";
			public const string InitialBlockingPeriod = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.GreylistingFilter.GreylistingSettings.InitialBlockingPeriod";
			public const string MaxVerifiedEntries = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.GreylistingFilter.GreylistingSettings.MaxVerifiedEntries";
			public const string MaxUnverifiedEntries = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.GreylistingFilter.GreylistingSettings.MaxUnverifiedEntries";
		}
	}
}
