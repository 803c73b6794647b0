/*
 * An internal, sealed editor that fixes the directory-resolver lightweight editor to
 * OriginalMessageCorrespondentTemplate and takes all of its behaviour from that base.
 */
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;
using Melmeto.Common.UI.Editors.Lightweight_Editors;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI 
{
    internal sealed class AROriginalMessageResolverTemplateEditor :
        LightweightEditorWithDirectoryResolver<OriginalMessageCorrespondentTemplate>
    {
    }
}
