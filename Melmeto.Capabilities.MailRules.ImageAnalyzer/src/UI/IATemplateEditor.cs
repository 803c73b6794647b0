/*
 * Binds the multiline lightweight editor base to IATemplate and adds no members or behaviour of
 * its own.
 */
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates;
using Melmeto.Common.UI.Editors.Lightweight_Editors;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.UI
{
    internal class IATemplateEditor : MultilineLightweightEditor<IATemplate>
    {
        public IATemplateEditor()
        {
        }
    }
}
