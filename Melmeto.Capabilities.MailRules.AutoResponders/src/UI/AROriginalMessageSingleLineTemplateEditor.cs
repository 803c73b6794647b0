/*
 * An internal, sealed lightweight editor fixed to OriginalMessageTemplate, with every behaviour
 * taken from the base class.
 */
using Melmeto.Common.UI.Editors.Lightweight_Editors;
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
    internal sealed class AROriginalMessageSingleLineTemplateEditor 
        : LightweightEditor<OriginalMessageTemplate>
    { 
    }
}
