/*
 * Binds the lightweight editor with directory resolution to IACorrespondentTemplate; its empty
 * constructor leaves all behaviour to the base class.
 */
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates;
using Melmeto.Common.UI.Editors.Lightweight_Editors;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.UI
{
    internal class IASingleLineCorrespondentEditor : LightweightEditorWithDirectoryResolver<IACorrespondentTemplate>
    {
        public IASingleLineCorrespondentEditor()
        {
        }
    }
}
