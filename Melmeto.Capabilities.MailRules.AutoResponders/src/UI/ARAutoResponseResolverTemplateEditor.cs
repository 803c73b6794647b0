/*
 * A sealed, non-generic editor that fixes the directory-resolver lightweight editor to
 * AutoResponseCorrespondentTemplate and adds no members.
 */
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;
using Melmeto.Common.UI.Editors.Lightweight_Editors;
namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
	public sealed class ARAutoResponseResolverTemplateEditor : LightweightEditorWithDirectoryResolver<AutoResponseCorrespondentTemplate>
	{
	}
}
