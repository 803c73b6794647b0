/*
 * Binds the plain lightweight editor, without directory resolution, to IATemplate and adds nothing
 * beyond the base.
 */
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates;
using Melmeto.Common.UI.Editors.Lightweight_Editors;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.UI
{
    internal class IASingleLineTemplateEditor : LightweightEditor<IATemplate>
    {
        public IASingleLineTemplateEditor()
        {
        }
    }
}
