/*
 * A sealed lightweight editor fixed to AutoResponseTemplate; the content panel uses it as its
 * reply-subject box.
 */
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;
using Melmeto.Common.UI.Editors.Lightweight_Editors;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
	public sealed class ARAutoResponseSingleLineTemplateEditor : LightweightEditor<AutoResponseTemplate>
	{
	}
}
