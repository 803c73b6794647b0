/*
 * Models one content filter phrase as a DataRecord, with the phrase text in Record and an
 * Influence property marking it as a good or bad word. Adding runs Add-ContentFilterPhrase with
 * the Phrase and Influence parameters. Removing runs Remove-ContentFilterPhrase with Phrase and
 * Confirm. No get or set cmdlet exists for a single phrase. GoodFilterPhrase and BadFilterPhrase
 * fix Influence in their constructors and count as valid only while it keeps that value.
 */
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content
{
	public class FilterPhrase : DataRecord
	{
		/// <summary>
		/// The chained parameterless constructor runs first, so these assignments overwrite
		/// anything it leaves in Record or Influence.
		/// </summary>
		public FilterPhrase(string phrase, string influence)
			: this()
		{
			Record = phrase;
			Influence = influence;
		}

		protected override bool CheckValid()
		{
			// A null or empty phrase makes the record invalid whatever its Influence.
			return !string.IsNullOrEmpty(Record);
		}

		#region Nested type: PropertyNames

		public static class PropertyNames
		{
			public static readonly string Influence = "ContentFilterPhrase.Influence";
			public static readonly string Phrase = "ContentFilterPhrase.Phrase";

			public static readonly string Confirm = "ContentFilterPhrase.Confirm";
		}

		#endregion

		#region Nested type: PSPropertyNames

		public static class PSPropertyNames
		{
			public static readonly string Influence = "Influence";
			public static readonly string Phrase = "Phrase";

			public static readonly string Confirm = "Confirm";
		}

		#endregion

		#region Overrides

		public FilterPhrase()
		{
		}

		public override PPEPSCmd GetCmdlet
		{
			get { return null; }
		}

		public override PPEPSCmd SetCmdlet
		{
			get { return null; }
		}

		public override PPEPSCmd AddCmdlet
		{
			get
			{
				return
					new PPEPSCmd("Add-ContentFilterPhrase",
					             PSPropertyNames.Phrase, PSPropertyNames.Influence);
			}
		}

		public override PPEPSCmd RemoveCmdlet
		{
			get
			{
				return
					new PPEPSCmd("Remove-ContentFilterPhrase",
					             PSPropertyNames.Phrase, PSPropertyNames.Confirm);
			}
		}

		#endregion

		#region Properties

		public string Influence
		{
			// ToString runs on the stored value, so this throws if Influence holds null; the two
			// subclass constructors always assign it.
			get { return Properties[PropertyNames.Influence].Value.ToString(); }
			set { Properties[PropertyNames.Influence].Value = value; }
		}

		public override System.Collections.Generic.IEnumerable<string> RequiredSnapIns
		{
			get { return new string[] { MessageHelper.GetExchangePowerShellName()}; }
		}

		protected override void DefineProperties()
		{
			base.DefineProperties();
			DefinePSProperty(PropertyNames.Influence, PSPropertyNames.Influence, typeof(string));
			// Confirm is a bool that defaults to false and is one of the two parameters
			// RemoveCmdlet names.
			DefinePSProperty(PropertyNames.Confirm, PSPropertyNames.Confirm, typeof(bool), false);
		}

		public override string PropertyName
		{
			get { return PropertyNames.Phrase; }
		}

		public override string PSPropertyName
		{
			get { return PSPropertyNames.Phrase; }
		}

		#endregion
	}

	public class GoodFilterPhrase : FilterPhrase
	{
		public GoodFilterPhrase()
		{
			Influence = "GoodWord";
		}

		public override bool IsValid
		{
			// Compares against the same literal the constructor assigns, so if Influence is later
			// set to "BadWord" this phrase reports itself invalid.
			get { return Influence == "GoodWord"; }
		}
	}

	public class BadFilterPhrase : FilterPhrase
	{
		public BadFilterPhrase()
		{
			Influence = "BadWord";
		}

		public override bool IsValid
		{
			// Compares against the same literal the constructor assigns, so if Influence is later
			// set to "GoodWord" this phrase reports itself invalid.
			get { return Influence == "BadWord"; }
		}
	}
}
