/*
 * Holds the allowed and blocked phrase lists as two named properties. DefineProperties registers
 * each with an empty list as its default. The typed accessors read or replace the stored value,
 * casting it on the way out.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content
{
	public class CustomWordsSettings : PPEObject
	{
		public static class PropertyNames
		{
			public const string WhiteList = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.CustomWordsSettings.WhiteList";
			public const string BlockList = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.CustomWordsSettings.BlackList";
		}

		protected override void DefineProperties()
		{
			DefineProperty(PropertyNames.WhiteList, typeof(GoodContentFilterPhraseList),
			               new GoodContentFilterPhraseList());
			DefineProperty(PropertyNames.BlockList, typeof(BadContentFilterPhraseList),
			               new BadContentFilterPhraseList());
		}

		public GoodContentFilterPhraseList WhiteList
		{
			// The cast expects the value under this key to be a GoodContentFilterPhraseList; any
			// other type stored there makes this getter throw InvalidCastException.
			get { return (GoodContentFilterPhraseList)Properties[PropertyNames.WhiteList].Value; }
			set { Properties[PropertyNames.WhiteList].Value = value; }
		}

		public BadContentFilterPhraseList BlockList
		{
			get { return (BadContentFilterPhraseList)Properties[PropertyNames.BlockList].Value; }
			set { Properties[PropertyNames.BlockList].Value = value; }
		}
	}
}
