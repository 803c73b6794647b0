/*
 * Attribute whose description text is looked up by resource key in the mail-rules string
 * resources, using the culture those resources are set to.
 */
using System;

using Melmeto.Common;
using Resm = Melmeto.Connectors.MailRules.Resources.Strings;

namespace Melmeto.Connectors.MailRules
{
	[AttributeUsage (AttributeTargets.All, Inherited = true, AllowMultiple = false)]
	internal sealed class MailRulesResourceDescriptionAttribute
		: ResourceDescriptionAttribute
	{
		public MailRulesResourceDescriptionAttribute (String resourceKey)
			: base (resourceKey)
		{
		}
		
		protected override String GetResourceDescription (String resourceKey)
		{
			return Resm.ResourceManager.GetString (resourceKey, Resm.Culture);
		}
	}
}
