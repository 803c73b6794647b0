namespace Melmeto.Common.UI.Editors.Lightweight_Editors
{
	/// <summary>
	/// The single-line lightweight editor for templates of type T.
	/// </summary>
	public class LightweightEditor<T> : LightweightEditorBase<T>
	{
		public LightweightEditor()
		{
		}
	}
}
